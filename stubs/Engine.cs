// Stand-in for the Unity engine: the scene, its frame loop, input, camera, sprites, UI text and scene
// loading. A host program builds the scene, feeds the input and calls Engine.Frame; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> pending = new HashSet<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static double time;
        private static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public int frame;
            public bool endOfFrame;
        }

        /// <summary>Starts a fresh, empty scene.</summary>
        public static void NewScene()
        {
            objects.Clear();
            pending.Clear();
            routines.Clear();
            contacts.Clear();
            Input.Hold();
            Input.EndFrame();
            SceneManagement.SceneManager.loadedScene = null;
        }

        /// <summary>Plays one frame of the scene.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;

            // Objects made by a Start are started too, all before the first Update.
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
                foreach (var behaviour in fresh)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            foreach (var behaviour in Behaviours())
                Call(behaviour, "Update");
            foreach (var routine in routines.Where(r => !r.endOfFrame && r.frame < frame && time >= r.until).ToList())
                Resume(routine);

            // Bodies move here, after Update, by velocity alone. In Unity, physics steps run at a
            // fixed rate before Update and resolve collisions.
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            Contacts();

            foreach (var routine in routines.Where(r => r.endOfFrame).ToList())
                Resume(routine);
            foreach (var obj in pending)
                obj.destroyed = true;
            pending.Clear();
            objects.RemoveAll(g => g.gone);
            routines.RemoveAll(r => r.owner.gameObject.gone);
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Behaviours() =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        internal static object Call(MonoBehaviour behaviour, string method, params object[] args) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext())
                return;
            routine.frame = frame;
            routine.until = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            routine.endOfFrame = routine.body.Current is WaitForEndOfFrame;
            routines.Add(routine);
        }

        // Reports each overlap of two enabled boxes that began this frame, where at least one side has a body.
        private static void Contacts()
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();
            var at = boxes.Select(c => (Vector2)c.transform.position).ToArray();
            var moves = boxes.Select(c => HasBody(c.transform)).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (!(moves[i] || moves[j])
                        || System.Math.Abs(at[i].x - at[j].x) >= (a.size.x + b.size.x) / 2
                        || System.Math.Abs(at[i].y - at[j].y) >= (a.size.y + b.size.y) / 2)
                        continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            contacts = now;
        }

        private static bool HasBody(Transform t) =>
            t.GetComponent<Rigidbody2D>() != null || t.parent != null && HasBody(t.parent);

        private static void Send(Collider2D to, string method, object arg)
        {
            foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, method, arg);
        }
    }

    public enum KeyCode { A, D, Q, S, W, Mouse0 }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        /// <summary>Screen pixel of the mouse, set by the host.</summary>
        public static Vector3 mousePosition;

        /// <summary>Host side: the keys and mouse buttons (Mouse0 and on) held from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys) => held = new HashSet<KeyCode>(keys);
        internal static void EndFrame() => before = new HashSet<KeyCode>(held);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => !held.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800×600 here; Unity reads these from the current window.
        /// </summary>
        public const int width = 800, height = 600;
    }

    /// <summary>An orthographic camera of size 5: it sees 10 units of height on the screen.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// Always assumes an orthographic view 10 units high and ignores the camera's rotation;
        /// Unity uses the camera's own projection and size.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 10f / Screen.height;
            return new Vector3(transform.position.x + (position.x - Screen.width / 2) * unitsPerPixel,
                transform.position.y + (position.y - Screen.height / 2) * unitsPerPixel, transform.position.z + position.z);
        }
    }

    /// <summary>Art is not loaded: a sprite is only a name.</summary>
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Host side: the name of the scene last asked for; the scenes themselves are not here.</summary>
        public static string loadedScene;

        /// <summary>
        /// Only records the name while play goes on; Unity would replace the current scene. Program
        /// and the tests stop or check by reading loadedScene.
        /// </summary>
        public static void LoadScene(string sceneName) => loadedScene = sceneName;
    }
}
