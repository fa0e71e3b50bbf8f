using UnityEngine;

public class UISliderCalvevel : UISlider {
    public override void ForceUpdate() {// не первая версия UISlider
        mIsDirty = false;
        if (mFG != null) {// край ползунка
            var tempWidget = mFG as UIBasicSprite;
            if (isHorizontal) {
                if (tempWidget != null && tempWidget.type == UIBasicSprite.Type.Filled) {
                    if (tempWidget.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                        tempWidget.fillDirection == UIBasicSprite.FillDirection.Vertical) {
                        tempWidget.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        tempWidget.invert = isInverted;
                    }
                    tempWidget.fillAmount = value;
                } else {
                    mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
                    mFG.enabled = value > 0.001f;
                }
            } else {
                if (tempWidget != null && tempWidget.type == UIBasicSprite.Type.Filled) {
                    if (tempWidget.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                        tempWidget.fillDirection == UIBasicSprite.FillDirection.Vertical) {
                        tempWidget.fillDirection = UIBasicSprite.FillDirection.Vertical;
                        tempWidget.invert = isInverted;
                    }
                    tempWidget.fillAmount = value;
                } else {
                    mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
                    mFG.enabled = value > 0.001f;
                }
            }
        }

        if (thumb != null) {// положение курсора
            if (mFG != null || mBG != null) {
                Vector3[] temp4 = (mFG != null) ? mFG.localCorners : mBG.localCorners;
                Vector4 temp5 = (mFG != null) ? mFG.border : mBG.border;

                temp4[0].x += temp5.x + 70f;
                temp4[1].x += temp5.x;
                temp4[2].x -= temp5.z + 70f;
                temp4[3].x -= temp5.z;

                temp4[0].y += temp5.y;
                temp4[1].y -= temp5.w;
                temp4[2].y -= temp5.w;
                temp4[3].y += temp5.y;

                Transform temp6 = mFG != null ? mFG.cachedTransform : mBG.cachedTransform;
                for (int i = 0; i < 4; i++) {
                    temp4[i] = temp6.TransformPoint(temp4[i]);
                }

                if (isHorizontal) {
                    Vector3 temp7 = Vector3.Lerp(temp4[0], temp4[1], 0.5f);
                    Vector3 temp8 = Vector3.Lerp(temp4[2], temp4[3], 0.5f);
                    SetThumbPosition(Vector3.Lerp(temp7, temp8, isInverted ? 1f - value : value));
                } else {
                    Vector3 tempThumbOffset = new Vector3(0, -0.14f, 0);
                    Vector3 tempBottomOffset = new Vector3(0, -0.18f, 0);
                    Vector3 temp1 = Vector3.Lerp(temp4[0] - tempBottomOffset, temp4[3], 0.4f);
                    Vector3 temp2 = Vector3.Lerp(temp4[1] + tempThumbOffset, temp4[2], 0.4f);
                    SetThumbPosition(Vector3.Lerp(temp1, temp2, isInverted ? 1f - value : value));
                }
            }
        }
    }
}
