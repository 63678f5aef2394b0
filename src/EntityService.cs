using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Queries and helpers over the game's entities (Contexts.sharedInstance.game).
/// </summary>
public class EntityService
{
    private static EntityService _instance;

    public static EntityService singleton
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EntityService();
            }
            return _instance;
        }
    }

    /// <summary>The cards (type 0) of an owner, in entity order.</summary>
    public static IEnumerable<GameEntity> Get_Cards(GameContext context, int owner)
    {
        return context.GetEntities().Where(e => e.hasType && e.type.value == 0 && e.hasCardOwner && e.cardOwner.value == owner);
    }

    /// <summary>The seat after this one, skipping seats whose wind is out of the turn order.</summary>
    public int Get_Next_Player(int player)
    {
        int next = player;
        for (int i = 0; i < 4; i++)
        {
            next = (next + 1) % 4;
            if (!Person23Service.Instance.check_que_dir(CardPosService.Instance.Get_Screen_Dir(next)))
                return next;
        }
        return (player + 1) % 4;
    }

    /// <summary>
    /// Place of each of the first cnt cards in id order (equal ids keep their order): sort[i] is
    /// the place of cards[i].
    /// </summary>
    public int[] Get_Card_Sort(GameEntity[] cards, int cnt, int player)
    {
        int[] sort = new int[cnt];
        var order = Enumerable.Range(0, cnt).OrderBy(i => cards[i].iD.value).ToArray();
        for (int i = 0; i < cnt; i++)
            sort[order[i]] = i;
        return sort;
    }

    /// <summary>Destroys the arrow hint entities (Asset "arrow").</summary>
    public void Clear_Arrow()
    {
        foreach (var e in Contexts.sharedInstance.game.GetEntities().Where(e => e.hasAsset && e.asset.value == "arrow"))
            e.isDestroyed = true;
    }

    /// <summary>Flowers the seat has set aside (owner 41 + seat).</summary>
    public int Get_Player_Hua_Cnt(int player)
    {
        return Get_Cards(Contexts.sharedInstance.game, 41 + player).Count();
    }

    /// <summary>Id of the card being played (owner 15), -1 when none.</summary>
    public int Get_Player_Out()
    {
        var e = Get_Cards(Contexts.sharedInstance.game, 15).FirstOrDefault();
        return e == null ? -1 : e.iD.value;
    }

    /// <summary>Cards already played out (owner 2).</summary>
    public int Get_Out_Cnt()
    {
        return Get_Cards(Contexts.sharedInstance.game, 2).Count();
    }
}
