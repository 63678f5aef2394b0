using UnityEngine;
using System.Diagnostics;

public class TitleView : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // The title shows the full path of the running executable.
        UnityEngine.UI.Text text = transform.Find("Title").GetComponent<UnityEngine.UI.Text>();
        string str = System.Environment.GetCommandLineArgs()[0];
        text.text = str;
        UnityEngine.Debug.Log("str="+str);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
