/*
 * Counts whole seconds of play as a static state machine. Init starts one coroutine and moves the
 * state from NOT_INITIALIZED to IDLE; after that, Start, Stop, Pause, Resume and the two resets
 * each act only from their expected state and are ignored otherwise. The coroutine adds one to
 * currentTime per second while the state is STARTED.
 */
using System.Collections;
using UnityEngine;

namespace PuzzleGame.Game.Timer
{
    public sealed class GameTimer : MonoBehaviour
    {
        public enum TIMER_STATE
        {
            NOT_INITIALIZED, IDLE, STARTED, STOPPED, PAUSED
        }

        public static TIMER_STATE timerState = TIMER_STATE.NOT_INITIALIZED;
        public static int currentTime = 0;

        private static GameTimer sharedInstance = null;

        void Awake()
        {
            sharedInstance = this;
        }

        /// <summary>
        /// Needs Awake to have run first; a second call is ignored until DestroyTimer resets the
        /// state.
        /// </summary>
        public static void Init()
        {
            if (timerState == TIMER_STATE.NOT_INITIALIZED)
            {
                sharedInstance.StartCoroutine(TimerCoroutine());
                timerState = TIMER_STATE.IDLE;
            }
        }

        public static void DestroyTimer()
        {
            // GameManager calls this from its OnDestroy, so the next Init starts a fresh
            // coroutine.
            timerState = TIMER_STATE.NOT_INITIALIZED;
        }

        public static void StartTimer()
        {
            if (timerState == TIMER_STATE.IDLE)
            {
                timerState = TIMER_STATE.STARTED;
            }
        }

        public static void StopTimer()
        {
            if (timerState == TIMER_STATE.STARTED)
            {
                timerState = TIMER_STATE.STOPPED;
            }
        }

        public static void PauseTimer()
        {
            if (timerState == TIMER_STATE.STARTED)
            {
                timerState = TIMER_STATE.PAUSED;
            }
        }

        public static void ResumeTimer()
        {
            if (timerState == TIMER_STATE.PAUSED)
            {
                timerState = TIMER_STATE.STARTED;
            }
        }

        public static void ResetTimer()
        {
            if (timerState == TIMER_STATE.STARTED)
            {
                currentTime = 0;
                timerState = TIMER_STATE.IDLE;
            }
        }

        /// <summary>
        /// Resets only from STOPPED; the argument's value is not read and only selects this
        /// overload.
        /// </summary>
        public static void ResetTimer(bool flag)
        {
            if (timerState == TIMER_STATE.STOPPED)
            {
                currentTime = 0;
                timerState = TIMER_STATE.IDLE;
            }
        }

        private static IEnumerator TimerCoroutine()
        {
        	while (true)
        	{
        	    if	(timerState == TIMER_STATE.STARTED)
                {
                    // The state is checked before the wait, so a second that is already underway
                    // still counts unless a reset came meanwhile. Example: pausing at 0.5 s still
                    // raises currentTime to 1 at 1.0 s.
                    yield return new UnityEngine.WaitForSeconds(1.0f);
                    if (timerState != TIMER_STATE.IDLE)
                        currentTime++;
                }
                else
                {
                    // When not running, the state is checked again every frame.
                    yield return null;
                }
            }
        }
    }
}
