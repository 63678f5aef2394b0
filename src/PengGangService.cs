using System.Linq;

/// <summary>
/// Lays a kong. Melds are laid as TouchMsgSystem's Do_Liang_Sort lays its cards: each meld owns
/// the three slots from CardPosService.Get_Peng_Pos; its first card goes to owner 20 + seat (iD1
/// the first slot, ScreenDir 0), the others to owner 16 + seat on the slots in turn.
/// </summary>
public class PengGangService
{
    private static PengGangService _instance;

    public static PengGangService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PengGangService();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Makes the kong of card (with no card, the first option MsgService.gang_ids gives): a
    /// concealed kong lays four cards as a meld; an added kong puts the card on its peng meld's third
    /// slot at owner 16 + seat. A drawn card left over joins the hand, and the hand is re-sorted.
    /// Nothing changes when the card makes no kong.
    /// </summary>
    public void Do_Touch_Gang_Sort(GameContext context, int player, int card = -1)
    {
        var drawn = EntityService.Get_Cards(context, 7 + player).FirstOrDefault();
        var held = EntityService.Get_Cards(context, 3 + player).ToList();
        if (drawn != null)
            held.Insert(0, drawn);
        var pengs = MsgService.Instance.Get_Pengs(context, player);
        var ids = MsgService.Instance.gang_ids(held.Select(e => e.iD.value), pengs.Select(e => e.iD.value));
        if (card < 0 && ids.Count > 0)
            card = ids[0];
        if (!ids.Contains(card))
            return;
        var cards = held.Where(e => e.iD.value == card).ToList();
        if (cards.Count >= 4)
        {
            int pos = CardPosService.Instance.Get_Peng_Pos(player);
            cards[0].ReplaceID1(pos);
            cards[0].ReplaceScreenDir(0);
            cards[0].ReplaceCardOwner(20 + player);
            for (int i = 1; i < 4; i++)
            {
                cards[i].ReplaceID1(pos + i - 1);
                cards[i].ReplaceCardOwner(16 + player);
            }
        }
        else
        {
            var top = pengs.First(e => e.iD.value == card);
            cards[0].ReplaceID1(top.iD1.value + 2);
            cards[0].ReplaceCardOwner(16 + player);
        }
        if (drawn != null && drawn.cardOwner.value == 7 + player)
            drawn.ReplaceCardOwner(3 + player);
        var hand = EntityService.Get_Cards(context, 3 + player).ToArray();
        int[] sort = EntityService.singleton.Get_Card_Sort(hand, hand.Length, player);
        for (int i = 0; i < hand.Length; i++)
        {
            hand[i].isCardSort = true;
            hand[i].ReplaceID1(sort[i]);
        }
    }
}
