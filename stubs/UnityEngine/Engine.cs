// Stand-in for Unity (UnityEngine): the engine's frame loop, 2D trigger physics, scene loading and the UI and
// social types the game uses. The host registers a builder for each scene and calls Frame(); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string Scene { get; private set; }
        internal static string sceneToLoad;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(float time, Action action)> later = new List<(float, Action)>();
        private static readonly List<(GameObject obj, float time)> doomed = new List<(GameObject, float)>();
        private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // The active objects of the scene, in the order they were made.
        public static List<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        // Runs an action after so many seconds of game time, at the end of a frame.
        public static void Later(float seconds, Action action) => later.Add((Time.time + seconds, action));

        // Takes a template out of the scene: it gets no messages and is not found; its clones are live.
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            prefab.transform.children.ForEach(child => MakePrefab(child.gameObject));
        }

        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Behaviours().Where(b => !b.awoken).ToList().ForEach(b => { b.awoken = true; Send(b, "Awake"); });
            Behaviours().Where(b => !b.started).ToList().ForEach(b => { b.started = true; Send(b, "Start"); });
            List<MonoBehaviour> behaviours = Behaviours().Where(b => b.started).ToList();
            // FixedUpdate and the physics step run exactly once per frame here, and not at all
            // while timeScale is 0; Unity runs them on a fixed timestep, zero or more times a
            // frame.
            if (Time.timeScale > 0)
            {
                behaviours.ForEach(b => Send(b, "FixedUpdate"));
                Physics();
            }
            behaviours.ForEach(b => Send(b, "Update"));
            foreach (var due in later.Where(l => l.time <= Time.time).ToList())
            {
                later.Remove(due);
                due.action();
            }
            foreach (var due in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(due);
                due.obj.destroyed = true;
                due.obj.transform.parent?.children.Remove(due.obj.transform);
                Subtree(due.obj).ForEach(g => objects.Remove(g));
            }
            if (sceneToLoad != null)
            {
                objects.ForEach(g => g.destroyed = true);
                objects.Clear();
                later.Clear();
                doomed.Clear();
                touching.Clear();
                Scene = sceneToLoad;
                sceneToLoad = null;
                Scenes[Scene]();
            }
        }

        // Calls a message or a method on a script; what it throws is logged and the frame goes on, as in Unity.
        public static void Call(MonoBehaviour behaviour, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception e)
            {
                Exception error = e.InnerException ?? e;
                Debug.LogError(error.GetType().Name + ": " + error.Message);
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, method, args);
            }
        }

        internal static void Repeat(MonoBehaviour behaviour, string method, float rate)
        {
            if (!behaviour.gameObject.destroyed)
            {
                Send(behaviour, method);
                Later(rate, () => Repeat(behaviour, method, rate));
            }
        }

        internal static void Destroy(GameObject obj, float t)
        {
            // With no delay the object leaves Live at once, so later lookups and messages in the
            // same frame skip it; Unity defers the destruction to the end of the frame.
            obj.destroyed |= t <= 0;
            doomed.Add((obj, Time.time + t));
        }

        private static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static List<GameObject> Subtree(GameObject obj) => obj.transform.children.SelectMany(c => Subtree(c.gameObject)).Append(obj).ToList();

        // Bodies move by their velocity; triggers fire when two circles, one at least with a body, start or stop overlapping.
        private static void Physics()
        {
            List<GameObject> live = Live();
            foreach (Rigidbody2D body in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            List<CircleCollider2D> colliders = live.Select(g => g.GetComponent<CircleCollider2D>()).Where(c => c != null).ToList();
            HashSet<(CircleCollider2D, CircleCollider2D)> now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    bool moving = a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null;
                    // No isTrigger flag is checked and no contact is resolved, so every
                    // overlapping pair with a body gets trigger messages; Unity sends
                    // OnTriggerEnter2D only when a collider is a trigger and otherwise treats the
                    // contact as a collision.
                    if (moving && Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now.Except(touching).ToList())
            {
                Touch(pair.Item1, pair.Item2, "OnTriggerEnter2D");
            }
            foreach (var pair in touching.Except(now).ToList())
            {
                Touch(pair.Item1, pair.Item2, "OnTriggerExit2D");
            }
            touching = now;
        }

        private static void Touch(Collider2D a, Collider2D b, string message)
        {
            a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, b));
            b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, a));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play does nothing in this stub, unlike Unity, where it starts the effect.
        /// </summary>
        public void Play(bool withChildren)
        {
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        /// <summary>
        /// Active stays null until the host sets it, so localUser then throws here; Unity supplies
        /// a default platform.
        /// </summary>
        public static ILocalUser localUser => Active.localUser;
    }

    namespace SocialPlatforms
    {
        public interface ILocalUser
        {
            void Authenticate(Action<bool> callback);
        }

        public interface ISocialPlatform
        {
            ILocalUser localUser { get; }
        }
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            // The scene loads at the end of the frame, from the builder the host registered under its name.
            public static void LoadScene(string sceneName)
            {
                Engine.sceneToLoad = sceneName;
            }
        }
    }

    namespace UI
    {
        public class Text : Component
        {
            public string text = "";
        }

        // Shows its text in its textComponent, as Unity's does.
        public class InputField : Component
        {
            private string value = "";
            public Text textComponent;

            public string text
            {
                get { return value; }
                set
                {
                    this.value = value;
                    if (textComponent != null)
                    {
                        textComponent.text = value;
                    }
                }
            }
        }

        public class Slider : Component
        {
            public float value;
        }

        public class Button : Component
        {
            public bool interactable = true;
        }

        public class Image : Component
        {
            public RectTransform rectTransform { get; } = new RectTransform();
        }
    }
}
