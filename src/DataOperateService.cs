/// <summary>
/// Lookups over the first cnt entries of an int array.
/// </summary>
public class DataOperateService
{
    private static DataOperateService _instance;

    public static DataOperateService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DataOperateService();
            }
            return _instance;
        }
    }

    public bool check_grp_exist(int[] grp, int cnt, int value)
    {
        return get_grp_id(grp, cnt, value) >= 0;
    }

    /// <summary>Index of the first entry equal to value among the first cnt, or -1.</summary>
    public int get_grp_id(int[] grp, int cnt, int value)
    {
        for (int i = 0; i < cnt; i++)
        {
            if (grp[i] == value)
                return i;
        }
        return -1;
    }
}
