/*
 * Shows one editable card tile for a linked entity and lets the user change the card from the
 * keyboard. Link names the object Update_<iD1>, loads the sprite for iD, writes a label from
 * CardPosService, and places the tile by seat and index. Clicking toggles selection, clearing any
 * other selected Update_ tile first. While the tile is selected, each frame's key presses map to a
 * card number that is written to iD and shown. When the entity is flagged Destroyed, the view
 * unlinks and removes both the entity and the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateCardView : MonoBehaviour ,IView, IDestroyedListener
{
    /// <summary>
    /// Selection flag, mirrored by the Frame child's active state; update_card does nothing while
    /// it is false.
    /// </summary>
    public bool Enable = false;
    float xipai_scale = 1.2f;
    GameEntity g_entity;
    GameContext _gameContext;
    float g_width;
    float g_height;

    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        this.gameObject.Link(entity, context);
        GameEntity a_entity = (GameEntity)entity;
        this.g_entity = a_entity;
        this._gameContext = (GameContext)context;
        a_entity.AddDestroyedListener(this);
        // Disp_Card must run first, because Disp_Pos spaces tiles by the g_width and g_height it
        // sets.
        this.Disp_Card();
        this.Disp_Pos();
    }

    public void OnDestroyed(GameEntity entity)
    {
        if(this.g_entity != entity)
            return;
        this.Destroy();
    }

    public void Click()
    {
        if(this.Enable)
        {
            Enable = false;
            this.transform.Find("Frame").gameObject.SetActive(false);
        }
        else
        {
            // Peers are found by name: each tile names itself Update_<iD1> in Disp_Card, and only
            // indices 0 to count-1 directly under Canvas are searched. Missing names are skipped.
            int cf = ParamService.Instance.Get_Card_cnt();
            int i;
            Transform temp;
            string update_name;
            Transform canvas_temp = GameObject.Find("Canvas").transform;
            for(i=0;i<cf;i++)
            {
                update_name = "Update_" + i.ToString();
                temp = canvas_temp.Find(update_name);
                if(temp != null)
                {
                    if(temp.GetComponent<UpdateCardView>().Enable)
                    {
                        temp.GetComponent<UpdateCardView>().SetEnable(false);
                    }
                }
            }
            SetEnable(true);    
        }
    }

    public void SetEnable(bool t_Enable)
    {
        this.Enable = t_Enable;
        // Requires a child named Frame; Transform.Find returns null otherwise, and this line
        // throws.
        this.transform.Find("Frame").gameObject.SetActive(this.Enable);
    }

    protected virtual void Destroy()
    {
        this.gameObject.Unlink();
        this.g_entity.Destroy();
        GameObject.Destroy(this.gameObject);
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        this.update_card();        
	}

    private void Disp_Card()
    {
        this.transform.localScale = new Vector3(this.xipai_scale, this.xipai_scale, 1);
        string card_name = "Card_Code1_" + this.g_entity.iD.value.ToString();
        string update_name = "Update_" + this.g_entity.iD1.value.ToString();
        this.transform.gameObject.name = update_name;
        
        card_name = "Cards/"+ card_name;
        Sprite temp_spr = Resources.Load<Sprite>(card_name);
        
        Image img = this.transform.GetComponent<Image>();
        img.sprite = temp_spr;

        this.transform.GetComponentInChildren<Text>().text = CardPosService.Instance.Get_Guo_Disp_IDX(this.g_entity.iD1.value).ToString();
        
        this.g_width = img.sprite.texture.width * this.xipai_scale;
        this.g_height = img.sprite.texture.height * this.xipai_scale;
    }

    private void Disp_Pos()
    {
        
        float start_x1 = -237.5f;   //画面中家（00）的位置
        float start_y1 = -267.1f;

        float start_x2 = 432.3f; //画面右家（01）的位置
        float start_y2 = -286.1f;

        float start_x3 = 315.5f;    //画面对家（02）的位置，横着往左排
        float start_y3 = 227.4f;

        float start_x4 = -364.8f;  //画面左家（03）的位置
        float start_y4 = 238.2f;

        // Tiles stack in pairs: dir_idx/2 is the column along the edge, and odd indices shift one
        // tile height across it. E.g. dir_idx 5 gives column 2, second row.
        float loc_x, loc_y;
        // Seat index 0 to 3 and the position within that seat; any other seat value leaves the
        // tile unplaced.
        int id = CardPosService.Instance.Get_Guo_Dir(this.g_entity.iD1.value);
        int dir_idx = CardPosService.Instance.Get_Guo_ADir_idx(this.g_entity.iD1.value);
        Vector3 Pos;
        Text txt = this.transform.GetComponentInChildren<Text>();

        if(id == 0)
        {
            loc_x = start_x1;
            loc_y = start_y1;
            // For this seat the row comes from the parity of iD1 rather than dir_idx.
            if(this.g_entity.iD1.value%2 !=0)
            {
                // Worked example with a 60x80 texture (g_width 72, g_height 96): dir_idx 3 and an
                // odd iD1 give x = -237.5 + 72 = -165.5 and y = -267.1 + 96 = -171.1.
                loc_y += this.g_height;
            }
            loc_x += this.g_width * (dir_idx/2);
            Pos = new Vector3(loc_x, loc_y, 0);
            this.transform.localPosition = Pos;
        }
        else if(id == 1)
        {
            loc_x = start_x2;
            loc_y = start_y2;
            if(dir_idx%2 != 0)
            {
                // On the right seat, the second row moves left by one tile height and columns
                // climb in y. The tile is turned 90 degrees and its label turned back so the
                // number stays upright.
                loc_x -= this.g_height;
            }
            loc_y += this.g_width * (dir_idx/2);
            Pos = new Vector3(loc_x, loc_y, 0);
            this.transform.localPosition = Pos;
            this.transform.Rotate(new Vector3(0,0,90));
            txt.transform.localRotation = Quaternion.Euler(0,0,-90);
        }
        else if(id == 2)
        {
            loc_x = start_x3;
            loc_y = start_y3;
            if(dir_idx%2 != 0)
            {
                loc_y -= this.g_height;
            }
            // The top seat runs leftwards, with the second row one tile height lower.
            loc_x -= this.g_width * (dir_idx/2);
            Pos = new Vector3(loc_x, loc_y, 0);
            this.transform.localPosition = Pos;
        }
        else if(id == 3)
        {
            loc_x = start_x4;
            loc_y = start_y4;
            if(dir_idx%2 != 0)
            {
                // The left seat runs downwards, with the second row one tile height to the right,
                // and its rotation mirrors the right seat's.
                loc_x += this.g_height;
            }
            loc_y -= g_width * (dir_idx/2);
            Pos = new Vector3(loc_x, loc_y, 0);
            this.transform.localPosition = Pos;
            this.transform.Rotate(new Vector3(0,0,-90));
            txt.transform.localRotation = Quaternion.Euler(0,0,90);
        }
    }

    private void update_card()
    {
        if(!Enable)
        {
            return;
        }
        // Skips enumerating every KeyCode on frames with no new key press.
        if (!Input.anyKeyDown)
        {
            return;
        }
        // Enum.GetValues yields KeyCodes in ascending value. If several mapped keys go down in one
        // frame, each is applied and the last one processed wins.
        foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(kcode))
            {
                // Digit keys 1 to 9 map to cards 0 to 8; all other keys go through the letter
                // tables, and unmapped keys are ignored.
                if(kcode >= KeyCode.Alpha1 && kcode <= KeyCode.Alpha9)
                {
                    this.update_wan(kcode);
                }
                else
                {
                    this.update_card(kcode);
                }
            }
        }
    }

    private void update_wan(KeyCode keyCode)
    {
        // The Alpha keys are consecutive, so Alpha3 gives 2.
        int temp = ((int)keyCode) - ((int) KeyCode.Alpha1);
        if(temp <0 || temp >8)
        {
            return;
        }
        // Assigns the component field in place. Unlike Replace, this raises no Entitas change
        // event, so reactive systems are not told of the new card.
        this.g_entity.iD.value = temp;
        change_Card(temp);
    }

    private void update_card(KeyCode keyCode)
    {
        // Tries the three letter rows in turn and keeps the first match; the rows share no keys,
        // so at most one matches. For example, S gives 19 and M gives 33.
        int card = get_pin(keyCode);
        if(card < 0)
        {
            card = get_sou(keyCode);
        }
        if(card< 0)
        {
            card = get_dong(keyCode);
        }
        
        if(card < 0)
        {
            return;
        }
        this.g_entity.iD.value = card;
        change_Card(card);
    }

    private void change_Card(int card)
    {
        if(card < 0)
        {
            return;
        }
        string card_name = "Card_Code1_" + card.ToString();
        card_name = "Cards/"+ card_name;
        // Uses the same Cards/Card_Code1_<n> path as Disp_Card, so the sprite follows the new iD.
        Sprite temp_spr = Resources.Load<Sprite>(card_name);
        Image img = this.transform.GetComponent<Image>();
        img.sprite = temp_spr;
    }

    private int get_pin(KeyCode keyCode)
    {
        // The top letter row, Q to O, gives 9 to 17; -1 means the key is not in this row.
        switch(keyCode)
        {
            case KeyCode.Q:
                return 9;
            case KeyCode.W:
                return 10;
            case KeyCode.E:
                return 11;
            case KeyCode.R:
                return 12;
            case KeyCode.T:
                return 13;
            case KeyCode.Y:
                return 14;
            case KeyCode.U:
                return 15;
            case KeyCode.I:
                return 16;
            case KeyCode.O:
                return 17;
        }
        return -1;
    }

    private int get_sou(KeyCode keyCode)
    {
        // The home row, A to L, gives 18 to 26.
        switch(keyCode)
        {
            case KeyCode.A:
                return 18;
            case KeyCode.S:
                return 19;
            case KeyCode.D:
                return 20;
            case KeyCode.F:
                return 21;
            case KeyCode.G:
                return 22;
            case KeyCode.H:
                return 23;
            case KeyCode.J:
                return 24;
            case KeyCode.K:
                return 25;
            case KeyCode.L:
                return 26;
        }
        return -1;
    }

    private int get_dong(KeyCode keyCode)
    {
        // The bottom row, Z to M, gives 27 to 33, seven cards in all.
        switch(keyCode)
        {
            case KeyCode.Z:
                return 27;
            case KeyCode.X:
                return 28;
            case KeyCode.C:
                return 29;
            case KeyCode.V:
                return 30;
            case KeyCode.B:
                return 31;
            case KeyCode.N:
                return 32;
            case KeyCode.M:
                return 33;
        }
        return -1;
    }

}
