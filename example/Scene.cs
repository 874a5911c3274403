// The host's stand-in, part two: the scene, built in code. Every object that the scripts find
// by name or are handed, placed where their numbers expect; art is blank named placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
    /// <summary>
    /// The glass panes in arc order, where index k sets the angle; a name ending in b also gets a
    /// twin box named without the b.
    /// </summary>
    public static string[] panes = { "g_u_005", "g_u_12k", "g_u_14l", "g_u_16d", "g_u_100d", "g_u_030", "g_u_40k",
        "g_u_50l", "g_u_60d", "g_u_76d", "g_u_20a", "g_u_door", "g_u_ajto", "g_u_in13", "g_u_110b", "g_u_in1" };

    /// <summary>
    /// Sets the parent, then position and local scale, and registers the object by name. Only the
    /// MonoBehaviours among the given types join behaviours, in the order listed; anything added
    /// afterwards with AddComponent is not registered here.
    /// </summary>
    GameObject Make(string name, Vector3 position, Vector3 scale, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.transform.position = position;
        g.transform.localScale = scale;
        objects[name] = g;
        behaviours.AddRange(components.Select(g.GetComponent).OfType<MonoBehaviour>());
        return g;
    }

    GameObject Box(string name, Vector3 position, Vector3 scale, Transform parent = null) =>
        Make(name, position, scale, parent, typeof(BoxCollider));

    /// <summary>
    /// A box whose collider is marked as trigger, on layer 2, carrying the given script, which the
    /// enter and exit commands reach.
    /// </summary>
    GameObject Trigger(string name, Vector3 position, Vector3 scale, Type script)
    {
        GameObject g = Make(name, position, scale, null, typeof(BoxCollider), script);
        g.GetComponent<Collider>().isTrigger = true;
        g.layer = 2;
        return g;
    }

    /// <summary>
    /// A UI image under a canvas at pixel position x, y: white at the given alpha, with a sprite
    /// named after the object that Show and ScreenText print. At alpha zero it stays out of
    /// ScreenText until a script raises it.
    /// </summary>
    Image Ui(string name, Transform canvas, float x, float y, float alpha, params Type[] components)
    {
        GameObject g = Make(name, new Vector3(x, y, 0), Vector3.one, canvas, new[] { typeof(RectTransform), typeof(Image) }.Concat(components).ToArray());
        Image i = g.GetComponent<Image>();
        i.color = new Color(1, 1, 1, alpha);
        i.sprite = new Sprite { name = name };
        images.Add(i);
        return i;
    }

    Transform Canvas(string name, params Type[] components) =>
        Make(name, Vector3.zero, Vector3.one, null, new[] { typeof(RectTransform), typeof(Canvas) }.Concat(components).ToArray()).transform;

    /// <summary>
    /// ("character", 3) gives character0 to character2; ("", 10) gives "0" to "9".
    /// </summary>
    static T[] Named<T>(string prefix, int count) where T : UnityEngine.Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = prefix + i }).ToArray();

    void Build()
    {
        // The UI, in pixels on the 800x480 phone layout.
        Transform canvas = Canvas("Canvas", typeof(Button));
        Ui("loading", canvas, 400, 240, 1);
        Ui("load", canvas, 400, 100, 1);
        // Ui sets white; this grey replaces it, keeping alpha 0.5.
        Ui("instr_tap1", canvas, 400, 60, 0.5f).color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
        Ui("instr_tap", canvas, 400, 60, 0);
        foreach (string page in new[] { "instruction", "instruction1", "instruction2", "gear2i", "gear2" }) Ui(page, canvas, 400, 240, 0);
        Ui("gear", canvas, 760, 440, 0.5f, typeof(Events));
        for (int i = 0; i < 5; i++) Ui("st" + i, canvas, 400, 240, 0.5f);
        // st5 alone sits in a corner at (50, 430), 100 by 100.
        Ui("st5", canvas, 50, 430, 0.68f).rectTransform.sizeDelta = new Vector2(100, 100);
        Ui("blurImage", canvas, 400, 240, 1);
        // Three call images 60 px apart at y 100, 160 and 220, with lift_background behind the
        // middle one.
        for (int i = 0; i < 3; i++) Ui("liftCall" + i, canvas, 740, 100 + 60 * i, 0, typeof(Events));
        Ui("lift_background", canvas, 740, 160, 0);
        // Five counters 14 px apart, from x 372 to 428.
        for (int i = 0; i < 5; i++) Ui("counter" + i, canvas, 372 + 14 * i, 300, 0);
        string[] menu = { "menu_backg", "info", "player", "quit", "back", "smash", "creator", "creator1", "show0", "show1" };
        // Rows 30 px apart from y 380 down to 110 for show1; smash, index 5, stands at x 330 and
        // the rest at 400.
        for (int i = 0; i < menu.Length; i++) Ui(menu[i], canvas, i == 5 ? 330 : 400, 380 - 30 * i, 0);
        string[] select = { "menu_backg1", "backg1", "backg2", "backg3", "backg1p", "backg2p", "backg3p", "option0", "option1",
            "option2", "option3", "backg1l", "backg2l", "backg3l", "active" };
        foreach (string name in select)
            Ui(name, canvas, name.StartsWith("option") ? 160 + 160 * (name[6] - '0') : name == "active" ? 160 : 400, name == "menu_backg1" ? 240 : 120, 0);
        Transform sub = Canvas("Canvas_Sub");
        foreach (string hint in new[] { "elevator_coming", "elevator_coming1", "elevator_unlock", "elevator_unlock1" }) Ui(hint, sub, 400, 400, 0);
        Transform pad = Canvas("Canvas_NumPad");
        // A 3 by 3 keypad 60 px apart, column (i - 1) % 3 and row (i - 1) / 3: num1 at (340, 300),
        // num5 at (400, 240), num9 at (460, 180).
        for (int i = 1; i < 10; i++) Ui("num" + i, pad, 340 + 60 * ((i - 1) % 3), 300 - 60 * ((i - 1) / 3), 1, typeof(Events));
        Ui("hint1", pad, 400, 60, 1);

        // The player: the camera on floor 0 and camSphere 0.52 below it.
        GameObject cam = Make("Main Camera", new Vector3(0, 0.7f, 0), Vector3.one, null,
            typeof(Camera), typeof(AudioSource), typeof(CameraControll), typeof(FPSDisplay));
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        // Starts pitched 5 degrees up from level in these Euler angles, at yaw 238.
        cam.transform.rotation = Quaternion.Euler(-5, 238, 0);
        // A child of the camera at its own position, so it moves with it; it alone of the two
        // carries a collider, on layer 2.
        Box("cs-vaz", cam.transform.position, new Vector3(0.3f, 0.3f, 0.3f), cam.transform).layer = 2;
        Make("cs-edge", cam.transform.position, Vector3.one, cam.transform);
        // 0.7 - 0.52 = 0.18; not a child of the camera, with a collider and a Rigidbody; the enter
        // command uses it while the figure is inactive.
        Box("camSphere", new Vector3(0, 0.18f, 0), new Vector3(0.3f, 0.3f, 0.3f)).AddComponent<Rigidbody>();

        Make("Spot Light", new Vector3(0, 3, 0), Vector3.one, null, typeof(Light), typeof(LightScript));
        // ScreenText reads the skybox's floats on every call, so a material is set here.
        RenderSettings.skybox = new Material { name = "skybox" };

        // The lift: the car waits on floor 1 (car floor y 1.5) beyond x -2.2, its door leaves ride with it.
        GameObject lift = Make("lift", new Vector3(-3, 1.5f, 0), Vector3.one);
        // The car's door leaves are children of lift, 0.2 apart in z, one metre above its floor at
        // y 2.5.
        Make("lf_a0", new Vector3(-2.3f, 2.5f, 0.3f), new Vector3(0.05f, 2, 0.2f), lift.transform);
        Make("lf_a1", new Vector3(-2.3f, 2.5f, 0.5f), new Vector3(0.05f, 2, 0.2f), lift.transform);
        for (int floor = 0; floor < 3; floor++)
        {
            // Landing doors at y 1 + 1.5 × floor, so 1, 2.5 and 4, at x -2.1, and not children of
            // lift, so they stay when it moves.
            Make($"l{floor}_ajto0", new Vector3(-2.1f, 1 + 1.5f * floor, 0.3f), new Vector3(0.05f, 2, 0.2f));
            Make($"l{floor}_ajto1", new Vector3(-2.1f, 1 + 1.5f * floor, 0.5f), new Vector3(0.05f, 2, 0.2f));
        }
        // With Unity's unit box collider the shaft covers centre ± half the scale: x -2.2 to -1.0,
        // y 0 to 5 and z -0.4 to 1.2.
        Trigger("liftShaft", new Vector3(-1.6f, 2.5f, 0.4f), new Vector3(1.2f, 5, 1.6f), typeof(Elevator));

        // A room door, the keypad door, the utility box, the letter and a sliding door.
        var room = Trigger("room_trigger", new Vector3(3, 1, -3.5f), new Vector3(1.5f, 2, 1.5f), typeof(Trigger1)).GetComponent<Trigger1>();
        room.room_door = Make("room_door", new Vector3(3, 1, -3), new Vector3(1, 0.05f, 2));
        room.door_glass = Make("room_glass", new Vector3(3, 1.3f, -3), new Vector3(0.5f, 0.02f, 0.6f));
        // Handle and holder share one point, 0.4 m along x from the door's centre.
        room.door_handle = Make("room_handle", new Vector3(3.4f, 1, -3), new Vector3(0.1f, 0.1f, 0.1f));
        room.door_holder = Make("room_holder", new Vector3(3.4f, 1, -3), new Vector3(0.1f, 0.1f, 0.1f));
        var keypad = Trigger("keypad_trigger", new Vector3(-1, 1, -3.5f), new Vector3(1.5f, 2, 1.5f), typeof(Trigger1a)).GetComponent<Trigger1a>();
        // The keypad's door lies 0.5 m on the -z side of its trigger, and doorFace is set only on
        // this script.
        keypad.doorFace = 1;
        keypad.room_door = Make("keypad_door", new Vector3(-1, 1, -4), new Vector3(1, 0.05f, 2));
        keypad.door_glass = Make("keypad_glass", new Vector3(-1, 1.3f, -4), new Vector3(0.5f, 0.02f, 0.6f));
        keypad.door_handle = Make("keypad_handle", new Vector3(-0.6f, 1, -4), new Vector3(0.1f, 0.1f, 0.1f));
        keypad.door_holder = Make("keypad_holder", new Vector3(-0.6f, 1, -4), new Vector3(0.1f, 0.1f, 0.1f));
        // e_box_ajto and teto_t are made but handed to no script field here.
        Trigger("utility_box", new Vector3(3, 1, 2), new Vector3(1.5f, 2, 1.5f), typeof(Trigger2));
        Make("e_box_ajto", new Vector3(3, 1, 2.6f), new Vector3(0.5f, 0.05f, 0.8f));
        Make("teto_t", new Vector3(3, 1.5f, 2.6f), new Vector3(0.5f, 0.05f, 0.5f));
        // Raised to y 3.7, the trigger covers 2.95 to 4.45, with nyil above it and letter near its
        // lower edge at 3.1.
        Trigger("letter_trigger", new Vector3(-1, 3.7f, 2), new Vector3(1, 1.5f, 1), typeof(Trigger3));
        Make("nyil", new Vector3(-1, 4.3f, 2), Vector3.one);
        Make("letter", new Vector3(-1, 3.1f, 2), new Vector3(0.2f, 0.01f, 0.3f));
        var sliding = Trigger("sliding_trigger", new Vector3(0, 1, -6), new Vector3(2, 2, 2), typeof(triggerControl));
        var slide = sliding.GetComponent<triggerControl>();
        slide.audioClip = new AudioClip { name = "door_slide" };
        slide.audioSource = sliding.AddComponent<AudioSource>();
        GameObject Panel(string name, float y, float z) => Make(name, new Vector3(0, y, z), new Vector3(0.5f, 1, 0.02f));
        (slide.ajtoL, slide.ajtoR, slide.ajtoL1, slide.ajtoR1) = (Panel("ajtoL", 1, -6), Panel("ajtoR", 1, -6), Panel("ajtoL1", 1, -6.05f), Panel("ajtoR1", 1, -6.05f));
        (slide.ajtoLu, slide.ajtoRu, slide.ajtoLu1, slide.ajtoRu1) = (Panel("ajtoLu", 2.2f, -6), Panel("ajtoRu", 2.2f, -6), Panel("ajtoLu1", 2.2f, -6.05f), Panel("ajtoRu1", 2.2f, -6.05f));

        // Glass panes on an arc 2.5 m before the starting camera, 10 degrees apart from yaw 290
        // to 80; the "b" pane stands before its twin.
        for (int k = 0; k < panes.Length; k++)
        {
            // k = 0 gives -70 degrees, heading 290, and k = 15 gives 80; with x from sin and z
            // from cos, the k = 0 pane stands at about (-2.35, 0.7, 0.86).
            float yaw = (-70 + 10 * k) * Mathf.Deg2Rad;
            Box(panes[k], new Vector3(2.5f * Mathf.Sin(yaw), 0.7f, 2.5f * Mathf.Cos(yaw)), new Vector3(0.3f, 0.8f, 0.3f));
            // Only g_u_110b ends in b, so one twin, g_u_110, stands 0.3 m further out at radius
            // 2.8 on the same bearing.
            if (panes[k].EndsWith("b"))
                Box(panes[k].TrimEnd('b'), new Vector3(2.8f * Mathf.Sin(yaw), 0.7f, 2.8f * Mathf.Cos(yaw)), new Vector3(0.3f, 0.8f, 0.3f));
        }

        // The twelve break sets, out of sight: pieces around their anchor, flying towards +z.
        int[] size = { 9, 11, 12, 4, 5, 5, 5, 5, 4, 9, 9, 10 };
        // Pieces with i from 3 to 2 + frozen get an f suffix: set 0, frozen 3, has 002f, 003f and
        // 004f; a zero leaves its whole set plain.
        int[] frozen = { 3, 5, 4, 0, 1, 1, 1, 1, 0, 2, 0, 3 };
        for (int n = 0; n < 12; n++)
        {
            // Anchors 2 m apart in x, 20 m below the floor and 10 m along z.
            GameObject anchor = Make($"vaz_u_t{n}s", new Vector3(2 * n, -20, 10), Vector3.one);
            for (int i = 1; i < size[n]; i++)
            {
                // Every piece sits 0.2 ahead in z, with x and y stepping 0.05 on a grid from i % 3
                // and i / 3: i = 1 gives (0, -0.05), i = 5 gives (0.05, 0), i = 10 gives (0, 0.1);
                // i = 2 is put on the anchor's own axis.
                var offset = i == 2 ? new Vector3(0, 0, 0.2f) : new Vector3(0.05f * (i % 3 - 1), 0.05f * (i / 3 - 1), 0.2f);
                string piece = $"v_u_t{n}_{i - 1:000}" + (i >= 3 && i < 3 + frozen[n] ? "f" : "");
                // Each piece is a child of its anchor with its own Rigidbody.
                Make(piece, anchor.transform.position + offset, new Vector3(0.1f, 0.1f, 0.02f), anchor.transform, typeof(Rigidbody));
            }
        }

        // The figure for third person, its head and the third character's sticker.
        GameObject body = Box("figure_body", new Vector3(0, 0.3f, -1.5f), new Vector3(0.3f, 0.6f, 0.3f));
        // While active, this body is the one the enter command uses.
        body.tag = "Player";
        body.AddComponent<Rigidbody>();
        body.AddComponent<Renderer>();
        // A script added with AddComponent is not registered by Make, so it joins behaviours by
        // hand, after every behaviour made so far and before figure_head's.
        var figure = body.AddComponent<figure_control>();
        figure.cam = cam;
        behaviours.Add(figure);
        GameObject head = Make("figure_head", new Vector3(0, 0.75f, -1.5f), new Vector3(0.25f, 0.25f, 0.25f), null,
            typeof(Rigidbody), typeof(Renderer), typeof(figure_head));
        head.GetComponent<figure_head>().figure_body = body;
        head.GetComponent<figure_head>().textures = Named<Texture>("character", 3);
        // The sticker stands 0.15 m from the body's centre on the +z side.
        Make("sticker", new Vector3(0, 0.5f, -1.35f), new Vector3(0.1f, 0.1f, 0.01f));

        // The camera script gets the figure as target, the camera's own AudioSource, sounds glass1
        // to glass3 and digit sprites named "0" to "9".
        var control = cam.GetComponent<CameraControll>();
        control.target = body;
        control.audioSource2 = cam.GetComponent<AudioSource>();
        (control.audioClip2, control.audioClip3, control.audioClip4) = (new AudioClip { name = "glass1" }, new AudioClip { name = "glass2" }, new AudioClip { name = "glass3" });
        control.menuNumbers = Named<Sprite>("", 10);
    }
}
