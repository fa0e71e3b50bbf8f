using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAnchorNGUI : MonoBehaviour
{	
	public float AnchorLeft = 0.0f;
	public float AnchorRight = 0.0f;
	public float AnchorTop = 0.0f;
	public float AnchorBottom = 0.0f;
	UI2DSprite _sprite = null;
	// Use this for initialization
	void Awake ()
	{
		_sprite = gameObject.GetComponent<UI2DSprite>();
		LateUpdate();
    }
	
	// This function will mimic Anchor StartUp function to ensure that UI follows the target at every frame.
	void LateUpdate()
	{
		if (_sprite != null)
        {
			_sprite.leftAnchor.Set(AnchorLeft,0.0f);
			_sprite.rightAnchor.Set(AnchorRight,0.0f);
			_sprite.topAnchor.Set(AnchorTop,0.0f);
			_sprite.bottomAnchor.Set(AnchorBottom,0.0f);
			_sprite.Update();
        }
	}
}
