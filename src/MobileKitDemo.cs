/*
 * Wires three UI buttons to MobileKit's image picker and share calls, puts the chosen photo on a
 * material as its texture, and spins a cube every frame. A picked image reaches OnImagePicked
 * either as a web address, which a coroutine downloads, or as a local file that is read straight
 * from disk. Sharing waits for the frame to finish rendering, saves a JPEG screenshot and passes
 * its path to MobileKit.Share.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Events;

public class MobileKitDemo : MonoBehaviour
{
    public Button takeButton;
    public Button selectButton;
    public Button shareButton;
    public Material cubeMaterial;
    public Transform cube;

    private void Start()
    {
        takeButton.onClick.AddListener (OnTakeButton);
        selectButton.onClick.AddListener (OnSelectButton);
        shareButton.onClick.AddListener (OnShareButton);

        MobileKit.Init ();
    }

    private void OnTakeButton()
    {
        MobileKit.OpenImagePicker(MobileKitAction.Camera, MobileKitImageFormat.Cropped, OnImagePicked);
    }

    private void OnSelectButton()
    {
        MobileKit.OpenImagePicker(MobileKitAction.Gallery, MobileKitImageFormat.Cropped, OnImagePicked);
    }

    private void OnImagePicked (string filepath)
    {
        try
        {
            // Any path that contains an http or https scheme is downloaded asynchronously.
            // Everything else is read as a local file, and read or decode errors in that branch
            // are only logged.
            if (filepath.Contains("http://") || filepath.Contains("https://"))
            {
                StartCoroutine(LoadFromWWW(filepath));
            }
            else
            {
                // LoadImage resizes the texture to match the decoded image, so 200x200 is only a
                // starting size.
                Texture2D texture2D = new Texture2D(200, 200);
                texture2D.LoadImage(File.ReadAllBytes(filepath));
                cubeMaterial.mainTexture = texture2D;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private IEnumerator LoadFromWWW (string url)
    {
        // Start a download of the given URL
        WWW imgreq = new WWW (url);

        // wait until the download is done
        yield return imgreq;

        // A failed download or data that is no image keeps the old texture; a new one replaces it.
        Texture2D tex = new Texture2D(200, 200);
        if (string.IsNullOrEmpty(imgreq.error) && tex.LoadImage(imgreq.bytes))
        {
            Destroy(cubeMaterial.mainTexture);
            cubeMaterial.mainTexture = tex;
        }
        else
            Destroy(tex);
        imgreq.Dispose();
    }

    private void OnShareButton()
    {
        StartCoroutine (TakeScreenShot());
    }

    public IEnumerator TakeScreenShot ()
    {
        // ReadPixels has to run after rendering is done, or it captures a partly drawn frame.
        yield return new WaitForEndOfFrame ();

        Texture2D shot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels (new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot.Apply ();

        byte[] bytes = shot.EncodeToJPG ();
        Destroy(shot);
        // Every share writes over the same file.
        string path = Application.persistentDataPath + "/Screenshot.jpg";
        File.WriteAllBytes(path, bytes);

        MobileKit.Share("Share", "Hello World!", path);
    }

    private void Update()
    {
        // The rotation is applied per frame and is not scaled by time, so the spin speed follows
        // the frame rate.
        cube.Rotate(new Vector3(0.3f, 0.1f, 0.25f));
    }
}
