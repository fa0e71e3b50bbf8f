/*
 * Each blink cycle rotates the star by a random 0–90 degrees on top of its current rotation. It
 * then waits a random delay between min and max and plays the Animation only if blinking is still
 * on. Blinked starts one cycle while blinking is set, and StopBlinking clears that flag.
 */
using System.Collections;
using UnityEngine;

public class StarsBehaviour : MonoBehaviour {
    private float   delay;
    private float   angle;
    private Transform _transform;

    private bool blinking;
    private float min = 0.5f;
    private float max = 5.0f;

    private void StartBlinking() {
        blinking = true;
        Blinked();
    }

    public void StartBlinking(float period) {
        // Period 5 gives max 4.5; periods of 0.5 or less leave max unchanged.
        if (period > min) {
            max = period - min;
        }
        StartBlinking();
    }

    public void StopBlinking() {
        blinking = false;
    }

    public IEnumerator Blink() {
        if (_transform == null) {
            _transform = this.gameObject.GetComponent<Transform>();
        }
        delay = Random.Range(min, max);
        angle = Random.value * 90;
        _transform.Rotate(0, 0, angle);
        yield return new WaitForSeconds(delay);
        if (blinking) {
            this.gameObject.GetComponent<Animation>().Play();
        }
    }

    public void Blinked() {
        if (blinking) {
            StartCoroutine(Blink());
        }
    }
}
