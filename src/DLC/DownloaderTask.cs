/*
 * Wraps one download. Start opens a WWW request from the source URL and counts the attempt, and
 * the owner must then call Update once per frame to poll it. When the request is done or has an
 * error, Update raises taskFinished, which first writes the bytes to the target path on success.
 * It then raises taskFinishedSucsess, but only on success or once more than five attempts have
 * been made; until then Update reports progress each frame. StopTask disposes the request and
 * drops every subscriber, so a stopped task raises nothing further.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DLC
{
    public class DownloaderTask
    {
        // en: Количество попыток загрузки
        private int _currentAttempt = 0;

        private string _from;

        // en: Файл, который заменяется
        private string _to;

        /// <summary>
        /// Free-form data the caller attaches to the task; nothing in this class reads it.
        /// </summary>
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();

        private WWW _www;

        /// <summary>
        /// Set by StopTask; it makes Failed true, and MonoDownloader.Progress skips tasks with it
        /// set.
        /// </summary>
        public bool Stopped;

        public DownloaderTask(string from, string to)
        {
            _from = from;
            _to = to;
        }

        public int CurrentAttempt { get { return _currentAttempt; } }

        public string From { get { return _from; } }

        public string To { get { return _to; } }

        public Dictionary<string, object> Parameters { get { return _parameters; } }

        /// <summary>
        /// Null until the first Start; each Start disposes it and replaces it with a new request.
        /// </summary>
        public WWW Request { get { return _www; } }

        /// <summary>
        ///     Был ли запущен таск
        /// </summary>
        public bool Started
        {
            get { return _www != null; }
        }

        /// <summary>
        ///     Загрузка таска окончена
        /// </summary>
        public bool Completed
        {
            // Needs progress to reach exactly 1 as well as isDone, so a request that ends with an
            // error before finishing is picked up by Failed instead.
            get { return Started && _www.isDone && _www.progress == 1; }
        }

        public bool Failed
        {
            // Reads _www without a null check, so it is only valid after Start; Update checks
            // Started before reading it.
            get { return !string.IsNullOrEmpty(_www.error) || Stopped; }
        }

        /// <summary>
        ///     Окончен и без ошибки
        /// </summary>
        public bool IsSuccesfull
        {
            // Both tests are needed because a request can be done and still carry an error
            // message.
            get { return Completed && string.IsNullOrEmpty(_www.error); }
        }

        public event Action<DownloaderTask> taskFinishedSucsess;

        public event Action<DownloaderTask> taskFinished;

        public event Action<float> OnTaskProgressChanged;

        private void OnTaskFinished()
        {
            // Saving happens inside this guard, so the file is written only when taskFinished has
            // a subscriber; every MonoDownloader.StartDownload overload subscribes Complete. The
            // file is on disk before any handler runs.
            if (taskFinished != null)
            {
                if (IsSuccesfull)
                    SaveTask();

                taskFinished(this);
            }
        }

        /// <summary>
        /// Вызывается, когда таск завершается.
        /// </summary>
        private void OnTaskFinishedSucsess()
        {
            if (taskFinishedSucsess != null)
            {
                // Example: a sixth failed Start leaves _currentAttempt at 6, which passes the > 5
                // test, so the callback fires with IsSuccesfull false and the caller has to check
                // it.
                if (IsSuccesfull || _currentAttempt > Downloader.MonoDownloader.MAX_ATTEMPTS_TO_LOAD)
                {
                    taskFinishedSucsess(this);
                }
            }
        }

        private void OnProgressChanged(float value)
        {
            if (OnTaskProgressChanged != null)
            {
                OnTaskProgressChanged(value);
            }
        }

        /// <summary>
        ///     Устанавливает параметр
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public DownloaderTask SetParameter(string key, object value)
        {
            // An existing key is overwritten rather than rejected.
            if (!_parameters.ContainsKey(key))
            {
                _parameters.Add(key, value);
            }
            else
            {
                _parameters[key] = value;
            }

            // Returns the task so several calls can be chained.
            return this;
        }

        public void SetParameters(Dictionary<string, object> parameters)
        {
            foreach (var key in parameters.Keys)
            {
                SetParameter(key, parameters[key]);
            }
        }

        /// <summary>
        ///     Стартует поток
        /// </summary>
        public void Start()
        {
            // Counted before the request exists, so a task that fails on its first try reports 1.
            _currentAttempt++;

            // The previous attempt's request is released before it is replaced.
            if (Started)
            {
                _www.Dispose();
            }

            _www = new WWW(_from);
        }

        public void Update()
        {
            if (Started)
            {
                // Fires again on every call while the task stays polled, so the owner must stop
                // polling it after the first finish; MonoDownloader drops it from _active in the
                // same frame.
                if (Completed || Failed)
                {
                    OnTaskFinished();
                    OnTaskFinishedSucsess();
                }
                else
                {
                    OnProgressChanged(_www.progress);
                }
            }
        }

        public void StopTask()
        {
            Stopped = true;

            if (Started)
            {
                // Only disposed when started, because _www is null before the first Start.
                _www.Dispose();
            }

            // Clearing the events means Update can no longer notify MonoDownloader.Complete or the
            // caller's callback.
            taskFinished = null;
            taskFinishedSucsess = null;
            OnTaskProgressChanged = null;
        }

        private void SaveTask()
        {
            // An empty response is not written, so a zero-byte download leaves any file already at
            // the target path as it was.
            if (Completed && _www.bytesDownloaded > 0 && string.IsNullOrEmpty(_www.error))
            {
                File.WriteAllBytes(_to, _www.bytes);
                FileUtils.SetNoBackupFlag(_to);
            }
        }
    }
}
