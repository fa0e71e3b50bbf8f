/*
 * Stand-in for UnityThreading's UnityThreadHelper: on first use it makes a GameObject, kept across
 * scene loads, whose Update runs the main thread's Dispatcher queue each frame, and a
 * TaskDistributor for work in the background. First use must be on the main thread.
 * It lives in the game's assembly, beside ActionThread, which CreateThread makes; the rest of the
 * core is in stubs/UnityThreading.
 */
using System;
using UnityEngine;

namespace UnityThreading
{
    public class UnityThreadHelper : MonoBehaviour
    {
        #region Fields

        private static readonly object syncRoot = new object();
        private static UnityThreadHelper instance;

        private Dispatcher dispatcher;
        private TaskDistributor taskDistributor;

        #endregion

        private static UnityThreadHelper Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        GameObject go = new GameObject("[UnityThreadHelper]");
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<UnityThreadHelper>();
                        instance.dispatcher = new Dispatcher();
                        instance.taskDistributor = new TaskDistributor();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// The main thread's dispatcher; any thread may dispatch to it.
        /// </summary>
        public static Dispatcher Dispatcher
        {
            get { return Instance.dispatcher; }
        }

        public static TaskDistributor TaskDistributor
        {
            get { return Instance.taskDistributor; }
        }

        public static ActionThread CreateThread(Action<ActionThread> action)
        {
            // Made first, so that the thread's target is the main thread's dispatcher.
            UnityThreadHelper helper = Instance;
            return new ActionThread(action);
        }

        void Update()
        {
            this.dispatcher.ProcessTasks();
        }
    }
}
