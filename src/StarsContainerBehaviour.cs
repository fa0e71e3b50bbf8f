/*
 * Sends StartBlinking with the period, or StopBlinking, to components on this object and its
 * children.
 */
using UnityEngine;

public class StarsContainerBehaviour : MonoBehaviour {
    public float period = 5f;

    public void BlinkStart() {
        gameObject.BroadcastMessage("StartBlinking", period);
    }

    public void BlinkStop() {
        gameObject.BroadcastMessage("StopBlinking");
    }
}
