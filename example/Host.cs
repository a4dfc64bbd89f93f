// The host's part: opens the main menu and plays a player's typed commands on the engine stand-in.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Scenes are registered before the menu is loaded, and the frame that follows begins with
    /// SceneManager.Apply, so the menu's objects exist once Open returns.
    /// </summary>
    public static void Open()
    {
        Scenes.Register();
        SceneManager.LoadScene(Scenes.MAIN_MENU);
        Engine.Frame();
    }

    /// <summary>Runs one typed command; what it has to say goes to standard output.</summary>
    public static void Run(string line)
    {
        // The split makes at most three pieces, and the third keeps its inner spaces: "pick
        // actFunc a b" gives the value "a b".
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // A missing word is left null, so a command that needs it fails in a parse or a lookup,
        // and the catch below reports it.
        string arg = words.Length > 1 ? words[1] : null, value = words.Length > 2 ? words[2] : null;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Each count is one full frame, so 0 or a negative number runs no frame.
                    for (int i = int.Parse(arg); i > 0; i--)
                        Engine.Frame();
                    break;
                case "press":
                    // A frame follows at once, so the press falls inside a single frame, which
                    // ends with Input.EndFrame.
                    Input.Press(arg);
                    Engine.Frame();
                    break;
                case "axis":
                    // Unlike press and click, this command runs no frame.
                    Input.SetAxis(arg, Number(value));
                    break;
                case "click":
                    Click(arg, value);
                    Engine.Frame();
                    break;
                case "set":
                    // Find looks only at active objects in the scene. A name that is not found
                    // gives null, and the call below then throws into the catch.
                    var slider = GameObject.Find(arg).GetComponent<Slider>();
                    slider.value = Number(value);
                    // The label is refreshed by hand here, and ?. skips sliders that have no
                    // UpdateSliderText.
                    slider.GetComponent<UpdateSliderText>()?.UpdateText();
                    break;
                case "pick":
                    // Only the caption's text is written; nothing else on the Dropdown is touched.
                    GameObject.Find(arg).GetComponent<Dropdown>().captionText.text = value;
                    break;
                case "show":
                    Console.Write(Screen());
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Click goes through MethodInfo.Invoke, which wraps a thrown exception in
            // TargetInvocationException, so the inner exception carries the useful message.
            Console.WriteLine("cannot " + line + ": " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // A UI button: calls the public method on each active behaviour that has it, in a frame of its own.
    static void Click(string method, string arg)
    {
        // A given value becomes the single string argument, so only methods with exactly one
        // parameter match; with no value, only parameterless methods match. If that one parameter
        // is not a string, Invoke throws, and Run reports it.
        object[] args = arg == null ? new object[0] : new object[] { arg };
        // GetMethod finds public methods by name alone, and a name with overloads throws
        // AmbiguousMatchException, which Run reports.
        var targets = Engine.Scene.SelectMany(g => g.GetComponents<MonoBehaviour>())
            .Select(b => (b, m: b.GetType().GetMethod(method)))
            .Where(t => t.m != null && t.m.GetParameters().Length == args.Length).ToList();
        // Run still runs its frame when nothing matched.
        if (targets.Count == 0)
            Console.WriteLine("no button for " + method);
        foreach (var (b, m) in targets)
            m.Invoke(b, args);
    }

    /// <summary>The screen as text: labels, sliders, icons, car labels, markers, the camera and the outlined car.</summary>
    public static string Screen()
    {
        var s = new StringBuilder("scene " + SceneManager.loadedScene + "\n");
        foreach (var g in Engine.Scene)
        {
            foreach (var text in g.GetComponents<Text>())
                s.Append("text " + g.name + ": " + text.text.Replace("\n", " ") + "\n");
            foreach (var slider in g.GetComponents<Slider>())
                s.Append("slider " + g.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
            // Images without a sprite, such as the network layer panels, are left out.
            foreach (var image in g.GetComponents<Image>().Where(i => i.sprite != null))
                s.Append("icon " + g.name + "\n");
            foreach (var label in g.GetComponents<TextMesh>())
                s.Append("label " + label.text + " at " + g.transform.position + "\n");
            // The ?. with == true covers objects that have no Renderer. Checkpoints start with
            // their Renderer disabled, so they appear only while it is enabled.
            if (g.GetComponent<Renderer>()?.enabled == true)
                s.Append("marker " + g.name + "\n");
            if (g.tag == "MainCamera")
                s.Append("camera " + g.name + (g.transform.parent == null ? "" : " on " + g.transform.parent.name) + "\n");
            if (g.GetComponent<Outline>()?.enabled == true)
                s.Append("outlined " + g.name + "\n");
        }
        return s.ToString();
    }
}
