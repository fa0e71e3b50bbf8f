// Stand-in for UnityEngine.UI (Unity's own UI, beside NGUI): Button with its click event, and
// SpriteState. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// The host's tap reaches the button as a pointer's click does in Unity.
		void OnClick() { onClick.Invoke(); }
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}
}
