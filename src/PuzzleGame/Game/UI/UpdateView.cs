/*
 * Inspector references for the update prompt's yes and no buttons and its overlay.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
    public class UpdateView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
    }
}
