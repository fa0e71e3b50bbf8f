/*
 * Holds the inspector-assigned buttons, overlay and three price labels of the subscription popup,
 * which SubscribeViewController fills.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI
{
   public class SubscribeView : MonoBehaviour
    {
        public GameObject btnClose;
        public GameObject btnFreeWeek;
        public GameObject btnMouth;
        public GameObject btnYear;
        public GameObject Overlay;
        //lable
        public UILabel lableCostWeek;
        public UILabel lableCostMouth;
        public UILabel lableCostYear;

    }
}
