/*
 * Holds one texture load for a path, with every UITexture that should show it and every
 * IHaveTexture owner to notify. The source is chosen once, on first use. A URL is used as it is. A
 * path inside the local folder, or a file already stored there, is read with the file scheme.
 * Anything else gets the download prefix and is marked so its bytes are saved locally. On
 * completion the texture goes to each plain UITexture, then the owners and the optional callback
 * are told.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using DLC;

public class LocalTextureRequest
{
	private string _path = string.Empty;
	/// <summary>
	/// The colour each target gets once the texture arrives; this replaces the clear colour given
	/// to hidden targets.
	/// </summary>
	private Color32 _color = Color.white;
	private List<UITexture> _victims;
	private List<IHaveTexture> _authors;
	public int Retries = 0;

	private string _prefixedPath = string.Empty;
	private Action OnLoaded = null;
	private bool needSaveTexture = false;

	public LocalTextureRequest(IHaveTexture author, string path, UITexture victim)
	{
		this._authors = new List<IHaveTexture> ();
		this._authors.Add(author);

		this._victims = new List<UITexture>();
		this._victims.Add(victim);

		this._path = path;
	}

	public LocalTextureRequest(IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color)
		: this(author, path, victim)
	{
		this._color = color;
		// Hidden targets stay fully transparent until OnCompleted applies _color.
		if (hidden)
		{
			foreach (UITexture victim_ in this._victims)
			{
				victim_.color = Color.clear;
			}
		}
	}

	public LocalTextureRequest(string path, UITexture victim, Action OnLoaded)
	{
		this._path = path;
		this._victims = new List<UITexture>();
		this._victims.Add(victim);
		this._authors = new List<IHaveTexture>(capacity: 0);
		this.OnLoaded = OnLoaded;
	}

	public LocalTextureRequest(string path, UITexture victim)
	{
		this._path = path;
		this._victims = new List<UITexture>();
		this._victims.Add(victim);
		this._authors = new List<IHaveTexture>(capacity: 0);
	}

	public string Path
	{
		get
		{
			return this._path;
		}
	}

	public string PrefixedPath
	{
		get
		{
			// Resolved once and cached, because FinalPath checks the file system and sets
			// needSaveTexture as a side effect.
			if (string.IsNullOrEmpty(this._prefixedPath))
			{
				this._prefixedPath = FinalPath;
			}

			return this._prefixedPath;
		}
	}
	string UrlPath
	{
		get
		{
			return URLManager.AddPrefix(_path);
		}
	}
	string LocalPath
	{
		get
		{
			return FileUtils.CombinePath(Location.Local, _path);
		}
	}
	public void saveImageToLocal(byte[] bytes)
	{
		// Saves only requests that were resolved to a download. The file's own folder is created
		// first, so a path like a/b.png is saved as a/b.png under the local folder.
		if (FileUtils.IsURL(PrefixedPath) && this.needSaveTexture)
		{
			string directory = System.IO.Path.GetDirectoryName(LocalPath);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllBytes(LocalPath, bytes);
		}
	}

	private string FinalPath
	{
		get
		{
			if (FileUtils.IsURL(this._path))
				return this._path;

			// A path that already contains the local folder is taken as absolute and only gets the
			// file scheme added.
			if (this._path.Contains(Location.Local))
				return "file://" + _path;

			string path = FileUtils.CombinePath(Location.Local, _path);

			if (File.Exists(path))
			{
				return "file://" + path;
			}

			// Set here so that saveImageToLocal later writes the downloaded bytes to LocalPath.
			needSaveTexture = true;
			return DLC.URLManager.AddPrefix(this._path);
		}
	}

	public void Merge(IHaveTexture author, UITexture victim)
	{
		this.AddVictim(victim);
		this.AddAuthors(author);
	}

	public void Merge(IHaveTexture author, UITexture victim, bool hidden)
	{
		this.AddVictim(victim);
		this.AddAuthors(author);
		if (hidden)
		{
			// Any error while setting the colour is ignored, so the target and owner have already
			// been added.
			try
			{
				victim.color = Color.clear;
			}
			catch { }
		}
	}

	private void AddVictim(UITexture victim)
	{
		if (!this._victims.Contains(victim))
		{
			this._victims.Add(victim);
		}
	}

	private void AddAuthors(IHaveTexture author)
	{
		if (!this._authors.Contains(author))
		{
			this._authors.Add(author);
		}
	}

	public void OnCompleted(WWW www)
	{
		foreach (UITexture victim in _victims)
		{
			// The exact type check skips subclasses of UITexture as well as targets that are
			// destroyed or null.
			if (victim != null && victim.GetType() == typeof(UITexture))
			{
				victim.mainTexture = www.textureNonReadable;
				victim.color = _color;
				if (victim.panel != null)
					victim.panel.Refresh();
			}
		}

		foreach(IHaveTexture author in this._authors)
		{
			if (author != null)
				author.LocalTextureLoaded(this._victims);
		}

		if (this.OnLoaded != null)
			this.OnLoaded();
	}
}
