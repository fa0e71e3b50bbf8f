/*
 * Holds the message label, OK button and overlay of InfoViewController's popup.
 */
using Engine.UI;
using SmartLocalization;
using UnityEngine;

namespace PuzzleGame.Game.UI {
	public class InfoView : MonoBehaviour {
		public UILabel labelMessage;
		public GameObject btnOk,
		                  overlay;
	}
}
