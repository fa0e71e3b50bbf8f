/*
 * Runs the first scene. It initializes content, mobile kit and save data, then parses the bundled
 * starting-set config. If stored content is empty or the package version check fails, it copies
 * every bundled picture set and background to storage and registers them. On both paths,
 * verifyContent then re-copies bundled files for any set or background that isn't available, and
 * finally content is saved and the "start" scene loads. Each nested coroutine is awaited, so
 * copies run one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DLC;
using DLC.Marshalling;
using System.IO;
using System.Linq;
using PuzzleGame.Game;
using UnityEngine.SceneManagement;


public class ImagesSaver : MonoBehaviour
{

    /// <summary>
    /// Passed to SettingsManager.isPackagesInActualState; when that returns false, the full copy
    /// runs again.
    /// </summary>
    [SerializeField]
    private int packagesVersion = 0;
    private Content precompiledContent = new Content();

    void Start()
    {
        ContentLoader.Init();
        MobileKit.Init();
        SaveGameManager.Initialize();

        TextAsset file = Resources.Load<TextAsset>(URLManager.StartingSetsConfigPath);
        // The parser fills the existing precompiledContent instance.
        precompiledContent = ContentStoreParser.Parse(file.text, precompiledContent);

        if (Content.IsEmpty || !SettingsManager.isPackagesInActualState(packagesVersion))
        {
            StartCoroutine(copyFiles());
        }
        else
        {
            StartCoroutine(startGame());
        }
    }

    private IEnumerator copyFiles()
    {
        foreach (PictureSet pictureSet in precompiledContent.PictureSets.Values)
        {
            yield return StartCoroutine(copyPrepackagedPictureSet(pictureSet));
            // The first copied set becomes the default opened package only when none is set yet.
            if (Content.DefaultOpenedPackage == null)
            {
                Content.DefaultOpenedPackage = pictureSet;
            }
            pictureSet.Status = PictureSetStatus.AVAILABLE;
            Content.AddPictureSet(pictureSet);
        }

        foreach (Background background in precompiledContent.GameBackgrounds.Values)
        {
            yield return StartCoroutine(copyPrepackagedBackgroundSet(background));
            Content.AddBackground(background);
        }

        Content.precompiledStoreSectionStorage = precompiledContent.StoreSections.Values.ToList();

        foreach (StoreSection storeSection in precompiledContent.StoreSections.Values)
        {
            Content.AddSection(storeSection);
        }

        yield return StartCoroutine(startGame());
    }

    private IEnumerator copyPrepackagedPictureSet(PictureSet pictureSet)
    {
        foreach (Picture picture in pictureSet.Pictures)
        {
            // Each picture has two file pairs selected by the first flag; the second flag chooses
            // between source path (false) and destination path (true).
            yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedPicturePath(picture, true, false), URLManager.GetPrepackagedPicturePath(picture, true, true)));
            yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedPicturePath(picture, false, false), URLManager.GetPrepackagedPicturePath(picture, false, true)));
        }

        yield return null;
    }

    private IEnumerator copyPrepackagedBackgroundSet(Background background)
    {
        yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedBackgroundPath(background, true, false), URLManager.GetPrepackagedBackgroundPath(background, true, true)));
        yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedBackgroundPath(background, false,false), URLManager.GetPrepackagedBackgroundPath(background, false, true)));

        yield return null;
    }

    private IEnumerator copyFileContents(string from, string to)
    {
        // An existing destination is never overwritten, so a rerun only fills in missing files.
        if (File.Exists(to))
        {
            yield break;
        }

        createDirectory(Path.GetDirectoryName(to));

        // The source is read through WWW rather than File, which lets it load from packaged paths.
        WWW www = new WWW(from);
        yield return www;

        // A source that fails to load writes nothing, so a later verifyContent copies it again.
        if (string.IsNullOrEmpty(www.error))
            File.WriteAllBytes(to, www.bytes);
        www.Dispose();

		FileUtils.SetNoBackupFlag(to);
    }

    /// <summary>
    /// Only items that also appear in the bundled config are repaired; other unavailable content is
    /// left as it is.
    /// </summary>
    private IEnumerator verifyContent()
    {
        foreach (PictureSet set in Content.Regular.Values)
        {
            set.UpdateStatus();
            if (set.Status != PictureSetStatus.AVAILABLE && precompiledContent.PictureSets.ContainsKey(set.Alias))
            {
                yield return StartCoroutine(copyPrepackagedPictureSet(set));
            }
        }

        foreach (Background background in Content.Backgrounds.Values)
        {
            if (!background.isBackgroundAvailable && precompiledContent.GameBackgrounds.ContainsKey(background.Name))
            {
                yield return StartCoroutine(copyPrepackagedBackgroundSet(background));
            }
        }

        yield return null;
    }

    private IEnumerator startGame()
    {
        // Verification also runs right after copyFiles, so newly registered content is checked
        // once more before saving.
        yield return StartCoroutine(verifyContent());
        ContentLoader.Save();
        SceneManager.LoadSceneAsync("start");
    }

    private void createDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
}
