/*
 * NGUI tween that drives a sprite's _Bright shader value. OnUpdate stores the value, and a render
 * hook writes it into the material each time the sprite renders.
 */
using UnityEngine;

public class TweenFlashingPuzzles : UITweener
{
    [Range(-1f, 2f)]
    public float from = 0f;
    [Range(-1f, 2f)]
    public float to = 0f;

    private bool mCached = false;

    private Material _material;
    private UISprite _sprite;
    private float _currentValue;
    private string _nameField = "_Bright";

    [System.Obsolete("Use 'value' instead")]
    public float BrightDelta
    {
        get { return value; }
        set { this.value = value; }
    }

    /// <summary>
    /// Runs lazily on first access to value; if the atlas has no sprite material, writes are
    /// ignored and value reads 0.
    /// </summary>
    private void Cache()
    {
        _sprite = GetComponent<UISprite>();

        var atlas = _sprite.atlas;
        _material = atlas.spriteMaterial;
        _sprite.mOnRender += OnRender;
        mCached = true;
    }

    private void OnRender(Material material)
    {
        material.SetFloat(_nameField, _currentValue);
    }

    public float value
    {
        get
        {
            if (!mCached) Cache();
            if (_material != null)
            {
                return _currentValue;
            }
            return 0f;
        }
        set
        {
            if (!mCached) Cache();
            if (_material != null)
            {
                _currentValue = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Clamps rather than interpolates: with from 0.5 and to 1, factor 0.2 gives 0.5 and factor
        // 0.8 gives 0.8.
        value = Mathf.Clamp(factor, from, to);
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}
