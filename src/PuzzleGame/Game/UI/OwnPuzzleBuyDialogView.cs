/*
 * Holds the prefab's references to the buy dialog's buttons, overlay, title and price labels.
 */
using UnityEngine;
using Engine.UI;

namespace PuzzleGame.Game.UI 
{
	public class OwnPuzzleBuyDialogView : MonoBehaviour
	{
		public GameObject btnBuy;
		public GameObject btnClose;

		public GameObject overlay;

		public UILabel labelTitle;

		public UILabel labelCostReal;
	}
}
