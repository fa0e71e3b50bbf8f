/*
 * Redraws the foreground for the current value and places the thumb along an inset track. A filled
 * foreground sprite gets its fill amount and axis from the slider, and any other foreground is
 * clipped through drawRegion. The thumb path uses the foreground's corners, or the background's
 * when there is no foreground. The corners are shrunk by the sprite border plus fixed extra
 * offsets, converted to world space and interpolated by value.
 */
using UnityEngine;

public class UISliderCalvevel : UISlider {
    public override void ForceUpdate() {// не первая версия UISlider
        mIsDirty = false;
        if (mFG != null) {// край ползунка
            var sprite = mFG as UIBasicSprite;
            if (isHorizontal) {
                if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) {
                    // Only linear fill directions are overridden to match the slider's axis; other
                    // fill kinds keep their direction.
                    if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                        sprite.fillDirection == UIBasicSprite.FillDirection.Vertical) {
                        sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        sprite.invert = isInverted;
                    }
                    sprite.fillAmount = value;
                } else {
                    // Example: value 0.3 clips to (0,0,0.3,1), or to (0.7,0,1,1) when inverted;
                    // values up to 0.001 hide the foreground.
                    mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
                    mFG.enabled = value > 0.001f;
                }
            } else {
                if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) {
                    if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                        sprite.fillDirection == UIBasicSprite.FillDirection.Vertical) {
                        sprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
                        sprite.invert = isInverted;
                    }
                    sprite.fillAmount = value;
                } else {
                    mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
                    mFG.enabled = value > 0.001f;
                }
            }
        }

        if (thumb != null) {// положение курсора
            if (mFG != null || mBG != null) {
                Vector3[] corners = (mFG != null) ? mFG.localCorners : mBG.localCorners;
                Vector4 border = (mFG != null) ? mFG.border : mBG.border;

                // Corners run bottom-left, top-left, top-right, bottom-right. Only corners 0 and 2
                // get the extra 70 units: with a zero border and the left edge at x 0, the
                // horizontal left point is the midpoint of 70 and 0, which is x 35.
                corners[0].x += border.x + 70f;
                corners[1].x += border.x;
                corners[2].x -= border.z + 70f;
                corners[3].x -= border.z;

                corners[0].y += border.y;
                corners[1].y -= border.w;
                corners[2].y -= border.w;
                corners[3].y += border.y;

                Transform cornersTransform = mFG != null ? mFG.cachedTransform : mBG.cachedTransform;
                for (int i = 0; i < 4; i++) {
                    corners[i] = cornersTransform.TransformPoint(corners[i]);
                }

                if (isHorizontal) {
                    Vector3 left = Vector3.Lerp(corners[0], corners[1], 0.5f);
                    Vector3 right = Vector3.Lerp(corners[2], corners[3], 0.5f);
                    SetThumbPosition(Vector3.Lerp(left, right, isInverted ? 1f - value : value));
                } else {
                    // These offsets are applied after TransformPoint, so they are world units:
                    // subtracting bottomOffset raises the bottom corner by 0.18, and thumbOffset
                    // lowers the top corner by 0.14.
                    Vector3 thumbOffset = new Vector3(0, -0.14f, 0);
                    Vector3 bottomOffset = new Vector3(0, -0.18f, 0);
                    // Each end sits 40 percent of the way along its edge from the left corner.
                    // Value 0 puts the thumb at the bottom and 1 at the top, swapped when
                    // inverted.
                    Vector3 bottom = Vector3.Lerp(corners[0] - bottomOffset, corners[3], 0.4f);
                    Vector3 top = Vector3.Lerp(corners[1] + thumbOffset, corners[2], 0.4f);
                    SetThumbPosition(Vector3.Lerp(bottom, top, isInverted ? 1f - value : value));
                }
            }
        }
    }
}
