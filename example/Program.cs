// The start: loads the menu, then reads commands from standard input, one a line, and prints what
// the game does. It plays the engine's part: frames, button clicks, the touch controls and the tilt.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;

// Sets the invariant culture so that float.Parse on command words, and the numbers the game
// prints, both use a dot whatever the machine's locale; "0.5" always reads as one half.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Register must come first. Open finds the scene by name in the list that Register fills, and
// Register's reset also clears anything left from before.
Scenes.Register();
// After Open the menu is built and its behaviours have had Awake and OnEnable. Their Start calls
// wait for the first frame that a "frames" command runs.
Scenes.Open("menu");
string line;
// Stops at the end of input or as soon as the game calls Application.Quit, which sets Host.quit.
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // A line whose first word starts with "#" is echoed bare as a note. Any other line is echoed
    // after "> ", so the output reads as a transcript.
    Console.WriteLine(words[0].StartsWith("#") ? line : "> " + line);
    // A failing command is reported and the loop goes on. This covers a missing word (index out of
    // range), a number that does not parse, or an exception from a reflected call. For a reflected
    // call the inner exception's message is shown rather than the wrapper's.
    try { Run(words); }
    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
}

static void Run(string[] a)
{
    switch (a[0])
    {
        // Each frame lasts 1/60 s. With a fixed step of 0.02 s, "frames 60" advances one second
        // and runs 50 physics steps. The count stops early if the game quits.
        case "frames": for (int i = int.Parse(a[1]); i > 0 && !Host.quit; i--) Host.Frame(1 / 60f); break;
        // The second word names the object, the third the method and the optional fourth its
        // argument.
        case "click": Click(Named(a[1]), a[2], a.Length > 3 ? a[3] : null); break;
        // Only the word "on" checks the toggle; any other word unchecks it.
        case "toggle": Named(a[1]).GetComponent<Toggle>().isOn = a[2] == "on"; break;
        case "slider": Named(a[1]).GetComponent<Slider>().value = float.Parse(a[2]); break;
        case "stick": InputManager.SetAxis(a[1], a[2], float.Parse(a[3])); break;
        case "tilt": Input.acceleration = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0); break;
        case "move": Named(a[1]).transform.position = new Vector3(float.Parse(a[2]), float.Parse(a[3]), float.Parse(a[4])); break;
        case "show":
            if (a.Length == 1) Console.WriteLine($"scene {Application.loadedLevelName}: " + string.Join(", ", Host.Active.Select(g => g.name)));
            else Show(Named(a[1]));
            break;
        default:
            if (!a[0].StartsWith("#")) Console.WriteLine("unknown command; see the README");
            break;
    }
}

// Only active objects can be found, so a hidden window's buttons cannot be clicked until something
// shows the window.
static GameObject Named(string name) => Host.Find(name) ?? throw new ArgumentException("no active object " + name);

// What a UI button's onClick does: calls that public method on the object's component, unless the
// button is not interactable.
static void Click(GameObject target, string method, string argument)
{
    var button = target.GetComponent<Button>();
    // The Button test uses Unity's object-to-bool conversion, so an object with no Button is
    // clicked without any interactable check.
    if (button && !button.interactable) { Console.WriteLine(target.name + " is not interactable"); return; }
    foreach (var c in target.GetComponents<Component>())
    {
        // Components are tried in the object's order. The first one whose type has a public method
        // of that name handles the click.
        var m = c.GetType().GetMethod(method);
        if (m == null) continue;
        // Each parameter gets the same argument, converted to its type. If a method has a
        // value-type parameter and no fourth word is given, the conversion of null throws, and the
        // main loop reports it.
        m.Invoke(c, m.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType)).ToArray());
        return;
    }
    Console.WriteLine("no method " + method + " on " + target.name);
}

static void Show(GameObject target)
{
    // Prints the names of the direct children that are themselves active.
    Console.WriteLine(target.name + ":" + string.Join(",", target.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => " " + t.name)));
    foreach (var c in target.GetComponents<Component>())
    {
        var type = c.GetType();
        var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        // Lists only the public members declared on the component's own class, not inherited ones.
        // Indexers are left out.
        var values = type.GetFields(flags).Select(f => (f.Name, Value: f.GetValue(c)))
            .Concat(type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0).Select(p => (p.Name, Value: p.GetValue(c))))
            .Where(v => v.Value is string or bool or int or float or Vector3 or Color or Enum or UnityEngine.Object)
            .Select(v => v.Name + "=" + (v.Value is UnityEngine.Object o ? o.name : v.Value));
        Console.WriteLine($"  {type.Name}: {string.Join(" ", values)}");
    }
}
