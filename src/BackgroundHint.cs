/*
 * Shows a hint image on a UITexture and hides it through alpha: ChangeState stores a visibility
 * flag, and UpdateOpacity writes either the configured opacity or zero into the texture colour.
 * Start puts in a blank texture until SetTexture supplies a real one, so UpdateOpacity, SetTexture
 * and GetTexture need Start to have run first. The size properties read the UIWidget cached in
 * Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class BackgroundHint : MonoBehaviour
{
    public float opacity = 1.0f;
    private UITexture _image;
    private bool _visible;
    private UIWidget _widget;
    public bool IsInitializedHintSize;
    private float persentOfWidthWholePicture = 0.0137f;

    void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    void Start()
    {
        _image = this.gameObject.GetComponent<UITexture>();
        _image.mainTexture = TextureWizard.GetBlankTexture();
    }

    void OnDestroy()
    {
        _image.mainTexture = null;
        _image.material = null;
        _image = null;
    }

    public void ChangeState(bool newState)
    {
        _visible = newState;
        UpdateOpacity();
    }

    public void UpdateOpacity()
    {
        var tempColor = _image.color;
        // Only alpha changes and the RGB of the current colour is kept, so a hidden hint shows the
        // same tint when made visible again.
        tempColor.a = _visible ? opacity : 0.0f;
        _image.color = tempColor;
    }

    public void SetTexture(Texture2D tex)
    {
        _image.mainTexture = tex;
    }

    public Texture GetTexture()
    {
        return _image.mainTexture;
    }

    public void ChangeSizeHint()
    {
        // Each call shrinks both sides by about 1.37 percent, rounded; a height of 1000 loses
        // RoundToInt(13.7) = 14 and becomes 986, and a second call shrinks it again.
        _widget.height -= (Mathf.RoundToInt(_widget.height * persentOfWidthWholePicture));
        _widget.width -= (Mathf.RoundToInt(_widget.width * persentOfWidthWholePicture));
    }

    public  int Width {
        get { return _widget.width;}
    }
    
    public int Height {
        get { return _widget.height; }
    }
    
    public float AspectRatio {
        get { return _widget.aspectRatio; }
    }
}
