// The host's stand-in: plays Unity's part for the game's scripts. It holds the scene that
// Scene.cs builds, sends the scripts Unity's messages frame by frame, feeds the player's input
// from text commands and shows the state of the objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Host
{
    /// <summary>
    /// Game seconds per frame: each Frame moves Time.time, deltaTime and the physics step on by
    /// this much, so "frames 50" advances the game by about one second.
    /// </summary>
    public const float Step = 0.02f;

    /// <summary>
    /// Every object Make created, by name, for the commands to look up; a later object with the
    /// same name replaces the entry, and the name then reaches only the newer one.
    /// </summary>
    public Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// The order every message goes out in: Make appends an object's behaviours in the order of its
    /// component types, and a component added later with AddComponent is here only if added by
    /// hand.
    /// </summary>
    public List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    public List<Image> images = new List<Image>();
    /// <summary>
    /// Set by Quit; from then on Command ignores every line, Run stops reading and a running frames
    /// count stops early.
    /// </summary>
    public bool ended;

    /// <summary>
    /// HashSet.Add returns true only the first time, so each behaviour gets Start once, on the
    /// first pass through Each where it is live.
    /// </summary>
    HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    /// <summary>
    /// Pairs from enter commands not yet matched by exit; each frame sends OnTriggerStay for every
    /// pair. Entering the same trigger twice adds a second pair, so Stay then goes out twice a
    /// frame.
    /// </summary>
    List<(GameObject trigger, Collider body)> inside = new List<(GameObject, Collider)>();
    List<Touch> fingers = new List<Touch>();
    /// <summary>
    /// Raised by Application.Quit from a script; Quit runs only after the whole frame, or the
    /// click, that asked for it, so no message is cut short.
    /// </summary>
    bool quitAsked;

    /// <summary>
    /// Awake goes to every behaviour in list order, live or not, before any frame; the ToList copy
    /// lets an Awake add behaviours without breaking the loop, though those get no Awake here.
    /// </summary>
    public Host(bool desktop)
    {
        // F's parsing and N's printing then use a dot on any machine, so "0.5" reads as one half.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CameraControll.phone = !desktop;
        Build();
        Application.quitting += () => quitAsked = true;
        foreach (MonoBehaviour b in behaviours.ToList()) Send(b, "Awake");
    }

    /// <summary>
    /// Frame and trigger messages reach a behaviour only while it is enabled and its object is
    /// active in the hierarchy.
    /// </summary>
    static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

    /// <summary>
    /// Finds the message by reflection, public or not, on the component's type; a type without it
    /// is skipped silently. The args go only to a method that declares parameters, so
    /// OnTriggerEnter(Collider) gets the body while a parameterless handler is still called.
    /// </summary>
    static void Send(Component b, string message, params object[] args)
    {
        MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m == null) return;
        try
        {
            m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
        }
        catch (TargetInvocationException e)
        {
            // As Unity's console shows an exception in a message; the frame goes on.
            Console.WriteLine($"{e.InnerException.GetType().Name}: {e.InnerException.Message}\n{e.InnerException.StackTrace}");
        }
    }

    /// <summary>
    /// Sends Start the first time a live behaviour is reached, then the message, one behaviour at a
    /// time; a behaviour that becomes live mid-frame is started at the next Each. A null message
    /// sends only the pending Starts.
    /// </summary>
    void Each(string message)
    {
        foreach (MonoBehaviour b in behaviours.ToList())
        {
            if (!Live(b)) continue;
            if (started.Add(b)) Send(b, "Start");
            if (message != null) Send(b, message);
        }
    }

    void ToTrigger(GameObject trigger, string message, Collider body)
    {
        foreach (MonoBehaviour b in trigger.GetComponentsOf<MonoBehaviour>(behaviours))
            if (Live(b)) Send(b, message, body);
    }

    /// <summary>
    /// One frame in Unity's order: pending Starts, FixedUpdate, the physics step, OnTriggerStay,
    /// Update, OnGUI, then any quit a script asked for. Input set by commands before the call is
    /// seen by this frame's scripts and aged only at the end.
    /// </summary>
    public void Frame()
    {
        Time.deltaTime = Time.unscaledDeltaTime = Step;
        Time.time += Step;
        // Every behaviour live now is started before any FixedUpdate of this frame runs.
        Each(null);
        Each("FixedUpdate");
        Physics.Simulate(Step);
        foreach (var (trigger, body) in inside.ToList()) ToTrigger(trigger, "OnTriggerStay", body);
        Each("Update");
        // Cleared just before OnGUI, so afterwards GUI.labels and ScreenText hold only this
        // frame's labels.
        GUI.labels.Clear();
        Each("OnGUI");
        if (quitAsked) Quit();

        // A touch is Began or Moved for one frame, then Stationary in the same place; an Ended
        // touch is seen for one frame and then dropped. Example: "touch 0 down 100 200" then
        // "frames 2" gives Began in the first frame, Stationary in the second.
        fingers = fingers.Where(t => t.phase != TouchPhase.Ended)
            .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
        Input.touchState = fingers.ToArray();
        // Key presses, mouse motion and scroll last one frame, so GetKeyDown is true once per key
        // down; held keys stay until their key up.
        Input.pressed.Clear();
        Input.axes.Clear();
    }

    /// <summary>
    /// Sent to every behaviour, live or not; ended makes a second call do nothing, so
    /// OnApplicationQuit goes out once.
    /// </summary>
    public void Quit()
    {
        if (ended) return;
        foreach (MonoBehaviour b in behaviours.ToList()) Send(b, "OnApplicationQuit");
        ended = true;
    }

    /// <summary>
    /// Replaces the finger with the same id or appends it. A null position keeps the finger's last
    /// place, or zero for a new id; touchState is set at once, so the next frame sees the change.
    /// </summary>
    void SetFinger(int id, TouchPhase phase, Vector2? at)
    {
        int i = fingers.FindIndex(t => t.fingerId == id);
        var touch = new Touch { fingerId = id, phase = phase, position = at ?? (i >= 0 ? fingers[i].position : Vector2.zero) };
        if (i >= 0) fingers[i] = touch;
        else fingers.Add(touch);
        Input.touchState = fingers.ToArray();
    }

    /// <summary>
    /// Text that is not a number throws FormatException, which Run reports as a bad command.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // One command line of shared/PROJECT.md.
    public void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || ended) return;
        // A name runs to the end of the line ("Main Camera").
        string name = string.Join(' ', w.Skip(w[0] == "pointer" ? 2 : 1));
        if (new[] { "pointer", "enter", "exit", "show" }.Contains(w[0]) && !objects.ContainsKey(name))
        {
            Console.WriteLine("no object " + name);
            return;
        }
        switch (w[0])
        {
            case "frames":
                for (int n = int.Parse(w[1]); n > 0 && !ended; n--) Frame();
                break;
            case "touch":
                int id = int.Parse(w[1]);
                // up keeps the last position; down starts a touch as Began and any other word
                // moves it, both reading x and y.
                if (w[2] == "up") SetFinger(id, TouchPhase.Ended, null);
                else SetFinger(id, w[2] == "down" ? TouchPhase.Began : TouchPhase.Moved, new Vector2(F(w[3]), F(w[4])));
                break;
            case "key":
                // The name must match a KeyCode member exactly; an unknown one throws
                // ArgumentException, reported as a bad command.
                var key = Enum.Parse<KeyCode>(w[1]);
                // Any word other than down releases the key.
                if (w[2] == "down")
                {
                    Input.held.Add(key);
                    Input.pressed.Add(key);
                }
                else Input.held.Remove(key);
                break;
            case "mouse":
                Input.axes["Mouse X"] = F(w[1]);
                Input.axes["Mouse Y"] = F(w[2]);
                Input.axes["Mouse ScrollWheel"] = w.Length > 3 ? F(w[3]) : 0;
                break;
            case "click":
                // The second word names the message for the first Button among the behaviours; a
                // quit it asks for is carried out at once, not after the next frame.
                Send(behaviours.OfType<Button>().First(), w[1]);
                if (quitAsked) Quit();
                break;
            case "pointer":
                foreach (Component c in objects[name].GetComponentsOf<MonoBehaviour>(behaviours))
                {
                    // Goes straight to the handlers on the named object, live or not, with an
                    // event built on no event system.
                    if (w[1] == "enter" && c is IPointerEnterHandler enter) enter.OnPointerEnter(new PointerEventData(null));
                    if (w[1] == "exit" && c is IPointerExitHandler exit) exit.OnPointerExit(new PointerEventData(null));
                }
                break;
            case "enter":
                // The body is the figure while it is active, otherwise camSphere; the pair is
                // recorded before OnTriggerEnter, so the next frame sends Stay.
                Collider body = (objects["figure_body"].activeInHierarchy ? objects["figure_body"] : objects["camSphere"]).GetComponent<Collider>();
                inside.Add((objects[name], body));
                ToTrigger(objects[name], "OnTriggerEnter", body);
                break;
            case "exit":
                // Removes the first pair for that trigger and sends OnTriggerExit with the body
                // recorded at enter, even if the active body has changed since; exit without enter
                // does nothing.
                int at = inside.FindIndex(e => e.trigger == objects[name]);
                if (at < 0) break;
                Collider was = inside[at].body;
                inside.RemoveAt(at);
                ToTrigger(objects[name], "OnTriggerExit", was);
                break;
            case "show":
                Console.WriteLine(Show(objects[name]));
                break;
            case "screen":
                Console.Write(ScreenText());
                break;
            case "pause":
                foreach (MonoBehaviour b in behaviours.ToList()) Send(b, "OnApplicationPause", true);
                break;
            case "quit":
                Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    public void Run(TextReader input)
    {
        string line;
        while (!ended && (line = input.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException)
            {
                // Only these parse and lookup errors are reported and skipped; any other exception
                // ends Run.
                Console.WriteLine("bad command: " + line);
            }
        }
        // OnApplicationQuit still goes out when input ends without a quit command.
        Quit();
    }

    /// <summary>
    /// At most three decimals, and a value that rounds to zero prints "0", not "-0": -0.0004 gives
    /// "0", 1.23456 gives "1.235", 2.5 gives "2.5".
    /// </summary>
    static string N(float f) => Math.Round(f, 3) == 0 ? "0" : f.ToString("0.###");

    static string V(Vector3 v) => $"({N(v.x)}, {N(v.y)}, {N(v.z)})";

    static string C(Color c) => $"({N(c.r)}, {N(c.g)}, {N(c.b)}, {N(c.a)})";

    static string Floats(Material m) => string.Concat(m.floats.Select(f => $" {f.Key}={N(f.Value)}"));

    public static string Show(GameObject g)
    {
        string s = $"{g.name} active={g.activeInHierarchy} position={V(g.transform.position)} rotation={V(g.transform.eulerAngles)} layer={g.layer}";
        if (g.GetComponent<Image>() is Image i) s += $" Image(enabled={i.enabled} color={C(i.color)} sprite={i.sprite?.name})";
        if (g.GetComponent<Canvas>() is Canvas c) s += $" Canvas(enabled={c.enabled})";
        if (g.GetComponent<Light>() is Light l) s += $" Light(color={C(l.color)})";
        if (g.GetComponent<Renderer>() is Renderer r) s += $" Renderer(texture={r.material.mainTexture?.name})";
        if (g.GetComponent<Rigidbody>() is Rigidbody rb) s += $" Rigidbody(velocity={V(rb.velocity)} kinematic={rb.isKinematic})";
        return s;
    }

    /// <summary>
    /// Drawn when the object is active, the image enabled, the nearest Canvas on it or above it
    /// enabled and alpha above zero; the image or a parent must carry a Canvas, as every Ui image
    /// does when made.
    /// </summary>
    public static bool Drawn(Image i)
    {
        Transform t = i.transform;
        while (t.GetComponent<Canvas>() == null) t = t.parent;
        return i.gameObject.activeInHierarchy && i.enabled && t.GetComponent<Canvas>().enabled && i.color.a > 0;
    }

    // What a player would see: the UI images drawn, the GUI labels and the sky.
    public string ScreenText()
    {
        var s = new System.Text.StringBuilder();
        // Drawn images in creation order, then this frame's labels, then the skybox's floats.
        foreach (Image i in images.Where(Drawn))
            s.AppendLine($"image {i.name} alpha={N(i.color.a)} sprite={i.sprite?.name}{Floats(i.material)}");
        foreach (string label in GUI.labels) s.AppendLine("label " + label);
        s.AppendLine("skybox" + Floats(RenderSettings.skybox));
        return s.ToString();
    }
}

/// <summary>
/// Searches a given list rather than the object, so the result follows that list's order and holds
/// only components the list has.
/// </summary>
static class Components
{
    // The behaviours on one object, in the order the host sends them messages.
    public static IEnumerable<T> GetComponentsOf<T>(this GameObject g, List<T> all) where T : Component =>
        all.Where(b => b.gameObject == g);
}
