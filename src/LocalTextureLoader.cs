/*
 * Queues texture loads by path and runs at most thirty at a time as coroutines on a singleton that
 * creates itself when needed. RequestTexture adds the caller to a request for the same path that
 * is already scheduled or running, so that path is not loaded twice. Each frame, Update moves one
 * scheduled request into the active set. A failed load goes back on the schedule until its retry
 * count passes the limit.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using DLC;

public class LocalTextureLoader: MonoBehaviour
{
	private static LocalTextureLoader _instance = null;
	private Dictionary<string, LocalTextureRequest> _scheduled = new Dictionary<string, LocalTextureRequest>();
	private Dictionary<string, LocalTextureRequest> _active = new Dictionary<string, LocalTextureRequest>();

	private static bool _isDestroyed = false;
	private const int MAX_ATTEMPS_TO_LOAD = 1000;

	public static LocalTextureLoader Instance
	{
		get
		{
			// Makes a new host object when there is none or the last one was destroyed, so static
			// calls made after a teardown get a fresh loader.
			if (_instance == null || _isDestroyed)
			{
				GameObject go = new GameObject("LocalTextureLoader");
				_instance = go.AddComponent<LocalTextureLoader>();
				_isDestroyed = false;
			}

			return _instance;
		}
	}

	private void OnDestroy()
	{
		_instance = null;
		_isDestroyed = true;
		StopAllCoroutines();
	}

	void Awake()
	{
	}

	public static bool isLoaded = false;
	private const int _POOL_SIZE = 30;

	// Update is called once per frame
	void Update()
	{
		// Only one request starts per frame, so 100 queued paths need at least 100 frames to leave
		// the schedule. isLoaded becomes true only when both dictionaries are empty.
		if ( _scheduled.Count > 0 && _active.Count < _POOL_SIZE )
		{
			StartTask( _scheduled.First().Value );
			isLoaded = false;
		}

		if ( _scheduled.Count == 0 && _active.Count == 0 && !isLoaded)
		{
			isLoaded = true;
		}

	}

	public static int ScheduledRequests
	{
		get
		{
			// Counts waiting requests only, not the ones already loading.
			return Instance._scheduled.Count;
		}
	}

	public static void RequestTexture(IHaveTexture author, string path, UITexture victim)
	{
		RequestTexture(author, path, victim, false, Color.white);
	}

	public static void RequestTexture(IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color)
	{
		if (Instance._scheduled.ContainsKey(path))
		{
			Instance._scheduled[path].Merge(author, victim, hidden);
		}
		else
		{
			if (Instance._active.ContainsKey(path))
				Instance._active[path].Merge(author, victim, hidden);
			else
				RequestTexture(new LocalTextureRequest(author, path, victim, hidden, color));
		}
	}

	private static void RequestTexture(LocalTextureRequest request)
	{
		Instance._scheduled.Add(request.Path, request);
	}

	public static void StartTask(LocalTextureRequest request)
	{
		// The path is removed from the schedule before it is added to the active set, so it is
		// never in both, and re-adding it after a failure does not hit an existing key.
		Instance._scheduled.Remove(request.Path);
		Instance.StartCoroutine(Instance.LoadTexture(request));
		Instance._active.Add(request.Path, request);
	}

	private IEnumerator LoadTexture(LocalTextureRequest request)
	{
		WWW www = new WWW(request.PrefixedPath);
		yield return www;

		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			// The slot is freed first, so a target or a save that throws leaves no path active.
			_active.Remove(request.Path);
			request.OnCompleted(www);
			request.saveImageToLocal(www.bytes);
			www.Dispose();
		}
		else
		{
			_active.Remove(request.Path);
			www.Dispose();
			// Retries starts at 0 and the limit is 1000, so a path is tried at most 1001 times
			// before the request is dropped without notice.
			request.Retries++;

			if (request.Retries <= MAX_ATTEMPS_TO_LOAD)
			{
				RequestTexture(request);
			}
		}
	}
}
