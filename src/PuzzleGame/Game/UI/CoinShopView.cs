/*
 * Inspector references for the coin shop's back, settings and six shop buttons.
 */
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class CoinShopView : MonoBehaviour
    {
        public GameObject btnBack;
        public GameObject btnSettings, btnShop1, btnShop2, btnShop3, btnShop4, btnShop5, btnShop6;
    }
}
