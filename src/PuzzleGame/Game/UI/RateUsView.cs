/*
 * Holds the yes, no and overlay objects of the rate dialog.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class RateUsView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
