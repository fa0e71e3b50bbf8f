/*
 * Inspector references for the tutorial's overlay button and rotation sprite.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
    public class TutorialView : MonoBehaviour
    {
        public GameObject btnOverlay;
        public GameObject spriteRotation;
    }
}
