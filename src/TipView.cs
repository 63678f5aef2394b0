/*
 * Shows a hover tooltip. Pointer enter and exit toggle a flag, and while the flag is set OnGUI
 * draws a box at the mouse. The box's text and size are fetched from SetPlayTipServer by this
 * object's name, and the box is moved left or up when it would run off screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TipView : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

    bool isShowTip;

    void Start () {
        isShowTip = false;
	}
    
    // Update is called once per frame
    void Update () {
	    
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        isShowTip = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isShowTip = false;
    }

    private void OnGUI()
    {
        if(isShowTip)
        {
            string tip = SetPlayTipServer.Instance.get_tip(this.transform.name);
            GUIStyle style = new GUIStyle(GUI.skin.box);
            style.normal.textColor = new Color(0,1,0);
            style.fontSize = 18;
            style.alignment = TextAnchor.UpperLeft;
            int width = SetPlayTipServer.Instance.get_tip_width(this.transform.name);
            int height = SetPlayTipServer.Instance.get_tip_height(this.transform.name);
            
            float x = Input.mousePosition.x;
            // Input.mousePosition counts y up from the bottom, while GUI rects count y down from
            // the top.
            float y = Screen.height - Input.mousePosition.y;
            int m_width = Screen.width;
            int m_height = Screen.height;
            bool bout_x = false;
            bool bout_y = false;
            // A 20-pixel margin decides overflow. For example, with screen width 1920, x 1800 and
            // width 200, the sum 2020 exceeds 1920, so the box is drawn from x 1600.
            if((x + width + 20) > m_width)
            {
                bout_x = true;
            }
            if((y + height + 20) > m_height)
            {
                bout_y = true;
            }
            if(bout_x && !bout_y)
            {
                x = x - width;
            }
            else if (!bout_x && bout_y)
            {
                y = y - height;
            }
            else if(bout_x && bout_y)
            {
                x = x - width;
                y = y - height;
            }

            GUI.Box(new Rect(x, y, width, height), tip, style);
        }
    }
}
