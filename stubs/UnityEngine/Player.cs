// Stand-in for the Unity player's main loop, which is not a Unity API: it loads a scene and runs
// frames of simulated time, each running pending Starts, awaited continuations, coroutines and
// Invoke calls, and it tells the scripts when the window gains or loses focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        private const double FRAME_SECONDS = 0.02;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator body, double resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static bool loading;

        private static readonly FrameContext context = new FrameContext();

        internal static double time { get; private set; }

        /// <summary>
        /// Destroys the objects of the scene loaded before, lets build create the new ones and fill
        /// their fields, then sends Awake and OnEnable to every active script.
        /// </summary>
        public static void LoadScene(Action build)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null).ToList())
            {
                gameObject.DestroyObject();
            }
            context.queue.Clear();
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
            {
                gameObject.Wake();
            }
        }

        public static void RunFor(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FRAME_SECONDS); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            time += FRAME_SECONDS;
            pendingStarts.RemoveAll(behaviour => behaviour.destroyed);
            foreach (MonoBehaviour behaviour in pendingStarts.ToList())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    pendingStarts.Remove(behaviour);
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            for (int count = context.queue.Count; count > 0; count--)
            {
                (SendOrPostCallback callback, object state) = context.queue.Dequeue();
                Run(() => callback(state));
            }
            foreach (var routine in routines.Where(r => r.resumeAt <= time + 1e-6).ToList())
            {
                if (routines.Remove(routine))
                {
                    Resume(routine.owner, routine.body);
                }
            }
            foreach (var call in invokes.Where(c => c.due <= time + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed)
                {
                    call.owner.Send(call.method);
                }
            }
        }

        public static void Focus(bool focus)
        {
            foreach (GameObject gameObject in objects.Where(o => o.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    behaviour.Send("OnApplicationFocus", focus);
                }
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; WaitForSeconds resumes it after that time, anything
        /// else on the next frame.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            bool more = false;
            Run(() => more = body.MoveNext());
            if (more)
            {
                double wait = body.Current is WaitForSeconds delay ? delay.seconds : 0;
                routines.Add((owner, body, time + wait));
            }
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine((exception as TargetInvocationException)?.InnerException ?? exception);
            }
        }

        /// <summary>
        /// Code after an await resumes on the main loop in a later frame, as in the engine.
        /// </summary>
        private class FrameContext : SynchronizationContext
        {
            internal readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                queue.Enqueue((callback, state));
            }
        }
    }
}
