// Stand-in for Unity's player loop: the host loads a scene and steps frames of simulated time.
// Awake, Start, FixedUpdate, Update, LateUpdate are found by name whatever their access, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60;
        const float FixedTime = 0.02f;

        internal sealed class Timer
        {
            public MonoBehaviour target;
            public string method;
            public IEnumerator routine;
            public double due;
            public int dueFrame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        public static double time { get; private set; }
        static double fixedTime;
        static int frame;

        // Every object of the scene, depth first.
        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject o = stack.Pop();
                yield return o;
                for (int i = o.transform.childCount - 1; i >= 0; i--) stack.Push(o.transform.GetChild(i).gameObject);
            }
        }

        // Loads the scene: Awake on each component in the order it was added.
        public static void Load(params GameObject[] sceneRoots)
        {
            roots.AddRange(sceneRoots);
            foreach (MonoBehaviour b in behaviours.ToList()) Call(b, "Awake");
        }

        public static void Step()
        {
            frame++;
            time += FrameTime;
            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live.Where(started.Add)) Call(b, "Start");
            for (; fixedTime + FixedTime <= time; fixedTime += FixedTime)
            {
                foreach (MonoBehaviour b in live) Call(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in live) Call(b, "Update");
            foreach (Timer t in timers.Where(t => t.dueFrame <= frame && t.due <= time + 1e-6).ToList())
            {
                timers.Remove(t);
                // Coroutines go on here after their object is deactivated or destroyed; Unity
                // stops them then.
                if (t.routine != null) Resume(t);
                else Call(t.target, t.method);
            }
            foreach (MonoBehaviour b in Live()) Call(b, "LateUpdate");
            // Destroyed objects are only detached here, and no OnDestroy runs, unlike Unity.
            foreach (GameObject o in destroyed) o.transform.SetParent(null);
            destroyed.Clear();
            foreach (Component c in AllObjects().SelectMany(o => o.components).ToList()) Guard(() => c.Tick(FrameTime));
        }

        /// <summary>
        /// Behaviours have no enabled flag here, so only the object's active state decides; Unity
        /// also skips disabled behaviours.
        /// </summary>
        static List<MonoBehaviour> Live() => behaviours.Where(b => b.gameObject.activeInHierarchy).ToList();

        // Runs a coroutine up to its next yield and sets when it goes on.
        internal static void Resume(Timer t)
        {
            bool more = false;
            Guard(() => more = t.routine.MoveNext());
            if (!more) return;
            // Any yielded value other than WaitForSeconds waits one frame here; Unity waits for a
            // yielded IEnumerator or Coroutine to finish.
            t.due = time + (t.routine.Current is WaitForSeconds w ? w.seconds : 0);
            t.dueFrame = frame + 1;
            timers.Add(t);
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        // As Unity's player: an exception is logged with its stack and the frame goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }

    static class Png
    {
        public static byte[] Blank(int width, int height)
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(new byte[(width * 4 + 1) * height]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            Big(header, (uint)width);
            Big(header, (uint)height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            Big(s, (uint)body.Length);
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Big(s, ~crc);
        }

        static void Big(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
    }
}
