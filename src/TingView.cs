/*
 * Renders one card sprite for a linked game entity and names its object Ting_<iD>. Link ties the
 * game object to the entity, registers for its Destroyed event, loads the sprite named from iD,
 * then places the card along one table edge chosen by screenDir, offset by the slot in iD1. When
 * the entity is flagged Destroyed, the view unlinks, destroys the entity and removes its game
 * object.
 */
using UnityEngine;

public class TingView : MonoBehaviour ,IView, IDestroyedListener
{
    GameEntity g_entity;
    GameContext _gameContext;
    float g_width;
    float g_height;
    float xipai_scale = 1.2f;

    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        this.gameObject.Link(entity, context);
        GameEntity a_entity = (GameEntity)entity;
        a_entity.AddDestroyedListener(this);
        this.g_entity = a_entity;
        this._gameContext = (GameContext)context;
        // Order matters: Disp_Pos steps by g_width, which Disp_Ting_Card sets.
        this.Disp_Ting_Card();
        this.Disp_Pos();
    }

    public virtual void OnDestroyed(GameEntity entity)
    {
        // Ignores notifications about any other entity.
        if(this.g_entity != entity)
            return;
        this.Destroy();
    }
 
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    protected virtual void Destroy()
    {
        this.gameObject.Unlink();
        this.g_entity.Destroy();
        GameObject.Destroy(this.gameObject);
    }

    private void Disp_Ting_Card()
    {
        this.transform.localScale = new Vector3(this.xipai_scale, this.xipai_scale, 1);
        string card_name = "Card_Code1_" + this.g_entity.iD.value.ToString();
        string ting_name = "Ting_" + this.g_entity.iD.value.ToString();
        this.transform.gameObject.name = ting_name;
        
        card_name = "Cards/"+ card_name;
        Sprite temp_spr = Resources.Load<Sprite>(card_name);
        
        SpriteRenderer spr = this.transform.GetComponent<SpriteRenderer>();
        spr.sprite = temp_spr;
        // The stored sizes are texture pixels times the scale, so a 60-pixel-wide texture gives
        // g_width 72.
        this.g_width = spr.sprite.texture.width * this.xipai_scale;
        this.g_height = spr.sprite.texture.height * this.xipai_scale;
    }

    private void Disp_Pos()
    {
        float start_x1 = 1.17f;
        float start_y1 = -3.94f;

        float start_x2 = 5.38f;
        float start_y2 = 1.29f;

        float start_x3 = -1.36f;
        float start_y3 = 3.46f;

        float start_x4 = -5.35f;
        float start_y4 = -1.34f;

        float loc_x, loc_y;
        Vector3 Pos;
        int slot = this.g_entity.iD1.value;

        // Values 0 to 3 pick an edge, and any other value leaves the transform where it was. Each
        // step is g_width/100, so with g_width 72 and slot 3, case 0 gives x = 1.17 + 2.16 = 3.33.
        switch(this.g_entity.screenDir.value)
        {
            case 0:
                loc_x = start_x1;
                loc_y = start_y1;
                loc_x  += g_width/100 * slot;
                Pos = new Vector3(loc_x, loc_y, 10);
                this.transform.localPosition = Pos;
                break;
            case 1:
                loc_x = start_x2;
                loc_y = start_y2;
                // The side edges step along y and are rotated, but they still step by g_width.
                loc_y += g_width/100 * slot;
                Pos = new Vector3(loc_x, loc_y, 10);
                this.transform.localPosition = Pos;
                // Rotate is relative to the current rotation and runs only once, from Link.
                this.transform.Rotate(new Vector3(0,0,90));
                break;
            case 2:
                loc_x = start_x3;
                loc_y = start_y3;
                loc_x  -= g_width/100 * slot;
                Pos = new Vector3(loc_x, loc_y, 10);
                this.transform.localPosition = Pos;
                break;
            case 3:
                loc_x = start_x4;
                loc_y = start_y4;
                loc_y -= g_width/100 * slot;
                Pos = new Vector3(loc_x, loc_y, 10);
                this.transform.localPosition = Pos;
                this.transform.Rotate(new Vector3(0,0,-90));
                break;
        }
    }
}
