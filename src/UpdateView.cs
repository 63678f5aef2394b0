/*
 * Shows the update panel for a linked entity. Link names the object Update, turns on the UpdateCur
 * or UpdateNext child to match the context's state, and sets the four direction labels. Each
 * frame, Backquote in StateUpdateCur moves the state to StateUpdateNextDone, and Tab in
 * StateUpdateNext moves it to StateGameIni. The object is torn down when its entity is flagged
 * Destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UpdateView : MonoBehaviour ,IView, IDestroyedListener
{
    GameEntity g_entity;
    GameContext _gameContext;

    public virtual void Link(Entitas.IEntity entity, Entitas.IContext context)
    {
        this.gameObject.Link(entity, context);
        GameEntity a_entity = (GameEntity)entity;
        this.g_entity = a_entity;
        a_entity.AddDestroyedListener(this);
        this._gameContext = (GameContext)context;
        this.transform.gameObject.name = "Update";
        // The state is read only here, so the chosen child stays active even after the state
        // changes; in any other state neither child is switched on.
        if(this._gameContext.state.value == StateEnt.StateUpdateCur)
        {
            this.transform.Find("UpdateCur").gameObject.SetActive(true);
        }
        else if(this._gameContext.state.value == StateEnt.StateUpdateNext)
        {
            this.transform.Find("UpdateNext").gameObject.SetActive(true);
        }
        this.set_dir();
    }

    public void OnDestroyed(GameEntity entity)
    {
        // No entity check is needed, since DestroyedEventSystem only calls listeners registered on
        // the destroyed entity itself.
        this.Destroy();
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
        if(this._gameContext.state.value == StateEnt.StateUpdateCur)
        {
            if(Input.GetKeyDown(KeyCode.BackQuote))
            {
                this._gameContext.ReplaceState(StateEnt.StateUpdateNextDone);
            }
        }
        else if(this._gameContext.state.value == StateEnt.StateUpdateNext)
        {
            if(Input.GetKeyDown(KeyCode.Tab))
            {
                this._gameContext.ReplaceState(StateEnt.StateGameIni);
            }
        }
	}

    private void set_dir()
    {
        // Child names are fixed by position index (0 east, 1 south, 2 west, 3 north, else east),
        // while the sprite comes from the screen direction. For example, if index 1 reports
        // ScreenWest, the south child shows Fonts/west.
        Action<int, string> action =delegate(int id, string s){
            Sprite sp = Resources.Load<Sprite>("Fonts/" + s);
            string n;
            switch(id)
            {
                case 0:
                    n = "east";
                    break;
                case 1:
                    n = "south";
                    break;
                case 2:
                    n = "west";
                    break;
                case 3:
                    n = "north";
                    break;
                default:
                    n = "east";
                    break;
            }

            Image img = this.transform.Find(n).GetComponent<Image>();
            img.sprite = sp;
        };
        int i;
        for(i =0;i<4;i++)
        {
            // A direction outside the four cases leaves that child's sprite as it was.
            switch(CardPosService.Instance.Get_Screen_Dir(i))
            {
                case ScreenDirEnt.ScreenEast:
                    action(i, "east");
                    break;
                case ScreenDirEnt.ScreenSouth:
                    action(i, "south");
                    break;
                case ScreenDirEnt.ScreenWest:
                    action(i, "west");
                    break;
                case ScreenDirEnt.ScreenNorth:
                    action(i, "north");
                    break;
            }
        }
    }
    private void set_dir(string img)
    {
    }
}
