// Test helper: a fresh game on the host's stand-in, started from fresh statics and its own save
// folder, driven with the commands a person types.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public Host host;
    StringWriter output = new StringWriter();

    // Each static field of the game and the engine stand-in as it starts, taken before any test runs.
    static (FieldInfo field, object value)[] fresh = typeof(CameraControll).Assembly.GetTypes()
        .Concat(typeof(GameObject).Assembly.GetTypes()).Concat(typeof(Host).Assembly.GetTypes())
        .Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<'))
        .SelectMany(t =>
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        })
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

    public Play(bool desktop = false, GameData saved = null, byte[] file = null)
    {
        // Fresh statics: values as they were, copies of arrays, new empty collections and objects.
        foreach (var (field, value) in fresh)
            field.SetValue(null, value is Array a ? a.Clone()
                : value == null || value is string || value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType()));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        if (saved != null)
        {
            GameData.current = saved;
            SaveData.Save();
            GameData.current = new GameData();
        }
        if (file != null) File.WriteAllBytes(SaveFile, file);
        Console.SetOut(output);
        host = new Host(desktop);
    }

    // A third launch: past the loading screen straight into play.
    public static Play InPlay(int glass = 0, bool missionDone = false) =>
        new Play(false, new GameData { started = 2, glassCounter = glass, missionCheck = missionDone }).Then("frames 110").Page();

    public Play Then(params string[] commands)
    {
        Run(commands);
        return this;
    }

    public string Printed => output.ToString();

    // Runs the commands and gives back what they printed.
    public string Run(params string[] commands)
    {
        int mark = output.GetStringBuilder().Length;
        foreach (string c in commands) host.Command(c);
        return output.ToString().Substring(mark);
    }

    public GameObject this[string name] => host.objects[name];

    public Vector3 At(string name) => host.objects[name].transform.position;

    public T Get<T>(string name) where T : class => host.objects[name].GetComponent<T>();

    public bool Drawn(string image) => Host.Drawn(Get<UnityEngine.UI.Image>(image));

    public float Alpha(string image) => Get<UnityEngine.UI.Image>(image).color.a;

    // A tap in the middle of the screen, then the frames it takes a page to fade.
    public Play Page() => Then("touch 0 down 400 240", "frames 1", "touch 0 up", "frames 40");

    public static string SaveFile => Path.Combine(Application.persistentDataPath, "storage.ms");

    // What the game saved, read back through its own SaveData.Load.
    public static GameData Saved()
    {
        GameData.current = new GameData();
        SaveData.Load();
        return GameData.current;
    }

    // A finger dragged 40 px (full strength) from X Y by DX DY, held for the given frames.
    public Play Drag(float x, float y, float dx, float dy, int frames) =>
        Then($"touch 0 down {x} {y}", "frames 1", $"touch 0 move {x + dx} {y + dy}", $"frames {frames}", "touch 0 up", "frames 1");

    // Turns the view by touch on the right half: 1.5 degrees a frame.
    public Play Turn(float degrees) => Drag(600, 240, Math.Sign(degrees) * 40, 0, (int)Math.Round(Math.Abs(degrees) / 1.5f));

    // Turns by touch to face the yaw, within the 1.5-degree step.
    public Play Face(float yaw) => Turn(((yaw - CameraControll.rotY) % 360 + 540) % 360 - 180);

    // Taps the action button in the top left; its frame ends with the finger lifting.
    public string Tap() => Run("touch 0 down 20 470", "frames 1", "touch 0 up");
}
