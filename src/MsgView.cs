using UnityEngine;

/// <summary>
/// A prompt (EP_UI id in iD) for seat iD1: sprite Msg/msg_iD at the entity's position. A click selects
/// it, and it is destroyed with its entity.
/// </summary>
public class MsgView : MonoBehaviour ,IView, IDestroyedListener
{
    GameEntity g_entity;
    GameContext _gameContext;

    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        this.gameObject.Link(entity, context);
        GameEntity a_entity = (GameEntity)entity;
        a_entity.AddDestroyedListener(this);
        this.g_entity = a_entity;
        this._gameContext = (GameContext)context;
        // The follow-up kong prompt has no position and keeps the prefab's.
        if(a_entity.hasPosition)
        {
            IntVector2 loc = a_entity.position.value;
            this.transform.localPosition = new Vector3(loc.x, loc.y, 10);
        }
        this.transform.gameObject.name = "msg_" + a_entity.iD.value + "_" + a_entity.iD1.value;
        this.transform.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Msg/msg_" + a_entity.iD.value);
    }

    public virtual void OnDestroyed(GameEntity entity)
    {
        if(this.g_entity != entity)
            return;
        this.destroy();
    }

    void OnMouseDown()
    {
        this.g_entity.isSel = true;
    }

    protected virtual void destroy()
    {
        this.gameObject.Unlink();
        this.g_entity.Destroy();
        GameObject.Destroy(this.gameObject);
    }
}
