/*
 * The first instance registers static handlers for unhandled AppDomain exceptions and Unity log
 * messages; later instances destroy their game object. Exception-type entries are queued as a
 * message and a stack trace in two parallel queues. A coroutine running every half second drains
 * them in pairs to AdSDK.SendCrash. Both queues are guarded by one lock on messageQueue, so each
 * message stays matched with its stack trace.
 */
using System.Security;
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CrashReporter : MonoBehaviour {
    private static CrashReporter instance;

    private void Awake() {
        if (instance == null) {
            AwakeOnce();
            instance = this;

            StartCoroutine(Executer());
            DontDestroyOnLoad(this);
        } else if (instance != this) {
            Destroy(gameObject);
        }
    }

    private void AwakeOnce() {
        RegisterExceptionHandlers();
    }

    private static void RegisterExceptionHandlers() {
        AppDomain.CurrentDomain.UnhandledException += HandleException;
        Application.logMessageReceived             += HandleLog;
    }

    private static void HandleException(object sender, UnhandledExceptionEventArgs eArgs) {
        var e = (Exception)eArgs.ExceptionObject;
        // Exceptions whose base is DirectoryNotFoundException go only to Debug.Log, which logs at
        // Log type, so HandleLog does not queue them.
        if (e.GetBaseException() is DirectoryNotFoundException) {
            Debug.Log(e.Message.ToString() + "\n" + e.StackTrace.ToString());
        } else {
            HandleLog(e.Message.ToString(), e.StackTrace.ToString(), LogType.Exception);
        }
    }

    private static void HandleLog(string message, string stackTraceString, LogType type) {
        if (type == LogType.Exception) {
            lock (messageQueue) {
                // The message is prefixed with the log type, e.g. "Exception:" plus the text.
                messageQueue.Enqueue(type.ToString() + ":" + message);
                stackTraceQueue.Enqueue(stackTraceString);
            }
        }
    }

    private IEnumerator Executer() {
        while (true) {
            yield return new WaitForSeconds(0.5f);
            lock (messageQueue) {
                // Sends happen while the lock is held, so handlers on other threads wait until the
                // drain finishes.
                while (messageQueue.Count > 0 && stackTraceQueue.Count > 0) {
                    AdSDK.SendCrash(messageQueue.Dequeue(), stackTraceQueue.Dequeue());
                }
            }
        }
    }

    /// <summary>
    /// Static initializers create the queues before any handler can run.
    /// </summary>
    private static Queue<string> messageQueue = new Queue<string>();
    private static Queue<string> stackTraceQueue = new Queue<string>();
}
