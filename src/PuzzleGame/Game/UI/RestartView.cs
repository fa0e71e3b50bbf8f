/*
 * Holds the yes, no and overlay objects of the restart dialog.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class RestartView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
