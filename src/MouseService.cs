/// <summary>
/// Messages for the operator; the message box is the log.
/// </summary>
public class MouseService
{
    public static readonly MouseService Instance = new MouseService();

    public void msgbox(string text)
    {
        UnityEngine.Debug.Log(text);
    }
}
