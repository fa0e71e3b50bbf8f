/*
 * Builds the image of one puzzle piece. It swaps the base widget for an NGUI sprite and cuts this
 * piece's padded slot out of TextureWizard.mappedTexture. It registers that slot under one name in
 * both the normal and the flash atlas, anchors the sprite to its parent and clones it as a dark
 * shadow. Tweens added afterwards drive a flash, which switches to the flash atlas for a while,
 * and an alpha fade. InitDelegates must run before RotatePiece or UpdateShadow, since the shadow
 * offset is read through those delegates.
 */
using System;
using PuzzleGame.Game.Piece;
using UnityEngine;

public class PuzzlePieceSprite : RectangleObject
{
    private UIAtlas _atlas;
    private UIAtlas _atlasChange;
    public TweenFlashingPuzzles TweeFlashingPuzzles;
    public TweenAlpha TweenAlphaPuzzle;
    private UISprite _sprite;
    private UISprite _shadow;
    private float shadowDisplacement = 1.5f;
    public bool IsTweenReverseFinished;
    private Func<int> GetPieceWidth;
    private Func<RotationDirection> GetPieceRotation;

    public PuzzlePieceSprite(int id, Transform parent, Puzzle puzzle) : base(id, puzzle, parent)
    {
        // The base constructor added a plain UIWidget. Reassigning _widget to the new UISprite
        // makes getTransform and setSize act on the sprite.
        UnityEngine.Object.Destroy(_widget);
        _widget = _sprite = getGo().AddComponent<UISprite>();
        _atlas = puzzle.GetAtlas();
        _atlasChange = puzzle.GetAtlasForFlash();

        // Runs before the tweens below are added, so the shadow cloned inside it does not copy
        // them.
        textureMe(TextureWizard.mappedTexture, puzzle.getOverlap());
        TweeFlashingPuzzles = getGo().AddComponent<TweenFlashingPuzzles>();
        TweeFlashingPuzzles.enabled = false;
        // The curve from _createCurveTweens peaks at 0.2 midway through the 0.8 s run; on finish,
        // _returnAtlas restores the atlas that DoFlash replaced.
        TweeFlashingPuzzles.duration = 0.8f;
        TweeFlashingPuzzles.from = -1f;
        TweeFlashingPuzzles.to = 1f;
        TweeFlashingPuzzles.tweenFactor = 0;
        _createCurveTweens();
        TweeFlashingPuzzles.AddOnFinished(_returnAtlas);

        TweenAlphaPuzzle = getGo().AddComponent<TweenAlpha>();
        TweenAlphaPuzzle.enabled = false;

        // PlayForward fades from full to 0.3 opacity in 0.3 s, and PlayReverse brings it back.
        TweenAlphaPuzzle.duration = 0.3f;
        TweenAlphaPuzzle.from = 1f;
        TweenAlphaPuzzle.to = 0.3f;
        TweenAlphaPuzzle.tweenFactor = 0;
    }

    public bool ShadowEnabled
    {
        get => _shadow.enabled;
        set => _shadow.enabled = value;
    }

    public void Dispose()
    {
        if (TweeFlashingPuzzles)
        {
            TweeFlashingPuzzles.onFinished.Clear();
        }

        GetPieceRotation = null;
        GetPieceWidth = null;
        _sprite = null;
        _shadow = null;
        _atlas = null;
        _atlasChange = null;

        if (_sprite) UnityEngine.Object.DestroyImmediate(_sprite.mainTexture);
        UnityEngine.Object.DestroyImmediate(_sprite);
        UnityEngine.Object.DestroyImmediate(_shadow);
        UnityEngine.Object.DestroyImmediate(_atlas);
        UnityEngine.Object.DestroyImmediate(_atlasChange);
        UnityEngine.Object.DestroyImmediate(getGo());
    }

    public void Depth(int depth, bool changeShadow = true)
    {
        _sprite.depth = depth;
        // Keeps the shadow one depth below the sprite; pass false to leave the shadow's depth as
        // it is.
        if (changeShadow) _shadow.depth = depth - 1;
    }

    public void MarkParentAsChanged()
    {
        NGUITools.MarkParentAsChanged(_sprite.cachedGameObject);
        NGUITools.MarkParentAsChanged(_shadow.cachedGameObject);
    }

    public void InitDelegates(Func<int> getWidth, Func<RotationDirection> getRotation)
    {
        this.GetPieceWidth = getWidth;
        this.GetPieceRotation = getRotation;
    }
    
    public override string getNamePrefix()
    {
        return "sprite_";
    }

    /// <summary>
    /// Works in units of one piece, with each slot padded by extra on inner edges only. Example
    /// with 3 columns and extra 0.25: the grid is 1.5 × 3 − 0.5 = 4 units wide. Column 1 spans 1.25
    /// to 2.75, so on a 400 px texture it starts at x 125 and is 150 px wide.
    /// </summary>
    private void textureMe(Texture2D tex, float extra)
    {
        var pieceColumnIndex = PuzzleGrid.indexToX(_id);
        var pieceRowIndex = PuzzleGrid.indexToY(_id);
        var pieceColumnCount = PuzzleGrid.X;
        var pieceRowCount = PuzzleGrid.Y;

        float leftExtraOffset = pieceColumnIndex == 0 ? 0 : extra;
        float rightExtraOffset = pieceColumnIndex == pieceColumnCount - 1 ? 0 : extra;
        float topExtraOffset = pieceRowIndex == 0 ? 0 : extra;
        float bottomExtraOffset = pieceRowIndex == pieceRowCount - 1 ? 0 : extra;

        var pieceRectWidth = 1f + leftExtraOffset + rightExtraOffset;
        var pieceRectHeight = 1f + bottomExtraOffset + topExtraOffset;
        // The relative anchors reach past the parent cell by the padding on inner edges, while
        // border edges stay at 0 or 1.
        Vector2 anchorMin = new Vector2(0 - leftExtraOffset, 0 - topExtraOffset);
        Vector2 anchorMax = new Vector2(1 + rightExtraOffset, 1 + bottomExtraOffset);


        var leftStartArea = pieceColumnIndex == 0 ? 0 : (1 + extra * 2) * pieceColumnIndex - extra;
        var topStartArea = pieceRowIndex == 0 ? 0 : (1 + extra * 2) * pieceRowIndex - extra;

        float rightStopArea = leftStartArea + pieceRectWidth;
        float bottomStopArea = topStartArea + pieceRectHeight;

        var gridRectWidth = (1 + 2 * extra) * pieceColumnCount - 2 * extra;
        var gridRectHeight = (1 + 2 * extra) * pieceRowCount - 2 * extra;

        var correctPerspective = 1 / CameraHelper.getScaling();

        var x = pieceColumnIndex == 0 ? 0 : extra / pieceRectWidth;
        var y = pieceRowIndex == 0 ? 0 : extra / pieceRectHeight;

        var width = (int) (tex.width * (rightStopArea - leftStartArea) / gridRectWidth);
        var height = (int) (tex.height * (bottomStopArea - topStartArea) / gridRectHeight);
        // Texture y runs upward but rows count from the top, so the slot is flipped: row 0 gives y
        // = tex.height − height.
        var rect = new UnityEngine.Rect(
            tex.width * leftStartArea / gridRectWidth,
            tex.height * (gridRectHeight - topStartArea) / gridRectHeight - height
            , width, height);

        CreateSpriteInAtlas(rect, ref anchorMin, ref anchorMax);
    }

    /// <summary>
    /// Очищает все объекты
    /// </summary>
    public void Clean()
    {
        _sprite = null;
        _shadow = null;
        _atlas = null;
        _atlasChange = null;

        UnityEngine.Object.DestroyImmediate(_sprite);
        UnityEngine.Object.DestroyImmediate(_shadow);
        UnityEngine.Object.DestroyImmediate(getGo());
    }

    private void CreateSpriteInAtlas(Rect spriteRect, ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        var newSprite = new UISpriteData();

        newSprite.name = "piece" + _id;
        newSprite.SetRect((int) spriteRect.x, (int) spriteRect.y, (int) spriteRect.width, (int) spriteRect.height);
        _atlas.spriteList.Add(newSprite);
        // The same entry goes into both atlases, so the name set in InitSprite resolves in either
        // one when DoFlash swaps them.
        _atlasChange.spriteList.Add(newSprite);

        InitSprite(ref anchorMin, ref anchorMax);
    }

    private void InitSprite(ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        _sprite.atlas = _atlas;
        _sprite.spriteName = "piece" + _id;
        _sprite.depth = 5;

        _sprite.MarkAsChanged();
        _sprite.MakePixelPerfect();
        InitSpriteAnchors(_sprite.cachedTransform.parent, _sprite, ref anchorMin, ref anchorMax);
        CreateShadow(ref anchorMin, ref anchorMax);
    }

    private void InitSpriteAnchors(Transform parent, UISprite sprite, ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        sprite.ResetAnchors();
        sprite.leftAnchor.target = parent;
        sprite.rightAnchor.target = parent;
        sprite.bottomAnchor.target = parent;
        sprite.topAnchor.target = parent;
        sprite.leftAnchor.Set(anchorMin.x, 0);
        sprite.rightAnchor.Set(anchorMax.x, 0);
        sprite.bottomAnchor.Set(anchorMin.y, 0);
        sprite.topAnchor.Set(anchorMax.y, 0);
        sprite.ResetAnchors();
        sprite.UpdateAnchors();
        sprite.cachedGameObject.isStatic = true;
    }

    private void CreateShadow(ref Vector2 anchorMin, ref Vector2 anchorMax)
    {
        // Clones the sprite's own object, so the shadow starts with the same atlas and sprite
        // name.
        var instance = MonoBehaviour.Instantiate(getGo(), Vector3.zero, Quaternion.identity);
        var shadowTransform = instance.transform;

        shadowTransform.SetParent(getTransform(), false);
        MonoBehaviour.Destroy(shadowTransform.GetComponent<UIWidget>());

        _shadow = instance.GetComponent<UISprite>();
        // Sits one depth below the sprite, the same gap Depth keeps; an alpha of 0x80 draws it as
        // half-transparent black.
        _shadow.depth--;
        _shadow.color = new Color32(0, 0, 0, 0x80);
    }

    public void RotatePiece()
    {
        UpdateShadow();
    }

    public void UpdateShadow()
    {
        // Example: a width twice presetPieceSizeWhenOnScroller gives size 3. NORMAL then gives
        // offsets (3, 3, −3, −3), and each anchor keeps its relative part.
        var displacment = GetDisplacmentByRotation(GetShadowSize());
        _shadow.leftAnchor.Set(_shadow.leftAnchor.relative, displacment.x);
        _shadow.rightAnchor.Set(_shadow.rightAnchor.relative, displacment.y);
        _shadow.bottomAnchor.Set(_shadow.bottomAnchor.relative, displacment.z);
        _shadow.topAnchor.Set(_shadow.topAnchor.relative, displacment.w);
    }

    private void _createCurveTweens()
    {
        var keyCount = 3;
        var keys = new Keyframe[keyCount];
        keys[0].time = 0f;
        keys[0].value = 0f;
        keys[1].time = 0.4f;
        keys[1].value = 0.2f;
        keys[2].time = 0.8f;
        keys[2].value = 0f;
        TweeFlashingPuzzles.animationCurve.keys = keys;
    }

    public void DoFlash()
    {
        // The flash atlas stays in use until _returnAtlas runs at the tween's end; resetting
        // tweenFactor makes a repeated call restart from the beginning.
        _sprite.atlasWithoutRedraw = _atlasChange;
        TweeFlashingPuzzles.tweenFactor = 0;
        TweeFlashingPuzzles.PlayForward();
    }

    public void DoAlphaForward()
    {
        TweenAlphaPuzzle.PlayForward();
    }

    public void DoAlphaRevers()
    {
        TweenAlphaPuzzle.PlayReverse();
    }

    void _returnAtlas()
    {
        _sprite.atlasWithoutRedraw = _atlas;
    }

    private Vector4 GetDisplacmentByRotation(int displacementValue) => displacementValue * GetPieceRotation.Invoke().GetDirectionVector();

    /// <summary>
    /// Truncates to int, so a result under one pixel becomes 0 and the shadow sits directly under
    /// the sprite.
    /// </summary>
    private int GetShadowSize() => (int) ((GetPieceWidth.Invoke() / PuzzleElement.presetPieceSizeWhenOnScroller) * shadowDisplacement);

    private void OnDestroy()
    {
        GetPieceRotation = null;
        GetPieceWidth = null;
    }
}
