/*
 * Runs queued downloads a few at a time as a singleton component, with tasks keyed by source URL.
 * A task moves from _scheduled into _active when Update finds a free slot, and it is polled there
 * every frame. When it finishes, Complete routes it into _completed or _failed, and Update then
 * drops it from _active. A coroutine started in Start moves every failed task back into _scheduled
 * once a minute, so it is retried until it has run more than MAX_ATTEMPTS_TO_LOAD times. The
 * caller's callback fires through the task's taskFinishedSucsess event, after the file has been
 * saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DLC.Downloader
{
	public class MonoDownloader : MonoSingleton <MonoDownloader>
	{
        /// <summary>
        /// Complete treats a task as completed once CurrentAttempt exceeds this. With 5, the sixth
        /// failed attempt is the last one, and it is passed on as completed.
        /// </summary>
        public const int MAX_ATTEMPTS_TO_LOAD = 5;
        private bool needWorkCorutine;

		/// <summary>
		/// Editable in the Inspector; caps how many tasks Update keeps in _active at once.
		/// </summary>
		[SerializeField]
		/// <summary>
		///     Слоты для загрузки.
		/// </summary>
		private int _maxActiveSlots = 3;


		/// <summary>
		///     Запланировано для загрузки
		/// </summary>
		private Dictionary<string, DownloaderTask> _scheduled = new Dictionary<string, DownloaderTask>();

		/// <summary>
		///     Активные таски
		/// </summary>
		private Dictionary<string, DownloaderTask> _active = new Dictionary<string, DownloaderTask>();

		/// <summary>
		///     Завершеные для удаления
		/// </summary>
		private List<string> _completed = new List<string>();

		/// <summary>
		///     Пападали в ошибку
		/// </summary>
		private Dictionary<string, DownloaderTask> _failed = new Dictionary<string, DownloaderTask>();

		void Start()
		{
		    needWorkCorutine = true;
            // The first pass runs at once, and the coroutine then repeats every 60 seconds.
            StartCoroutine(AddFailedToShedule());
		}
	    

		/// <summary>
		///     Количество активных слотов
		/// </summary>
		public int ActiveSlots
		{
			get
			{
				return _active.Count;
			}
		}

		private bool HasScheduledTasks
		{
			get
			{
				return _scheduled.Count > 0;
			}
		}

		/// <summary>
		///     Общее количество заданий, активных и запланирован
		/// </summary>
		public int TotalTasks
		{
			get
			{
				// Failed tasks that are waiting for a retry count as outstanding work.
				return ActiveSlots + _scheduled.Count+_failed.Count;
			}
		}

		/// <summary>
		/// Текущий прогресс
		/// </summary>
		public float Progress
		{
			get
			{
				float progress = 0;

				// Finished tasks leave both the sum and the count, so the value covers only the
				// work still outstanding. Example: two active tasks at 0.5 and 1.0 plus one
				// scheduled task give 1.5 / 3 = 0.5.
				foreach (DownloaderTask task in _active.Values)
				{
				    if (!task.Stopped)
				    {
                        progress += task.Request.progress;
				    }
				}

				if (TotalTasks > 0)
				{
					progress /= TotalTasks;
				}
				
				return progress;
			}
		}


		/// <summary>
		/// Начинает или возвращает существующее задание. 
		/// </summary>
		/// <returns>The download.</returns>
		public DownloaderTask StartDownload(string from, string to , Action <DownloaderTask> callback)
        {
            // For a URL that is already known, the existing task is returned and the new callback
            // is not attached to it. getTask returns null when the URL is found only in
            // _completed.
            if (!HasTask(from))
            {
                // Creates the target folder up front, so the task's SaveTask can write the file
                // later.
                Directory.CreateDirectory(Path.GetDirectoryName(to));

                DownloaderTask task = new DownloaderTask(from, to);
                _scheduled.Add(from, task);

                // Complete decides whether the task is finished for good or goes to _failed for a
                // retry.
                task.taskFinished += Complete;
				task.taskFinishedSucsess += callback;

                return task;
			}
            else
            {
                return getTask(from);
            }
        }

	    public DownloaderTask StartDownload(DownloaderTask task, Action<DownloaderTask> callback)
	    {
	        if (!HasTask(task.From))
	        {
	            Directory.CreateDirectory(Path.GetDirectoryName(task.To));
	            _scheduled.Add(task.From, task);

	            task.taskFinished += Complete;
	            task.taskFinishedSucsess += callback;

	            return task;
	        }
	        else
	        {
	            return getTask(task.From);
	        }

	    }

		/// <summary>
		/// Without a callback, only the downloader's own Complete is subscribed, and the task is
		/// not returned.
		/// </summary>
		public void StartDownload(DownloaderTask task)
		{
			if(!HasTask(task.From))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(task.To));

				_scheduled.Add(task.From, task);

				task.taskFinished += Complete;
			}
		}


		public void StopDownload(DownloaderTask task)
		{
			if(HasTask(task.From))
			{
			    // StopTask clears the task's events first, so neither Complete nor the caller's
			    // callback runs for this task afterwards.
			    task.StopTask();
				_active.Remove(task.From);
				_scheduled.Remove(task.From);
				_completed.Remove(task.From);
				_failed.Remove(task.From);
			}
		}

		private DownloaderTask getTask(string key)
		{
			// Looks in _scheduled, _active and _failed.
			return _scheduled.ContainsKey(key) ? _scheduled[key] : (_active.ContainsKey(key) ? _active[key] : (_failed.ContainsKey(key) ? _failed[key] : null));
		}

		private void Update()
		{
			if(ActiveSlots > 0)
			{
				// en: Обновляется только если есть активные задания
				foreach(DownloaderTask task in _active.Values)
				{
					// task.Update may call Complete, which only adds to _completed or _failed.
					// Removal from _active waits until after this loop, because changing _active
					// while it is being enumerated would throw.
					task.Update();
				}
			}

			// StartTask removes the task from _scheduled, so the loop ends when the slots are full
			// or the queue is empty. First picks whichever entry the dictionary enumerates first,
			// which is not a guaranteed order.
			while(HasScheduledTasks && ActiveSlots < _maxActiveSlots)
			{
				StartTask(_scheduled.First().Value);
			}

			// Failed tasks stay in _failed for the retry coroutine and are only taken out of
			// _active here.
			foreach(DownloaderTask task in _failed.Values)
			{			
				_active.Remove(task.From);
			}

			foreach(string key in _completed)
			{
				_active.Remove(key);
			}

			// Cleared every frame, so HasTask sees a finished URL only until the end of the frame
			// in which it finished.
			_completed.Clear();
		}

		private void Complete(DownloaderTask task)
		{
			// Called once per finish, from the task's Update during the polling loop.
			if(task.IsSuccesfull || task.CurrentAttempt > MAX_ATTEMPTS_TO_LOAD)
			{
				_completed.Add(task.From);
			}
			else
			{
				_failed.Add(task.From, task);
			}
		}

        private IEnumerator AddFailedToShedule()
        {
            while (needWorkCorutine)
            {
                foreach (DownloaderTask task in _failed.Values)
                {
                    _scheduled.Add(task.From, task);
                }

                // Cleared after the loop, because the collection cannot change while it is being
                // enumerated.
                _failed.Clear();

                yield return new WaitForSeconds(60);
            }
        }

		private void StartTask(DownloaderTask task)
		{
			// Guards direct calls; the loop in Update already checks for a free slot.
			if(ActiveSlots < _maxActiveSlots)
			{
				_scheduled.Remove(task.From);
				_active.Add(task.From, task);

				task.Start();
			}
		}

		public bool HasTask(string key)
		{
			// Includes _completed, so a URL that finished in this frame is not queued again in the
			// same frame, and _failed, so a task waiting for its retry is neither queued twice nor
			// missed by StopDownload.
			return _active.ContainsKey(key) || _scheduled.ContainsKey(key) || _completed.Contains(key) || _failed.ContainsKey(key);
		}
	}
}
