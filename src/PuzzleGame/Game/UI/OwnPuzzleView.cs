/*
 * Holds inspector references to the page grid, the settings, photo, gallery and back buttons, and
 * the help object.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class OwnPuzzleView : MonoBehaviour
    {
        public UIGrid pageHolder;
        public GameObject btnSettings;
        public GameObject btnCreatePhoto;
        public GameObject btnCreateGallery;
        public GameObject btnBack;
        public GameObject help;
    }
}
