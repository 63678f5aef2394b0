using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Claims on the card being played, kong options of the seat that drew, and the win check.
/// </summary>
public class MsgService
{
    private static MsgService _instance;

    public static MsgService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MsgService();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Claims on the card at owner 15 played by curPlayer, one decimal digit each: ones chi (the
    /// next seat, a run in the card's suit), tens peng (2 held), hundreds gang (3 held), thousands
    /// hu (a seat whose hand the card completes). Seats whose wind is out of the turn order make
    /// none. The claimants go to CardPosService (player_id, hu_player_id in turn order).
    /// </summary>
    public int Check_Msg_Exist()
    {
        var context = Contexts.sharedInstance.game;
        var pos = CardPosService.Instance;
        pos.player_id = new[] { -1, -1, -1 };
        pos.hu_player_cnt = 0;
        int card = EntityService.singleton.Get_Player_Out();
        if (card < 0)
            return 0;
        int cur = context.curPlayer.player_id;
        int next = EntityService.singleton.Get_Next_Player(cur);
        for (int k = 1; k < 4; k++)
        {
            int s = (cur + k) % 4;
            if (Person23Service.Instance.check_que_dir(pos.Get_Screen_Dir(s)))
                continue;
            var hand = EntityService.Get_Cards(context, 3 + s).Select(e => e.iD.value).ToList();
            int same = hand.Count(id => same_card(id, card));
            if (s == next && can_chi(hand, card))
                pos.player_id[0] = s;
            if (same >= 2 && pos.player_id[1] < 0)
                pos.player_id[1] = s;
            if (same >= 3 && pos.player_id[2] < 0)
                pos.player_id[2] = s;
            if (Check_Hu(hand.Concat(new[] { card })))
                pos.hu_player_id[pos.hu_player_cnt++] = s;
        }
        int ret = pos.hu_player_cnt > 0 ? 1000 : 0;
        for (int i = 0, d = 1; i < 3; i++, d *= 10)
        {
            if (pos.player_id[i] >= 0)
                ret += d;
        }
        return ret;
    }

    // With HuaPeng or CaiHuaReplace a flower matches the flowers of its group (34-37, 38-41).
    static bool same_card(int a, int b)
    {
        if (a == b)
            return true;
        var p = ParamService.Instance;
        return (p.check_hua_peng() == 1 || p.Get_Cai_Hua_Replace() == 1)
            && a >= 34 && a <= 41 && b >= 34 && b <= 41 && (a - 34) / 4 == (b - 34) / 4;
    }

    static bool can_chi(List<int> hand, int c)
    {
        if (c < 0 || c >= 27)
            return false;
        int v = c % 9;
        System.Func<int, bool> has = d => hand.Contains(c + d);
        return (v >= 2 && has(-2) && has(-1)) || (v >= 1 && v <= 7 && has(-1) && has(1)) || (v <= 6 && has(1) && has(2));
    }

    /// <summary>
    /// Kong options of the seat that drew: an id held four times in the hand and the drawn card
    /// (concealed kong), or an id held that has a peng meld (Get_Pengs; added kong). Fills e_gang
    /// with the hand and drawn cards of those ids, e_gang_cnt[0] with their count, and returns the
    /// number of options.
    /// </summary>
    public int get_touch_gang_cnt(GameEntity[] hand, int hand_cnt, GameEntity drawn,
        int[] meld, int meld_cnt, GameEntity[] e_gang, int[] e_gang_cnt)
    {
        var held = hand.Take(hand_cnt).Concat(new[] { drawn }).ToList();
        var ids = gang_ids(held.Select(e => e.iD.value),
            Get_Pengs(Contexts.sharedInstance.game, drawn.cardOwner.value - 7).Select(e => e.iD.value));
        int n = 0;
        foreach (var e in held.Where(e => ids.Contains(e.iD.value)))
            e_gang[n++] = e;
        e_gang_cnt[0] = n;
        return ids.Count;
    }

    /// <summary>The ids, in id order, that the held cards can make a kong of (see above).</summary>
    public List<int> gang_ids(IEnumerable<int> held, IEnumerable<int> peng)
    {
        return held.Distinct().Where(id => held.Count(h => h == id) >= 4 || peng.Contains(id))
            .OrderBy(id => id).ToList();
    }

    /// <summary>
    /// The seat's peng melds, by their card at owner 20 + seat: its meld slots at owner 16 + seat
    /// (its iD1 and iD1 + 1) hold its id, and its third slot (iD1 + 2) is still free.
    /// </summary>
    public List<GameEntity> Get_Pengs(GameContext context, int player)
    {
        var meld = EntityService.Get_Cards(context, 16 + player).ToList();
        return EntityService.Get_Cards(context, 20 + player).Where(t => !meld.Any(m => m.iD1.value == t.iD1.value + 2)
            && meld.Count(m => m.iD.value == t.iD.value && (m.iD1.value == t.iD1.value || m.iD1.value == t.iD1.value + 1)) == 2).ToList();
    }

    /// <summary>
    /// Whether the tiles make a complete hand: one pair and sets (three alike, or a run of three
    /// in one suit). Melds laid aside count as sets, so a hand has 2, 5, 8, 11 or 14 tiles.
    /// </summary>
    public bool Check_Hu(IEnumerable<int> ids)
    {
        int[] cnt = new int[34];
        int n = 0;
        foreach (int id in ids)
        {
            if (id < 0 || id >= 34)
                return false;
            cnt[id]++;
            n++;
        }
        if (n % 3 != 2)
            return false;
        for (int p = 0; p < 34; p++)
        {
            if (cnt[p] < 2)
                continue;
            cnt[p] -= 2;
            bool ok = sets(cnt, 0);
            cnt[p] += 2;
            if (ok)
                return true;
        }
        return false;
    }

    // Whether the counts from id i on split into sets; the lowest tile left starts a set.
    static bool sets(int[] cnt, int i)
    {
        while (i < 34 && cnt[i] == 0)
            i++;
        if (i == 34)
            return true;
        bool ok = false;
        if (cnt[i] >= 3)
        {
            cnt[i] -= 3;
            ok = sets(cnt, i);
            cnt[i] += 3;
        }
        if (!ok && i < 27 && i % 9 <= 6 && cnt[i + 1] > 0 && cnt[i + 2] > 0)
        {
            cnt[i]--; cnt[i + 1]--; cnt[i + 2]--;
            ok = sets(cnt, i);
            cnt[i]++; cnt[i + 1]++; cnt[i + 2]++;
        }
        return ok;
    }
}
