// Stand-in for the Unity engine's object model (UnityEngine), not the engine itself: objects, game
// objects, components, transforms and the built-in components the scripts touch, holding the
// values the scripts set. There is no physics, rendering or sound; Host.cs runs the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                Host.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable, which this stub
        /// never calls.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        /// <summary>Calls the method on each enabled behaviour of this object; the host delivers
        /// physics contacts this way.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Delivers the message even on an inactive object and stays silent when no behaviour
            // has the method. Unity sends nothing to inactive objects and by default logs an error
            // when there is no receiver.
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                Host.Call(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Includes components on inactive children; Unity's form without arguments skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndChildren().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.scaledTime + time));
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.owner == this && i.method == methodName);
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the world pose.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r, s) = (position, rotation, lossyScale);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                (position, rotation) = (p, r);
                localScale = value ? Divide(s, value.lossyScale) : s;
            }
        }

        public Vector3 position
        {
            get => parent ? parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition) : localPosition;
            set => localPosition = parent ? Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value.normalized : value.normalized;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public Transform GetChild(int index) => children[index];

        internal IEnumerable<Transform> SelfAndChildren() => children.SelectMany(c => c.SelfAndChildren()).Prepend(this);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
        public Collision(GameObject other) => gameObject = other;
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    /// <summary>Plain values: nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public float drag;
        public float mass = 1;
        public RigidbodyInterpolation interpolation;
        public bool isKinematic;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var value) ? value : default;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity's turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    /// <summary>Opens and quits nothing: it says what it would do.</summary>
    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
        public static void Quit() => Console.WriteLine("Application.Quit");
    }

    public class Animation : Behaviour
    {
        string playing;
        public void Play(string animation) => playing = animation;
        /// <summary>
        /// The last name played counts as playing forever here; Unity's IsPlaying turns false when
        /// a clip that does not loop finishes.
        /// </summary>
        public bool IsPlaying(string animation) => playing == animation;
    }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class YieldInstruction
    {
        internal Func<bool> keepWaiting;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount;
    }
}
