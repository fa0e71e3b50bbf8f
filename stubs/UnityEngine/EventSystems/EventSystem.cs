// Stand-in for UnityEngine.EventSystems.EventSystem, the input hub of Unity's own UI: it keeps its
// drag threshold; the game's input goes through NGUI.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold = 10;
	}
}
