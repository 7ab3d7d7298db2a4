// A plain stand-in for the Unity engine, not the engine itself: its objects, components and
// behaviours, with only the members that the game and its example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's objects, components and player loop, with parenting, activation and
    /// destruction much simpler than in the engine.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        // Copies the prefab's components into a new live object; each copy gets fresh private
        // fields and its own copy of the public ones, lists included.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // The copy keeps the prefab's name, where Unity adds "(Clone)", and child objects are
            // not copied, while Unity clones them too.
            var copy = new GameObject(original.name);
            copy.transform.position = position;
            copy.transform.parent = parent;
            foreach (var component in original.components)
            {
                var added = copy.Add((Component)Activator.CreateInstance(component.GetType()));
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(component);
                    field.SetValue(added, value != null && field.FieldType.IsGenericType ? Activator.CreateInstance(field.FieldType, value) : value);
                }
            }
            Player.Add(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Destruction takes effect at once, while Unity delays it until after the current
            // Update loop.
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                Player.objects.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
                Player.objects.Where(o => o.transform.parent == gameObject.transform).ToList().ForEach(Destroy);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only sets the flag: Unity also sends OnEnable or OnDisable and deactivates the object's
        /// children, which here keep running.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A world position that does not follow the parent, unlike Unity's, where moving a parent
        /// moves its children.
        /// </summary>
        public Vector3 position;
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.invokes.Add((this, methodName, Time.time + time, repeatRate));
    }

    // The player loop: loads a scene, runs its frames and draws the screen as text.
    public static class Player
    {
        public static bool quit;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, float time, float repeatRate)> invokes = new();

        // Ends the scene before and makes these objects live, running their Awake.
        public static void Load(params GameObject[] scene)
        {
            objects.ToList().ForEach(Object.Destroy);
            invokes.Clear();
            Input.axes.Clear();
            Time.time = 0;
            quit = false;
            foreach (var gameObject in scene) Add(gameObject);
        }

        internal static void Add(GameObject gameObject)
        {
            objects.Add(gameObject);
            // Sent even to behaviours on inactive objects, while Unity waits until the object
            // becomes active.
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>()) Send(behaviour, "Awake");
        }

        static IEnumerable<MonoBehaviour> Behaviours() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

        // Start before a behaviour's first Update, then every Update, then the invokes come due.
        public static void Frame()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
                foreach (var behaviour in fresh)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            foreach (var behaviour in Behaviours())
                if (behaviour != null) Send(behaviour, "Update");
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.repeatRate > 0) invokes.Add(invoke with { time = invoke.time + invoke.repeatRate });
                if (invoke.target != null) Send(invoke.target, invoke.method);
            }
            Time.time += Time.deltaTime;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !quit; i--) Frame();
        }

        // One character a world unit over the camera's view, each active sprite as the first
        // character of its name, later objects over earlier ones; under it each Text.
        public static string Screen()
        {
            var camera = Camera.main;
            var centre = camera.transform.position;
            float height = camera.orthographicSize, width = height * camera.pixelWidth / camera.pixelHeight;
            int left = (int)Math.Floor(centre.x - width), top = (int)Math.Ceiling(centre.y + height);
            var rows = Enumerable.Range(0, (int)(2 * height)).Select(_ => new string(' ', (int)Math.Ceiling(centre.x + width) - left).ToCharArray()).ToArray();
            foreach (var o in objects)
            {
                var sprite = o.activeSelf ? o.GetComponent<SpriteRenderer>()?.sprite : null;
                int row = (int)Math.Floor(top - o.transform.position.y), column = (int)Math.Floor(o.transform.position.x - left);
                if (sprite != null && row >= 0 && row < rows.Length && column >= 0 && column < rows[row].Length) rows[row][column] = sprite.name[0];
            }
            return string.Join("\n", rows.Select(r => new string(r)).Concat(objects.SelectMany(o => o.components.OfType<UI.Text>()).Select(t => t.text)));
        }
    }
}
