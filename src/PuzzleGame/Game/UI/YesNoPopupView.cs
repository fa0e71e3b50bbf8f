/*
 * Inspector references for a yes/no popup: two buttons, an overlay and the message label.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
    public class YesNoPopupView : MonoBehaviour
    {
        public GameObject btnYes;
        public GameObject btnNo;
        public GameObject overlay;
        public UILabel labelText;
    }
}
