// The start: plays the engine's part for the game's scripts. It reads one command a line, runs a
// frame after each and prints the active scene and the visible texts (commands: README.md).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game's scripts from text commands on standard input. Main prints what Begin returns,
/// then passes each line to Run and prints the result, or an error line if the command throws, and
/// keeps reading. Begin must run first, because it resets the static Engine, registers the scene
/// builders and builds Menu. Run acts on a named active object, a key, the clock or
/// NetworkManager.Singleton, then runs one frame and returns any extra output followed by the
/// report. All state lives in the static Engine and the network singleton, so each command builds
/// on the ones before it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.Write(Begin());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Console.Write(Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    // A clean world with the "Menu" scene loaded.
    public static string Begin()
    {
        // Invariant culture makes numbers parse and print with a dot on any machine, so "wait 0.5"
        // and printed positions read the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // LoadScene only queues the name, and this frame runs the Menu builder; without it the
        // report would show an empty scene.
        Engine.Frame();
        return Report();
    }

    public static string Run(string line)
    {
        // A word is either a run of non-spaces or double-quoted text without its quotes, so type
        // IP "a b" gives type, IP and a b. An empty line gives no words, so a[0] throws and Main
        // prints an error.
        var a = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        string shown = "";
        switch (a[0])
        {
            case "click":
                foreach (var script in Find(a[1]).GetComponents<MonoBehaviour>())
                    Engine.Call(script, a[2], a.Skip(3).Select(n => (object)int.Parse(n)).ToArray());
                break;
            case "type":
                Find(a[1]).GetComponent<TMP_InputField>().text = a.Length > 2 ? a[2] : "";
                break;
            case "hold":
                var key = Enum.Parse<KeyCode>(a[1]);
                Engine.keys.Add(key);
                Frames(int.Parse(a[2]));
                Engine.keys.Remove(key);
                break;
            case "wait":
                // Seconds are rounded to whole frames, with halves going to even. At 0.02 s, wait
                // 1 runs 50 frames, and wait 0.01 rounds 0.5 down to none, before the frame that
                // every command ends with.
                Frames((int)Math.Round(double.Parse(a[1]) / Engine.frameLength));
                break;
            case "fps":
                // Only the frame length changes, and FixedUpdate stays on the 0.02 s clock. So fps
                // 25 gives 0.04 s frames with two FixedUpdates in each.
                Engine.frameLength = 1.0 / int.Parse(a[1]);
                break;
            case "touch":
                var other = Find(a[2]).GetComponent<Collider2D>();
                // hit sends a collision whose collider is the second object's Collider2D. Any
                // other word becomes a trigger message, so enter gives OnTriggerEnter2D; only the
                // first object receives it.
                if (a[3] == "hit") Find(a[1]).SendMessage("OnCollisionEnter2D", new Collision2D { collider = other });
                else Find(a[1]).SendMessage("OnTrigger" + char.ToUpper(a[3][0]) + a[3][1..] + "2D", other);
                break;
            case "join":
                shown = $"joined: {NetworkManager.Singleton.Join()}\n";
                break;
            case "leave":
                NetworkManager.Singleton.Leave(ulong.Parse(a[1]));
                break;
            case "as":
                NetworkManager.Singleton.ReceiveServerRpc(ulong.Parse(a[1]), Find(a[2]), a[3]);
                break;
            case "show":
                shown = Inspect(Find(a[1]), "");
                break;
            default:
                throw new Exception("unknown command " + a[0]);
        }
        Engine.Frame();
        return shown + Report();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new Exception("no active object " + name);

    static string Report() => $"scene: {SceneManager.GetActiveScene().name}\n" + string.Concat(Engine.All()
        .SelectMany(g => g.GetComponents<TextMeshProUGUI>()).Where(t => t.enabled && t.text != "").Select(t => $"{t.name}: {t.text}\n"));

    // The object and its children, each component with its public fields and properties.
    static string Inspect(GameObject g, string indent)
    {
        var s = new StringBuilder($"{indent}{g.name}{(g.activeSelf ? "" : " (inactive)")}\n");
        foreach (var c in g.GetComponents<Component>())
        {
            var t = c.GetType();
            if (c is Transform at) { s.Append($"{indent}  Transform: position = {at.position}, localScale = {at.localScale}\n"); continue; }
            // Public fields include inherited ones such as enabled. Properties are only those the
            // component's own class declares, which leaves out gameObject, transform and name.
            var values = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => $"{f.Name} = {Format(f.GetValue(c))}")
                .Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(p => $"{p.Name} = {Format(p.GetValue(c))}"));
            s.Append($"{indent}  {t.Name}: {string.Join(", ", values)}\n");
        }
        for (int i = 0; i < g.transform.childCount; i++) s.Append(Inspect(g.transform.GetChild(i).gameObject, indent + "  "));
        return s.ToString();
    }

    /// <summary>
    /// Collections other than strings print as bracketed lists, recursively, so an int array of 1
    /// and 2 prints as [1, 2]; null prints as nothing.
    /// </summary>
    static string Format(object value) => value is IEnumerable e && value is not string ? $"[{string.Join(", ", e.Cast<object>().Select(Format))}]" : $"{value}";
}
