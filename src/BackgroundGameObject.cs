/*
 * Component on the scene object that displays the background. On Awake it registers with
 * BackgroundManager, which then applies the current background to this object's UITexture.
 */
using UnityEngine;

public class BackgroundGameObject : MonoBehaviour
{
    UIWidget widget;
    UI2DSprite sprite;
    UITexture texture;

    void Awake()
    {
        widget = GetComponent<UIWidget>();
        sprite = GetComponent<UI2DSprite>();
        texture = GetComponent<UITexture>();

        BackgroundManager.SetBackgroundObject(this);
    }

    public UITexture GetTexture()
    {
        return texture;
    }
}
