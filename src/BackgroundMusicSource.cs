/*
 * Keeps a single music object alive across scene loads and exposes its AudioSource statically,
 * with the main theme clip loaded from Resources.
 */
using UnityEngine;

public class BackgroundMusicSource : MonoBehaviour {
    private static AudioSource source;
    private static BackgroundMusicSource instance;

    private void Awake() {
        if (instance != null && instance != this) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start () {
        // instance is only set here, so Awake destroys a duplicate only after the first object's
        // Start has run.
        instance = this;
        source = GetComponent<AudioSource> ();
        source.clip = Resources.Load ("Music/main_theme_android") as AudioClip;
    }

    public static AudioSource Source() {
        // Null until some instance has run Start.
        return source;
    }
}
