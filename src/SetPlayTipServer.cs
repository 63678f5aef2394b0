/*
 * Serves tip text and box size by name from a table filled once, when the shared instance is first
 * requested. The constructor parses the Tip text resource into a dictionary, and all three getters
 * read the same entry through find.
 */
using System.Collections.Generic;

/// <summary>
/// Tips by object name from Resources/Tip.txt, lines Name=width,height,text ("\n" in the text
/// breaks the line). Unknown names give an empty tip of size 0.
/// </summary>
public class SetPlayTipServer
{
    private static SetPlayTipServer _instance;

    public static SetPlayTipServer Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SetPlayTipServer();
            }
            return _instance;
        }
    }

    class Tip { public string text = ""; public int width, height; }
    Dictionary<string, Tip> g_tips = new Dictionary<string, Tip>();

    SetPlayTipServer()
    {
        // With no Tip asset in Resources, the table stays empty and every lookup returns an empty
        // tip.
        var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Tip");
        if (asset == null)
            return;
        foreach (var line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            // Lines with no '=' or starting with it are skipped; a name that appears twice keeps
            // its last line, since the indexer overwrites.
            if (eq <= 0)
                continue;
            // A limit of 3 keeps commas inside the text: "Btn=120,40,Hi, there" gives width 120,
            // height 40 and text "Hi, there". A line with fewer than three fields or a non-numeric
            // size throws during loading.
            string[] v = line.Substring(eq + 1).TrimEnd('\r').Split(new[] { ',' }, 3);
            g_tips[line.Substring(0, eq).Trim()] = new Tip {
                width = int.Parse(v[0]), height = int.Parse(v[1]), text = v[2].Replace("\\n", "\n") };
        }
    }

    Tip find(string name)
    {
        Tip t;
        // An unknown name gets a new empty Tip on each call and is not added to the table.
        return g_tips.TryGetValue(name, out t) ? t : new Tip();
    }

    public string get_tip(string name) { return find(name).text; }
    public int get_tip_width(string name) { return find(name).width; }
    public int get_tip_height(string name) { return find(name).height; }
}
