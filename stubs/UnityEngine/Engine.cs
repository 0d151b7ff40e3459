// Stand-in for the Unity engine's player loop, scenes, input, time and settings. Engine is the
// host's side: it registers scenes, feeds the pointer and keys, runs frames and dumps the screen
// as text. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        private static List<Behaviour> pending;
        private static string nextScene;
        private static Vector2 pointer, lastPointer;
        private static bool pressed, wasPressed, dragging;
        private static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        private static Component dragTarget, clickTarget;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static IEnumerable<GameObject> SceneObjects => Objects.Where(go => !go.isAsset && !go.destroyed).ToList();
        internal static bool Released => wasPressed && !pressed;
        internal static Vector2 Pointer => pointer;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Like a new start of the program: no objects, time 0, the SDK reset.
        /// </summary>
        public static void Reset(int width, int height)
        {
            foreach (GameObject go in Objects.ToList())
            {
                go.DestroyTree();
            }
            Objects.Clear();
            later.Clear();
            Time.frameCount = 0;
            Screen.width = width;
            Screen.height = height;
            pressed = wasPressed = dragging = false;
            GUI.drawn.Clear();
            AdinCube.Reset();
        }

        /// <summary>
        /// Keeps the object out of the scene, as a prefab asset that Instantiate copies.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject part in go.Tree())
            {
                part.isAsset = true;
            }
            return go;
        }

        /// <summary>
        /// Disables and destroys the loaded scene and builds the one registered under name; its
        /// objects wake once all are built.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                // An unregistered name throws here, while Unity logs an error and loads nothing.
                throw new ArgumentException($"Scene '{name}' is not registered");
            }
            foreach (GameObject go in SceneObjects.Where(go => go.transform.parent == null))
            {
                go.DestroyTree();
            }
            Deferred(build);
        }

        /// <summary>
        /// The pointer as it is in the next frame, in screen pixels from the bottom left.
        /// </summary>
        public static void SetPointer(Vector2 position, bool down)
        {
            pointer = position;
            pressed = down;
        }

        /// <summary>
        /// The key is down in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => pressedKeys.Add(key);

        public static void Frame()
        {
            Time.frameCount++;
            Input.mouseDown = pressed && !wasPressed;
            Input.mouseHeld = pressed;
            Input.keysDown = new HashSet<KeyCode>(pressedKeys);
            pressedKeys.Clear();
            PointerEvents();
            foreach (var item in later.Where(l => l.frame <= Time.frameCount).ToList())
            {
                later.Remove(item);
                item.action();
            }
            foreach (Behaviour b in Live().Where(b => !b.started))
            {
                if (b.IsLive)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            Each("Update");
            GUI.drawn.Clear();
            // OnGUI runs once a frame here, while Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            Each("OnGUI");
            wasPressed = pressed;
            lastPointer = pointer;
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                LoadScene(name);
            }
        }

        private static void Each(string message)
        {
            foreach (Behaviour b in Live().Where(b => b.started))
            {
                if (b.IsLive)
                {
                    GUI.enabled = true;
                    b.Send(message);
                }
            }
        }

        private static List<Behaviour> Live() => DrawOrder().SelectMany(go => go.components.OfType<Behaviour>()).Where(b => b.IsLive).ToList();

        /// <summary>
        /// Every object of the scene, each root's tree in turn: the order UI is drawn in.
        /// </summary>
        private static List<GameObject> DrawOrder() => SceneObjects.Where(go => go.transform.parent == null).SelectMany(go => go.Tree()).ToList();

        internal static void RequestScene(string name) => nextScene = name;

        internal static void Later(int frames, Action action) => later.Add((Time.frameCount + frames, action));

        /// <summary>
        /// Runs build with waking put off; then the behaviours made in it wake: Awake on all, then
        /// OnEnable.
        /// </summary>
        internal static void Deferred(Action build)
        {
            bool outer = pending == null;
            pending = pending ?? new List<Behaviour>();
            build();
            if (outer)
            {
                List<Behaviour> woken = pending.Where(b => !b.gameObject.isAsset && !b.destroyed).ToList();
                pending = null;
                woken.ForEach(b => b.woken = true);
                foreach (Behaviour b in woken.Where(b => b.gameObject.activeInHierarchy && !b.awoken))
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                // Every Awake of the batch finishes before any OnEnable here, while Unity calls
                // each behaviour's OnEnable right after its own Awake.
                foreach (Behaviour b in woken.Where(b => b.IsLive))
                {
                    b.Send("OnEnable");
                }
            }
        }

        internal static void Woken(Behaviour b)
        {
            if (pending != null)
            {
                pending.Add(b);
            }
            else
            {
                Deferred(() => pending.Add(b));
            }
        }

        /// <summary>
        /// A press goes to the topmost live Graphic under the pointer that catches it, and up its
        /// parents to a handler; moving while pressed drags, a release on the pressed element clicks.
        /// </summary>
        private static void PointerEvents()
        {
            var data = new PointerEventData { position = pointer };
            if (pressed && !wasPressed)
            {
                GameObject hit = Raycast();
                dragTarget = Handler<IDragHandler>(hit);
                clickTarget = Handler<IPointerClickHandler>(hit);
                dragging = false;
            }
            else if (pressed && pointer.x != lastPointer.x || pressed && pointer.y != lastPointer.y)
            {
                if (dragTarget && ((Behaviour)dragTarget).IsLive)
                {
                    // Any movement while pressed starts the drag here, while Unity's EventSystem
                    // waits until the pointer has moved past its drag threshold.
                    if (!dragging)
                    {
                        dragging = true;
                        (dragTarget as IBeginDragHandler)?.OnBeginDrag(data);
                    }
                    ((IDragHandler)dragTarget).OnDrag(data);
                }
            }
            else if (Released)
            {
                if (dragging)
                {
                    (dragTarget as IEndDragHandler)?.OnEndDrag(data);
                }
                else if (clickTarget && Handler<IPointerClickHandler>(Raycast()) == clickTarget)
                {
                    ((IPointerClickHandler)clickTarget).OnPointerClick(data);
                }
                dragging = false;
                dragTarget = clickTarget = null;
            }
        }

        private static GameObject Raycast()
        {
            return DrawOrder().LastOrDefault(go => go.components.OfType<Graphic>().Any(g => g.IsLive && g.raycastTarget)
                && go.transform is RectTransform rect && rect.Contains(pointer));
        }

        private static Component Handler<T>(GameObject hit)
        {
            for (Transform t = hit?.transform; t != null; t = t.parent)
            {
                Component handler = t.gameObject.components.FirstOrDefault(c => c is T && c is Behaviour b && b.IsLive);
                if (handler != null)
                {
                    return handler;
                }
            }
            return null;
        }

        /// <summary>
        /// Each active object, indented under its parent, with its position and what it shows; then
        /// the IMGUI controls of the last frame.
        /// </summary>
        public static string Dump()
        {
            var text = new StringBuilder();
            foreach (GameObject go in DrawOrder().Where(go => go.activeInHierarchy))
            {
                int depth = 0;
                for (Transform t = go.transform.parent; t != null; t = t.parent)
                {
                    depth++;
                }
                text.Append(new string(' ', depth * 2)).Append(go.name).Append(" at ").Append(go.transform.position);
                Quaternion r = go.transform.rotation;
                if (r.w < 0.99999f && r.w > -0.99999f)
                {
                    text.Append(" turned ").Append(r.eulerAngles);
                }
                foreach (Component c in go.components)
                {
                    string shows = c.Describe();
                    if (shows != null)
                    {
                        text.Append(" | ").Append(shows).Append(c is Behaviour b && !b.enabled ? " (off)" : "");
                    }
                }
                text.AppendLine();
            }
            if (AdinCube.Describe() != null)
            {
                text.AppendLine(AdinCube.Describe());
            }
            foreach (string control in GUI.drawn)
            {
                text.AppendLine(control);
            }
            return text.ToString();
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This is fixed at one sixtieth of a second, where Unity measures the real time since the
        /// last frame. Time is then frameCount times it, so frame 120 gives 2 seconds.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => frameCount * deltaTime;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static bool fullScreen { get; set; } = true;
    }

    /// <summary>
    /// Unity also has ReachableViaCarrierDataNetwork between these two, so
    /// ReachableViaLocalAreaNetwork is 1 here and 2 in Unity.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Setting it changes nothing here, while Unity uses it to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The host sets it.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>
    /// There are only two keys here, with values 0 and 1, where Unity numbers Escape 27 and S 115.
    /// </summary>
    public enum KeyCode
    {
        Escape,
        S
    }

    public static class Input
    {
        internal static bool mouseDown, mouseHeld;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is reported, and any other button gives false, where Unity also tracks the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    /// <summary>
    /// Kept in a file, one key=value a line, so that the values survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string FilePath { get; set; } = "PlayerPrefs.txt";

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Load().TryGetValue(key, out string value) && int.TryParse(value, out int i) ? i : defaultValue;
        }

        /// <summary>
        /// Each SetInt rewrites the whole file at once and each GetInt reads it again, while Unity
        /// keeps values in memory and writes them out on Save or on quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var values = Load();
            values[key] = value.ToString();
            File.WriteAllLines(FilePath, values.Select(p => $"{p.Key}={p.Value}"));
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// This only prints a line to the console, and nothing vibrates.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes a blank placeholder PNG of the screen's size.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, while Unity captures the screen after the frame has
            // rendered.
            int w = Screen.width, h = Screen.height;
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            using (var png = File.Create(filename))
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new byte[13];
                BigEndian(header, 0, w);
                BigEndian(header, 4, h);
                header[8] = 8;
                header[9] = 2;
                Chunk(png, "IHDR", header);
                Chunk(png, "IDAT", pixels.ToArray());
                Chunk(png, "IEND", new byte[0]);
            }
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
