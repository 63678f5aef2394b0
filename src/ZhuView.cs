/*
 * Shows a direction marker for a linked entity. Link places it at the entity's Position (z 10),
 * registers for Destroyed and Sel events, and picks the Fonts sprite and object name from the
 * screen direction at index iD. OnSel moves the marker to one fixed spot, and OnDestroyed unlinks
 * and removes both the entity and the object.
 */
using UnityEngine;

public class ZhuView : MonoBehaviour ,IView, IDestroyedListener , ISelListener
{
    GameEntity g_entity;
    GameContext _gameContext;
    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        this.gameObject.Link(entity, context);
        GameEntity a_entity = (GameEntity)entity;
        a_entity.AddDestroyedListener(this);
        a_entity.AddSelListener(this);
        this.g_entity = a_entity;
        this._gameContext = (GameContext)context;
        // Integer grid coordinates are used directly as local units.
        IntVector2 loc = a_entity.position.value;
        Vector3 temp = new Vector3(loc.x, loc.y, 10);
        this.transform.localPosition = temp;
        this.Disp_dir();
    }

    public virtual void OnDestroyed(GameEntity entity)
    {
        this.destroy();
    }

    public virtual void OnSel(GameEntity entity)
    {
        set_sel();
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void Disp_dir()
    {
        string id;
        int[] dir_arr = CardPosService.Instance.Get_Screen_Dir();
        // iD indexes the array from Get_Screen_Dir, so it must be within that array's length.
        id = this.Get_Dir_Name(dir_arr[this.g_entity.iD.value]);
        this.transform.gameObject.name = id;
        id = "Fonts/" + id;
        Sprite temp_spr = Resources.Load<Sprite>(id);
        this.transform.GetComponent<SpriteRenderer>().sprite = temp_spr;
    }

    protected virtual void destroy()
    {
        this.gameObject.Unlink();
        this.g_entity.Destroy();
        GameObject.Destroy(this.gameObject);
    }

    private void set_sel()
    {
        // The target is fixed, so repeated OnSel calls change nothing further.
        Vector3 temp = new Vector3(4.71f, 3.39f, 10f);
        this.transform.localPosition = temp;
    }

    private string Get_Dir_Name(int dir_id)
    {
        switch(dir_id)
        {
            case ScreenDirEnt.ScreenEast:
                return "east";
            case ScreenDirEnt.ScreenSouth:
                return "south";
            case ScreenDirEnt.ScreenWest:
                return "west";
            case ScreenDirEnt.ScreenNorth:
                return "north";
            // Unknown direction values fall back to east.
            default:
                return "east";
        }
    }
}
