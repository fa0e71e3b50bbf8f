/*
 * Holds the yes, no and overlay objects of the quit dialog.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class QuitView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
