// Stand-in for the Unity engine's player loop: the objects of the loaded scenes, frames on a game
// clock (FixedUpdate each 0.02 s of it, whatever a frame's length), held keys and the scene builders
// that the start (example/) registers. No physics or rendering.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const double step = 0.02;
        public static double frameLength;
        internal static double time;
        static double fixedTime;
        internal static string scene = "";
        internal static string loading;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<Object> doomed = new HashSet<Object>();
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();

        public static void Reset()
        {
            time = fixedTime = 0;
            frameLength = step;
            scene = "";
            loading = null;
            roots.Clear();
            coroutines.Clear();
            doomed.Clear();
            keys.Clear();
        }

        // Active objects of every loaded scene, each root followed by its children in order.
        public static IEnumerable<GameObject> All() => roots.SelectMany(g => g.Tree()).Where(g => g.activeInHierarchy);

        public static void Frame()
        {
            time += frameLength;
            if (loading != null) Load();
            var scripts = All().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var s in scripts)
                if (!s.started && Runs(s)) { s.started = true; Call(s, "Start"); }
            for (; fixedTime + step <= time + 1e-6; fixedTime += step) Message(scripts, "FixedUpdate");
            Message(scripts, "Update");
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && time >= c.until - 1e-6) Safe(c.Step);
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
        }

        static bool Runs(MonoBehaviour s) => s && s.enabled && s.gameObject.activeInHierarchy;

        static void Message(List<MonoBehaviour> scripts, string method)
        {
            foreach (var s in scripts)
                if (s.started && Runs(s)) Call(s, method);
        }

        static void Load()
        {
            foreach (var g in roots.Where(g => !g.kept).ToList()) Kill(g);
            scene = loading;
            loading = null;
            if (scenes.TryGetValue(scene, out var build)) build();
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var t in g.Tree().ToList())
                {
                    t.destroyed = true;
                    t.components.ForEach(c => c.destroyed = true);
                }
                g.transform.parent = null;
                roots.Remove(g);
            }
            o.destroyed = true;
            coroutines.RemoveAll(c => !c.owner);
        }

        // Calls a script's message by name, as the engine does, logging what it throws.
        public static void Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Safe(() => m.Invoke(target, args));
        }

        static void Safe(System.Action a)
        {
            try { a(); }
            catch (System.Exception e) { System.Console.Error.WriteLine(e.InnerException ?? e); }
        }
    }
}
