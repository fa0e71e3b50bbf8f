using UnityEngine;
using PuzzleGame.Game.UI;

public class ScaleFactorBehaviour : MonoBehaviour {
    public static ScaleFactorBehaviour instance;
    public UIWidget widjet;

    private void Awake() {
        instance = this;
    }

    private float scaleFactor = -1f;

    private float SetScaleFactor() {
        float f1 = (float)Screen.width / (float)Screen.height;
        float f2 = (float)NGUIUIManager.GetUIRoot().manualWidth / (float)NGUIUIManager.GetUIRoot().manualHeight;

        scaleFactor = (float)Screen.width / (float)widjet.width;
        return scaleFactor;
    }

    public float GetScaleFactor() {
        return scaleFactor == -1f ? SetScaleFactor() : scaleFactor;
    }
}
