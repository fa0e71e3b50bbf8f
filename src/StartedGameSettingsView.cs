/*
 * Holds the pre-game popup's references for StartedGameSettingsViewController and keeps its static
 * IsOpen flag true from Start until the object is destroyed.
 */
using UnityEngine;

public class StartedGameSettingsView : MonoBehaviour
{
    public UITexture pictureTexture;
    public GameObject overlay;
    public RotationSlider rotationSlider;
    public UIToggle[] toggle;
    public UILabel labelBestTime;
    public GameObject btnClose;
    public GameObject btnSettings;
    public GameObject btnStartGame;

    private void Start()
    {
        PuzzleGame.Game.UI.StartedGameSettingsViewController.IsOpen = true;
    }


    private void OnDestroy()
    {
        PuzzleGame.Game.UI.StartedGameSettingsViewController.IsOpen = false;
        // Clears the texture and material, then destroys the UITexture component itself.
        pictureTexture.mainTexture = null;
        pictureTexture.material = null;
        Destroy(pictureTexture);

    }
}
