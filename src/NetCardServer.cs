/// <summary>
/// The next deal from the card machine's server: written by the receiver thread, read and edited
/// by the correction screen.
/// </summary>
public class NetCardServer
{
    private static NetCardServer _instance;

    public static NetCardServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NetCardServer();
            }
            return _instance;
        }
    }

    int[] g_data = new int[0];
    readonly object g_lock = new object();

    public void add_data(int[] data, int cnt)
    {
        int[] t = new int[cnt];
        System.Array.Copy(data, t, cnt);
        lock (g_lock) g_data = t;
    }

    /// <summary>Copies the stored deal into data and returns its count, 0 when there is none.</summary>
    public int get_update_data(int[] data)
    {
        lock (g_lock)
        {
            g_data.CopyTo(data, 0);
            return g_data.Length;
        }
    }

    public void update_next_buffer(int[] data, int cnt)
    {
        add_data(data, cnt);
    }
}
