/*
 * Keeps one background music player alive across scenes. It plays a built-in track from streaming
 * assets plus the downloadable tracks listed in DLC.Content.Tracks, and plays one-shot sound
 * effects on a second AudioSource. Start scans the downloadable list, adds the tracks already on
 * disk and queues downloads for the rest, then plays the current song. Each finished download
 * joins the same list, which is kept sorted by id. Update sees when a non-looping track ends and
 * calls Next, which wraps around to the next fully stored track. Volume and mute settings go
 * through SettingsManager and are pushed to the static AudioSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DLC.Downloader;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	private enum PLAYER_DIRECTION
	{
		LEFT,
		RIGHT
	}

	public static int VolumeModsCount = 10;

	public string PathFolderMusic;
	public static MusicPlayer Instance;
	/// <summary>
	/// This is an index into _adultPlayer. Because it is static, it outlives any single player
	/// instance.
	/// </summary>
	public static int CurrentSong
	{
		get { return _currentAdultSong; }
		set{ _currentAdultSong = value; }
	}
	private static int _currentAdultSong;
	private int _countSong;
	public static AudioSource Source;
	private AudioSource SoundsSource;
	[HideInInspector]
	public bool NeedUpdateMusic;
	private bool isCalledNext;
	private bool pausedState;
	private bool needChangeSong;
	private bool initialize;
	/// <summary>
	/// The playlist is ordered by id, and each Filename appears in it at most once.
	/// </summary>
	private List<SoundTrackInfo> _adultPlayer;
	[SerializeField]
	private AudioClip[] puzzleCollision;
	[SerializeField]
	private AudioClip[] pieceMergeSounds;
	private AudioClip track;
	private PLAYER_DIRECTION direction;

	private const string defaultAdultSong = "3-compressed.mp3";

	public static float MusicVolume
	{
		// The first read stores a default of 0.8, so every later read finds the key.
		get
		{
			if (!SettingsManager.HasKey(SettingsManager.MusicVolume))
				SettingsManager.SetFloat(SettingsManager.MusicVolume, 0.8f);
			return SettingsManager.GetFloat(SettingsManager.MusicVolume);
		}
		set
		{
			SettingsManager.SetFloat(SettingsManager.MusicVolume, value);
			Source.volume = value;
		}
	}

	public static float SoundVolume
	{
		get
		{
			if (!SettingsManager.HasKey(SettingsManager.SoundVolume))
				SettingsManager.SetFloat(SettingsManager.SoundVolume, 0.8f);
			return SettingsManager.GetFloat(SettingsManager.SoundVolume);
		}
		set
		{
			SettingsManager.SetFloat(SettingsManager.SoundVolume, value);
			Instance.SoundsSource.volume = value;
		}
	}

	public static bool isMusicEnabled
	{
		get
		{
			// Unlike the volumes, a missing key returns true without being written.
			if (!SettingsManager.HasKey(SettingsManager.isMusicEnabled))
				return true;
			return SettingsManager.GetBoolean(SettingsManager.isMusicEnabled); 
		}

		set 
		{
			SettingsManager.SetBoolean(SettingsManager.isMusicEnabled, value);
			Source.mute = !value;
		}
	}

	public static bool isSoundEnabled
	{
		get
		{
			if (!SettingsManager.HasKey(SettingsManager.isSoundEnabled))
				return true;
			return SettingsManager.GetBoolean(SettingsManager.isSoundEnabled); 
		}

		set 
		{
			SettingsManager.SetBoolean(SettingsManager.isSoundEnabled, value);
			Instance.SoundsSource.mute = !value;
		}
	}
		

	void Awake ()
	{
		// Any later copy destroys itself at once, so only the first instance and its sources
		// remain.
		if (Instance != null && Instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		else
		{
			DontDestroyOnLoad(gameObject);

			Instance = this;

			if (Source == null)
			{
				InitialiZeSource();
			}
		}
	}

	/// <summary>
	/// LoadMusic has to fill the list with on-disk tracks before PlayDefaultMusic checks whether
	/// that list is empty.
	/// </summary>
	private void Start ()
	{
		direction = PLAYER_DIRECTION.RIGHT;
		_adultPlayer = new List<SoundTrackInfo>();
		NeedUpdateMusic = false;
		LoadMusic();
		PlayDefaultMusic();
	}

	public void PlaySound()
	{
		if (!AudioListener.pause)
		{
            // With int bounds, Random.Range excludes the upper bound, so the index always stays
            // inside the array.
            SoundsSource.PlayOneShot(puzzleCollision[(UnityEngine.Random.Range(0, puzzleCollision.Length))]);
		}
	}

	public static void PlayPiecePutToFieldSound()
	{
		if (isSoundEnabled)
			Instance.SoundsSource.PlayOneShot(Instance.pieceMergeSounds[(UnityEngine.Random.Range(0, Instance.pieceMergeSounds.Length))]);
	}

	private void PlayDefaultMusic()
	{
		//не надо ничего постояно загружать. 
		//просто проигрывать из списка
		if (_adultPlayer.Count > 0 && CurrentSong < _adultPlayer.Count)
		{
			PlayCurrentSong();
		}
		else
		{
			// The built-in track is added only when the list is empty or CurrentSong is out of
			// range, and playback then restarts at index 0.
			_countSong = 1;
			CurrentSong = 0;
			InitDefaultTracks();
			PlayCurrentSong();
		}
	}

	private void InitDefaultTracks()
	{
		SoundTrackInfo trackInfo = new SoundTrackInfo();
		trackInfo.Filename = defaultAdultSong;
		// The built-in track has id 3 and always counts as loaded. Sorting by id puts it after
		// downloaded ids 1 and 2 and before id 4.
		trackInfo.id = 3;
		trackInfo.isTrackDefault = true;
		trackInfo.LocalStoragePath = FileUtils.CombinePath (Application.streamingAssetsPath, trackInfo.Filename);
		AddTrackToPlayer(trackInfo);
	}

	private void Update ()
	{
		// Only Play sets initialize, so nothing advances before the first clip starts. pausedState
		// stops a backgrounded app from treating its stopped source as finished.
		bool isCurrentTrackFinished = Source.clip != null && !pausedState && !Source.isPlaying && initialize;
		if (isCurrentTrackFinished && !AudioListener.pause && !Source.loop && !isCalledNext)
		{
			// Setting this before Next stops later frames from calling it again while the next
			// clip loads. _loadLocal clears it once a clip plays.
			isCalledNext = true;
			Next();
		}
	}

	private void OnApplicationPause (bool pauseStatus)
	{
		pausedState = pauseStatus;
	}

	private void PlayCurrentSong ()
	{
		// Cancels any load still in progress, so two coroutines never race to set the clip.
		StopAllCoroutines();
		StartCoroutine(_loadLocal(CurrentSong));
	}

	public void Play (AudioClip track)
	{
		initialize = true;
		Source.clip = track;
		Source.Play();
	}

	public void Next()
	{
		direction = PLAYER_DIRECTION.RIGHT;
		PlayPreviousOrNextTrack();
	}

	private void PlayPreviousOrNextTrack()
	{
		// Uses the direction last set by Next or Prev, so after a failed load the player keeps
		// skipping the same way.
		int nextTrackIndex = getNextPlayerPosition ();
		//если трек не загружен - он и так поставиться в очередь на проигрывание.
		if (_adultPlayer[nextTrackIndex].isTrackLoaded)
		{
			CurrentSong = nextTrackIndex;
			PlayCurrentSong();
		}
	}

	/// <summary>
	/// Returns CurrentSong when the list has one or no entries or no other track is loaded. Moving
	/// right, it scans from CurrentSong+1 to the end, then wraps from 0. For example, with 4
	/// tracks, CurrentSong 2 and track 3 missing, it returns 0. Moving left, it mirrors this.
	/// </summary>
	private int getNextPlayerPosition ()
	{
		if (_adultPlayer.Count > 1)
		{
			if (direction == PLAYER_DIRECTION.RIGHT)
			{
				//проигрываем вправо
				for (int i = CurrentSong + 1; i < _adultPlayer.Count; i++)
				{
					if (_adultPlayer[i].isTrackLoaded)
					{
						return i;
					}
					else
					{
						continue;
					}
				}
				//первый трек не подошёл. придёться формировать список заново
				for (int i = 0; i <= CurrentSong; i++)
				{
					if (_adultPlayer[i].isTrackLoaded)
					{
						return i;
					}
					else
					{
						continue;
					}
				}
				//это самый последний вариант. надо возвращать старый трек.
				return CurrentSong;
			}
			else
			{ 
				//проигрываем влево. просто меняем описанные условия на обратные. (идём назад по списку треку)
				for (int i = CurrentSong - 1; i >= 0; i--)
				{
					if (_adultPlayer[i].isTrackLoaded)
					{
						return i;
					}
					else
					{
						continue;
					}
				}
				for (int i = _adultPlayer.Count - 1; i >= CurrentSong; i--)
				{
					if (_adultPlayer[i].isTrackLoaded)
					{
						return i;
					} else
					{
						continue;
					}
				}
				//это самый последний вариант. надо возвращать старый трек.
				return CurrentSong;
			}
		}
		return CurrentSong;
	}

	public void Prev()
	{
		direction = PLAYER_DIRECTION.LEFT;
		PlayPreviousOrNextTrack();
	}

	public void Mute()
	{
		// Toggles the global listener pause, which PlaySound also checks.
		AudioListener.pause = !AudioListener.pause;
	}

	public void Loop()
	{
		Source.loop = !Source.loop;
	}

	private void AddTrackToPlayer(SoundTrackInfo trackInfo)
	{
		// Tracks are matched by Filename, so re-adding a file replaces its entry in place without
		// sorting again.
		bool trackAlreadyExist = _adultPlayer.Exists(item => item.Filename == trackInfo.Filename);
		if (trackAlreadyExist)
		{
			int index = _adultPlayer.FindIndex(item => item.Filename == trackInfo.Filename);
			//обновить данные плеера
			_adultPlayer[index] = trackInfo;
		}
		else
		{
			//создание и добавление трека плеера
			_adultPlayer.Add(trackInfo);
			SortPlayerList();
		}
	}

	private void SortPlayerList()
	{
		// CurrentSong follows its track when others are sorted in before it.
		SoundTrackInfo currentTrack = CurrentSong < _adultPlayer.Count ? _adultPlayer[CurrentSong] : null;
		_adultPlayer.Sort((x,y) => { return x.id.CompareTo(y.id); });
		if (currentTrack != null)
			CurrentSong = _adultPlayer.IndexOf(currentTrack);
	}

	public void InitialiZeSource()
	{
		Source = GetComponent<AudioSource>();
		Source.volume = MusicVolume;
		Source.mute = !isMusicEnabled;

		// Effects get their own AudioSource on this object, so their volume and mute stay separate
		// from the music.
		SoundsSource = gameObject.AddComponent<AudioSource>();
		SoundsSource.volume = SoundVolume;
		SoundsSource.mute = !isSoundEnabled;
	}

	public void LoadMusic()
	{
		// Downloadable tracks are keyed by 1-based numbers, so loop index i looks up key i+1.
		_countSong = DLC.Content.Tracks.Count;
		if (_countSong > 0)
		{
			NeedUpdateMusic = false;
			//грузим с плеера и с локалки
			for (int i = 0; i < _countSong; i++)
			{
				_load(i + 1);
			}
		}
		else
		{
			//грузим свою локалку
			NeedUpdateMusic = true;
		}
	}

	private IEnumerator _loadLocal (int index, bool needToPlay = true)
	{
		if (_adultPlayer[index] != null)
		{
			SoundTrackInfo _trackInfo = _adultPlayer[index];
			string path = _trackInfo.LocalStoragePath;
			// Paths containing "jar" are used as they are. Other paths get a file URL prefix so
			// WWW reads from local disk.
			if (!path.Contains("jar"))
			{
				path = "file:///" + path;
			}
			using (WWW www = new WWW (path))
			{
				while (!(www.isDone))
				{
					yield return www;
				}

				if (string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
				{
					// A downloaded track also has to match its file's size on disk before it is
					// played.
					if (_trackInfo.isTrackDefault || www.bytesDownloaded == FileUtils.GetLocalFileSize(_trackInfo.LocalStoragePath))
					{
						if (Source.isPlaying)
						{
							Source.Stop();
						}
						try
						{
							// The previous clip is destroyed before it is replaced, so its memory
							// is released.
							if (track != null)
								UnityEngine.Object.DestroyImmediate(track);
							
							//если в файле битые данные - то плеер тоже грохнит проигрывание
							track = www.GetAudioClip(false, true);

							if (needToPlay)
							{
								Play(track);
								isCalledNext = false;
								SaveCurrentSong();
							}
						}
						catch (Exception e)
						{
							Debug.Log ("private IEnumerator _loadLocal (int index, bool needToPlay) " + index + " " + needToPlay + " " + e);
							PlayPreviousOrNextTrack();
							yield break;
						}
					}
					else
					{
						PlayPreviousOrNextTrack();
						yield break;
					}
				}
				else
				{
					//битый файл - играем предыдущий или следующий
					PlayPreviousOrNextTrack();
					yield break;
				}
			}
		}
	}

	private void SaveCurrentSong()
	{
		SettingsManager.SetInt(SettingsManager.CurrentSong, CurrentSong);
	}

	private void _load (int index)
	{	
		// DLC track keys are strings, so the number is converted before the lookup.
		if(DLC.Content.Tracks.ContainsKey(index.ToString()))
		{
			DLC.Soundtrack track = DLC.Content.Tracks[index.ToString ()];
			string loadedUrl = DLC.URLManager.GetPathSound (track.TrackUrl, track.FileName);
			string localFilePath = FileUtils.CombinePath(Application.persistentDataPath, track.FileName);
			long filesize = FileUtils.GetLocalFileSize(localFilePath);
			// A local file smaller than the expected length is downloaded again to the same path.
			// OnDownloadCompleted then adds it to the list.
			if (filesize < track.TrackLength)
			{
				DLC.DownloaderTask task = new DLC.DownloaderTask (loadedUrl, localFilePath);
				MonoDownloader.Instance.StartDownload(task, OnDownloadCompleted);
			}
			else
			{
				_AddTrackToList(track, index);
			}
		}
	}

	private void _AddTrackToList (DLC.Soundtrack track, int index)
	{
		SoundTrackInfo soundTrackInfo = new SoundTrackInfo();
		string localFilePath = FileUtils.CombinePath(Application.persistentDataPath, track.FileName);
		soundTrackInfo.id = index;
		soundTrackInfo.TrackLength = track.TrackLength;
		soundTrackInfo.Filename = track.FileName;
		soundTrackInfo.LocalStoragePath = FileUtils.CombinePath(localFilePath);
		AddTrackToPlayer(soundTrackInfo);
	}

	private void OnDownloadCompleted (DLC.DownloaderTask task)
	{
		if (task.IsSuccesfull)
		{
			//по урлу достанем имя файла. 
			//для этого файла получим его id в массиве DLC.Content.Tracks
			int index = -1;
			DLC.Soundtrack track = new DLC.Soundtrack();
			foreach(var pair in DLC.Content.Tracks)
			{
				// The track is found by checking whether its FileName appears in the download's
				// destination path, and its key becomes the id.
				if (task.To.Contains(pair.Value.FileName))
				{
					index = int.Parse(pair.Key);
					track = pair.Value;
					break;
				}
			}
			_AddTrackToList(track, index);
		}
	}
}

public class SoundTrackInfo
{
	public int id;
	public string Filename;
	public string LocalStoragePath;
	public long TrackLength;
	public bool isTrackDefault;

	public SoundTrackInfo ()
	{
		id = 0;
		Filename = string.Empty;
		LocalStoragePath = string.Empty;
	}

	/// <summary>
	/// The built-in track always counts as loaded. Any other track counts only when its stored file
	/// size equals TrackLength.
	/// </summary>
	public bool isTrackLoaded
	{
		get
		{
			if (isTrackDefault)
				return true;
			return TrackLength == FileUtils.GetLocalFileSize(LocalStoragePath);
		}
	}
}
