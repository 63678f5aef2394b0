using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Settings read once from Resources/Param.txt, lines Name=value where Name is a field below. The
/// fields are public so that they can be changed at run time. Also keeps the seats that have won.
/// </summary>
public class ParamService
{
    private static ParamService _instance;

    public static ParamService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ParamService();
            }
            return _instance;
        }
    }

    public string ProductID = "TABLE001";
    public int EastCnt = 36, SouthCnt = 36, WestCnt = 36, NorthCnt = 36;
    public int XiDir, EastNorth, BloodHu, GangSort, HuaPeng, CaiHuaReplace;
    /// <summary>Tiles of a hand in the game played (13).</summary>
    public int HandZhang = 13;
    public int[] CaiCards = { 34, 35, 36, 37, 38, 39, 40, 41 };
    public string ServerIP = "127.0.0.1";
    public int ServerPort = 8113;
    /// <summary>Seats that have won this game, in order.</summary>
    public List<int> HuDirs = new List<int>();

    ParamService()
    {
        var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Param");
        if (asset == null)
            return;
        foreach (var line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            var f = eq > 0 ? GetType().GetField(line.Substring(0, eq).Trim()) : null;
            if (f == null)
                continue;
            string v = line.Substring(eq + 1).Trim();
            f.SetValue(this, f.FieldType == typeof(int) ? int.Parse(v)
                : f.FieldType == typeof(int[]) ? v.Split(',').Select(s => int.Parse(s.Trim())).ToArray()
                : (object)v);
        }
    }

    public string Get_Product_ID() { return ProductID; }
    public string Get_Server_IP() { return ServerIP; }
    public int Get_Server_Port() { return ServerPort; }
    public int Get_East_Cnt() { return EastCnt; }
    public int Get_South_Cnt() { return SouthCnt; }
    public int Get_West_Cnt() { return WestCnt; }
    public int Get_North_Cnt() { return NorthCnt; }
    public int Get_Card_cnt() { return EastCnt + SouthCnt + WestCnt + NorthCnt; }
    public int Get_Xi_Dir() { return XiDir; }
    public int Get_East_North() { return EastNorth; }
    public int Get_Blood_Hu() { return BloodHu; }
    public int Get_Gang_Sort() { return GangSort; }
    public int check_hua_peng() { return HuaPeng; }
    public int Get_Cai_Hua_Replace() { return CaiHuaReplace; }
    public bool Check_Card_Cai(int id) { return CaiCards.Contains(id); }

    /// <summary>
    /// The most cards a hand (owner 3 + seat) can hold, which sizes the callers' hand arrays: the
    /// tiles of a hand plus the one drawn or claimed before a discard, 14 for HandZhang 13.
    /// </summary>
    public int Get_Hand_Zhang() { return HandZhang + 1; }

    public void Add_HU(int seat)
    {
        if (!HuDirs.Contains(seat))
            HuDirs.Add(seat);
    }

    /// <summary>Copies the seats that have won into dirs and returns how many there are.</summary>
    public int Get_Hu_Dir(int[] dirs)
    {
        HuDirs.CopyTo(dirs);
        return HuDirs.Count;
    }
}
