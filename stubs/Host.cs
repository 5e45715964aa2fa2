// Stand-in for Unity's player loop and scene loading, the host's part of the engine, not the engine
// itself. Host.Run plays frames of 0.02 s; each frame: Start once for behaviours newly active and
// enabled, FixedUpdate once per 0.02 s of scaled time, Update, then the Invokes, coroutines and
// tweens that are due, then the Destroys of the frame. Scenes are not written: BuildScene is the
// host's own code that builds the objects of a scene index when SceneManager.LoadScene asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        public static Action<int> BuildScene;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double scaledTime;
        static long fixedSteps;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public Func<bool> wait;
        }

        /// <summary>Plays frames for the given real time.</summary>
        public static void Run(float seconds)
        {
            for (var frames = Math.Round(seconds / FrameTime); frames > 0; frames--)
                Frame();
        }

        /// <summary>Empties the scene and the clock, and lets go of the touch controls' axes.</summary>
        public static void Reset()
        {
            Clear();
            invokes.Clear();
            routines.Clear();
            DG.Tweening.Tween.all.Clear();
            scaledTime = fixedSteps = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
            ControlFreak2.CF2Input.axes.Clear();
            BuildScene = null;
        }

        static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            scaledTime += Time.deltaTime;
            Time.time = (float)scaledTime;
            var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            for (; fixedSteps < Math.Floor(scaledTime / Time.fixedDeltaTime + 1e-6); fixedSteps++)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Send(behaviours, "FixedUpdate");
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            Send(behaviours, "Update");

            foreach (var due in invokes.Where(i => i.due <= scaledTime + 1e-6).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(due);
                if (due.owner)
                    Call(due.owner, due.method);
            }
            invokes.RemoveAll(i => !i.owner);
            foreach (var routine in routines.ToList())
                if (routine.owner)
                    Step(routine);
            routines.RemoveAll(r => !r.owner);
            DG.Tweening.Tween.Tick(Time.deltaTime);

            foreach (var obj in destroyQueue.ToList())
                Remove(obj);
            destroyQueue.Clear();
        }

        static void Send(List<MonoBehaviour> behaviours, string method)
        {
            foreach (var b in behaviours)
                if (b.started && Live(b))
                    Call(b, method);
        }

        /// <summary>A behaviour gets its messages while it is enabled on an object active in the
        /// hierarchy, and not destroyed.</summary>
        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Call(MonoBehaviour behaviour, string method, object argument = null)
        {
            var key = (behaviour.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null,
                info.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (routine.wait != null && routine.wait())
                return;
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            if (routine.steps.Current is WaitForSeconds wait)
            {
                var until = scaledTime + wait.seconds;
                routine.wait = () => scaledTime < until - 1e-6;
            }
            else
                routine.wait = (routine.steps.Current as YieldInstruction)?.keepWaiting;
        }

        static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                foreach (var t in gameObject.transform.SelfAndChildren().ToList())
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                    objects.Remove(t.gameObject);
                }
            }
        }

        /// <summary>Destroys every object of the scene at once, as a scene load does.</summary>
        internal static void Clear()
        {
            foreach (var gameObject in objects.ToList())
                Remove(gameObject);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.Clear();
            Host.BuildScene?.Invoke(sceneBuildIndex);
        }
    }
}
