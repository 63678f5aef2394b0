using System.Linq;

/// <summary>
/// Seat winds, desk indices, meld slots, the claimants found by MsgService.Check_Msg_Exist, the
/// prompt spots and the desk backup.
/// </summary>
public class CardPosService
{
    private static CardPosService _instance;

    public static CardPosService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CardPosService();
            }
            return _instance;
        }
    }

    /// <summary>Wind of each seat (ScreenDirEnt).</summary>
    public int[] screen_dir = { ScreenDirEnt.ScreenEast, ScreenDirEnt.ScreenSouth, ScreenDirEnt.ScreenWest, ScreenDirEnt.ScreenNorth };
    /// <summary>Nonzero skips the product id check of the frame reader.</summary>
    public int eee_flag = 0;
    /// <summary>Claimant seat of chi, peng and gang (-1: none), and the winning seats.</summary>
    public int[] player_id = { -1, -1, -1 };
    public int[] hu_player_id = new int[4];
    public int hu_player_cnt;
    /// <summary>Copy of the desk by desk index, written by Backup_Card.</summary>
    public int[] backup_card = new int[0];

    static readonly IntVector2[] msg_pos = { new IntVector2(-3, -1), new IntVector2(-1, -1), new IntVector2(1, -1) };
    static readonly IntVector2[] msg_hu_pos = { new IntVector2(1, -2), new IntVector2(6, 0), new IntVector2(-1, 2), new IntVector2(-6, 0) };

    public int Get_Screen_Dir(int seat) { return screen_dir[seat]; }
    public int[] Get_Screen_Dir() { return screen_dir; }
    public int get_eee_flag() { return eee_flag; }

    public int Get_Player_Id(int claim) { return player_id[claim]; }
    public int[] Get_Hu_Player_Id() { return hu_player_id; }
    public int Get_Hu_Player_Cnt() { return hu_player_cnt; }
    /// <summary>Spot of the chi (0), peng (1) or gang (2) prompt.</summary>
    public IntVector2 Get_Msg_Pos(int claim) { return msg_pos[claim]; }
    /// <summary>Spot of the hu prompt of a seat, on that seat's side.</summary>
    public IntVector2 Get_Msg_Hu_Pos(int seat) { return msg_hu_pos[seat]; }

    /// <summary>
    /// First slot of the seat's next meld. Each meld has one card at owner 20 + seat and owns three
    /// slots, so this is 3 times the cards at 20 + seat.
    /// </summary>
    public int Get_Peng_Pos(int seat)
    {
        return 3 * EntityService.Get_Cards(Contexts.sharedInstance.game, 20 + seat).Count();
    }

    // Desk blocks in desk-index order: East, South, West, North; XiDir 1 puts North second.
    int[] block_order() { return ParamService.Instance.Get_Xi_Dir() == 1 ? new[] { 0, 3, 2, 1 } : new[] { 0, 1, 2, 3 }; }

    int block_cnt(int dir)
    {
        var p = ParamService.Instance;
        return new[] { p.Get_East_Cnt(), p.Get_South_Cnt(), p.Get_West_Cnt(), p.Get_North_Cnt() }[dir];
    }

    int block_start(int dir)
    {
        int start = 0;
        foreach (int d in block_order())
        {
            if (d == dir)
                break;
            start += block_cnt(d);
        }
        return start;
    }

    /// <summary>Desk index of the card at index id1 along side dir.</summary>
    public int Get_GUO_id1(int dir, int id1) { return block_start(dir) + id1; }

    /// <summary>Side whose block holds the desk index, -1 past the end.</summary>
    public int Get_Guo_Dir(int idx)
    {
        foreach (int d in block_order())
        {
            if (idx < block_start(d) + block_cnt(d))
                return d;
        }
        return -1;
    }

    /// <summary>Index of a desk index inside its side's block.</summary>
    public int Get_Guo_ADir_idx(int idx) { return idx - block_start(Get_Guo_Dir(idx)); }

    /// <summary>Stack number shown for a desk index: tiles lie in pairs, stacks count from 1.</summary>
    public int Get_Guo_Disp_IDX(int idx) { return Get_Guo_ADir_idx(idx) / 2 + 1; }

    /// <summary>Keeps the desk: card[i] is the tile at desk index index[i].</summary>
    public void Backup_Card(int[] card, int[] index, int cnt)
    {
        backup_card = new int[ParamService.Instance.Get_Card_cnt()];
        for (int i = 0; i < cnt; i++)
            backup_card[index[i]] = card[i];
    }
}
