/// <summary>
/// Messages for the operator; the message box is the log.
/// </summary>
public class MouseService
{
    private static MouseService _instance;

    public static MouseService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MouseService();
            }
            return _instance;
        }
    }

    public void msgbox(string text)
    {
        UnityEngine.Debug.Log(text);
    }
}
