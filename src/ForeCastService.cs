using System.Linq;

/// <summary>
/// Forecast cards (owner 11 + seat): highlight 1 on those that would complete the seat's hand.
/// </summary>
public class ForeCastService
{
    private static ForeCastService _instance;

    public static ForeCastService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ForeCastService();
            }
            return _instance;
        }
    }

    /// <summary>Opens highlight 1 on the seat's forecast cards that complete its hand, closes it on the others.</summary>
    public void Update_Forecast(GameContext context, int player)
    {
        var hand = EntityService.Get_Cards(context, 3 + player).Select(e => e.iD.value).ToList();
        foreach (var e in EntityService.Get_Cards(context, 11 + player).ToList())
        {
            bool open = e.hasOpenCardDisp && e.openCardDisp.state == 1;
            if (MsgService.Instance.Check_Hu(hand.Concat(new[] { e.iD.value })))
            {
                if (!open)
                    e.ReplaceOpenCardDisp(1);
            }
            else if (open)
            {
                e.ReplaceCloseCardDisp(1);
                e.ReplaceOpenCardDisp(0);
            }
        }
    }

    /// <summary>
    /// Updates every seat's forecast. With relay, forecast cards whose iD1 is -1 first get the
    /// lowest free slots, in entity order.
    /// </summary>
    public void Update_all_Forecast(GameContext context, bool relay)
    {
        for (int s = 0; s < 4; s++)
        {
            if (relay)
            {
                var cards = EntityService.Get_Cards(context, 11 + s).ToList();
                var used = cards.Select(e => e.iD1.value).ToList();
                int slot = 0;
                foreach (var e in cards.Where(e => e.iD1.value == -1).ToList())
                {
                    while (used.Contains(slot))
                        slot++;
                    e.ReplaceID1(slot++);
                }
            }
            Update_Forecast(context, s);
        }
    }
}
