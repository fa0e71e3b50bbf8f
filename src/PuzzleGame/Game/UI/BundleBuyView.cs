/*
 * Inspector references for the bundle purchase popup: three choice buttons, the overlay, the text
 * labels and the cover texture that BundleBuyPopupViewController fills in.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class BundleBuyView : MonoBehaviour
    {
        public GameObject btnBuyCoins;
        public GameObject btnBuyReal;
        public GameObject btnNo;
        public GameObject overlay;
        public UILabel labelText;
        public UILabel labelTitle;
        public UILabel labelCostCoins;
        public UILabel labelCostReal;
        public UITexture cover;
    }
}
