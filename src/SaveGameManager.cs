/*
 * Manages save files in a Saves folder under Application.persistentDataPath. Each name comes from
 * SavedGameFile.GetFilename, which encodes package, picture, difficulty and the completed and
 * rotation flags, so one picture and difficulty can map to four names. GetState builds the name
 * from the current selection and loads or creates the PuzzleState. Save deletes all four variants
 * before writing, so a flag change leaves no stale file behind. LoadSavedGamesList lists files
 * newest first.
 */
using System;
using System.IO;
using UnityEngine;
using PuzzleGame.Game.Timer;
using System.Collections.Generic;

public static class SaveGameManager
{
	public static PuzzleState					state;
	private static SavedGameFile                savedgame;
	private static List<SavedGameFile>          saves = new List<SavedGameFile>();
	private static string                       currentPath;
    private static bool                         initialized = false;

	/// <summary>
	/// Appended after a dot, and matched by namePattern when listing.
	/// </summary>
	private const string extension = "save_v2";
    private const string namePattern = "*.save_v2";

	public static SavedGameFile SavedGame
	{
		get { return SaveGameManager.savedgame; }
	}

	private static string GetStoragePath()
	{
		return Path.Combine(Application.persistentDataPath, "Saves");
	}

	public static string GetFullPath(string filename)
	{
		return Path.Combine(SaveGameManager.GetStoragePath(), filename) + "." + SaveGameManager.extension;
	}

    /// <summary>
    /// Creates the storage folder once per run; later calls do nothing.
    /// </summary>
    public static void Initialize()
    {
        if (!SaveGameManager.initialized)
        {
            Directory.CreateDirectory(SaveGameManager.GetStoragePath());
            SaveGameManager.initialized = true;
        }
    }

	public static List<SavedGameFile> LoadSavedGamesList()
	{
        SaveGameManager.Initialize();

        saves = new List<SavedGameFile>();
        var storage = new DirectoryInfo(SaveGameManager.GetStoragePath());
        
        // filter files by *.SavedGameManagerExtension
        var info = storage.GetFiles(SaveGameManager.namePattern);
        foreach (var game in info)
        {
            saves.Add(new SavedGameFile(game.FullName, game.LastWriteTimeUtc));
        }

        // sort files list from last modified
        saves.Sort(delegate(SavedGameFile s1, SavedGameFile s2)
                   {
                        // Comparing s2 with s1 reverses the order, so the most recently written
                        // file comes first.
                        return s2.lastUpdated.CompareTo(s1.lastUpdated);
                   });
		return saves;
	}

    public static PuzzleState GetState()
    {
        // The first call builds the file description from the current picture and settings; later
        // calls refresh the same object, which also drops the completed flag when no file exists
        // for that name.
        if (savedgame == null)
        {
            savedgame = new SavedGameFile();
		}
        else
        {
            savedgame.Update(); 
		}

		currentPath = SaveGameManager.GetFullPath(savedgame.GetFilename());

		// clean before loading new one
		if (state != null)
        {
			state.Clean();
		}

        state = PuzzleState.Load(currentPath);
        return state;
    }

	public static void Save()
	{
		if (state != null)
		{
			// The flags are copied first because they change the file name written below.
			savedgame.completed = state.completed;
			savedgame.rotation  = state.rotation;
			savedgame.spentInGameTime = state.spentInGameTime;

			// remove prevoius savefile
			Remove();

			currentPath = SaveGameManager.GetFullPath(savedgame.GetFilename());
			state.Save(currentPath);
		}
	}

	/// <summary>
	/// Unlike Save, this assumes state is loaded, since it pulls piece data into it before writing.
	/// </summary>
	public static void UpdateAndSave()
	{
		state.Update();
		Save();
	}

    /// <summary>
    /// Deletes every variant for the current selection, so GetState finds no file and creates and
    /// writes a fresh default state.
    /// </summary>
    public static PuzzleState Reset()
    {
        Remove();
        return GetState();
    }

    private static void Remove(SavedGameFile save)
    {
        File.Delete(SaveGameManager.GetFullPath(save.GetFilename()));
    }

    /// <summary>
    /// Each SavedGameFile here takes package, picture and difficulty from the current selection and
    /// differs only in the completed and rotation flags; File.Delete ignores names that do not
    /// exist.
    /// </summary>
    private static void Remove()
    {
        SaveGameManager.Remove(new SavedGameFile(false, false));
        SaveGameManager.Remove(new SavedGameFile( true, false));
        SaveGameManager.Remove(new SavedGameFile(false,  true));
        SaveGameManager.Remove(new SavedGameFile( true,  true));
    }
}

public class SavedGameFile
{
    public string   packageCode;
    public int      image;
    public int      difficulty;
    public bool     rotation;
    public int      spentInGameTime;
    public bool     completed;
    public DateTime lastUpdated;

    /// <summary>
    /// Describes the current picture, difficulty mode, rotation setting and timer value; completed
    /// stays false.
    /// </summary>
    public SavedGameFile() : this(DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).PictureSetAlias,
                                  DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).IndexInPictureSet,
                                  GameState.Mode, GameState.GetRotation(), GameTimer.currentTime) {}

    public SavedGameFile(bool _completed)
        : this()
    {
        completed = _completed;
    }

    public SavedGameFile(bool _completed, bool _rotation)
        : this(_completed)
    {
        rotation = _rotation;
    }

    public SavedGameFile(string path, DateTime date)
        : this(path)
    {
        lastUpdated = date;
    }

    /// <summary>
    /// Parses a file name; the package code must contain no underscore, or the fields shift.
    /// Example: pkg_3_2_completed_rotation gives package pkg, image 3, difficulty 2 and both flags.
    /// spentInGameTime is not read from the name.
    /// </summary>
    public SavedGameFile(string path)
    {
        var filename     = Path.GetFileNameWithoutExtension(path);
        var attributes   = filename.Split("_"[0]);

        packageCode = attributes[0];
        image       = int.Parse(attributes[1]);
        difficulty  = int.Parse(attributes[2]);
        completed   = filename.IndexOf("completed") != -1;
        rotation    = filename.IndexOf("rotation") != -1;
    }

    public SavedGameFile(string _packageName, int _image, int _difficulty, bool rotation, int spentInGameTime)
    {
        this.Update(_packageName, _image, _difficulty, rotation, spentInGameTime);
    }

    public void Update(){
        this.Update(DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).PictureSetAlias,
                    DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex()).IndexInPictureSet,
                    GameState.Mode, GameState.GetRotation(), GameTimer.currentTime);
        this.setGameStateAsNew();
    }

    /// <summary>
    /// Drops completed when no file exists under the current name, e.g. for a picture not yet
    /// finished.
    /// </summary>
    private void setGameStateAsNew()
    {
        if (!File.Exists(SaveGameManager.GetFullPath(this.GetFilename())))
        {
            this.completed = false;
        }
    }

    public void Update(string _packageName, int _image, int _difficulty, bool _rotation, int _spentInGameTime){
        packageCode             = _packageName;
        image                   = _image;
        difficulty              = _difficulty;
        rotation                = _rotation;
        spentInGameTime         = _spentInGameTime;
    }

	
	/// <summary>
	/// Example: package pkg, image 3, difficulty 2 and rotation on give pkg_3_2_rotation.
	/// </summary>
	public string GetFilename()
	{
        return packageCode + "_" + image + "_" + difficulty + (completed ? "_completed" : string.Empty) + (rotation ? "_rotation" : string.Empty);
	}
}
