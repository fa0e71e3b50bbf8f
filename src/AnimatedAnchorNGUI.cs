using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAnchorNGUI : MonoBehaviour
{	
	public float AnchorLeft = 0.0f;
	public float AnchorRight = 0.0f;
	public float AnchorTop = 0.0f;
	public float AnchorBottom = 0.0f;
	UI2DSprite _object = null;
	// Use this for initialization
	void Awake ()
	{
		_object = gameObject.GetComponent<UI2DSprite>();
		LateUpdate();
    }
	
	// This function will mimic Anchor StartUp function to ensure that UI follows the target at every frame.
	void LateUpdate()
	{
		if (_object != null)
        {
			_object.leftAnchor.Set(AnchorLeft,0.0f);
			_object.rightAnchor.Set(AnchorRight,0.0f);
			_object.topAnchor.Set(AnchorTop,0.0f);
			_object.bottomAnchor.Set(AnchorBottom,0.0f);
			_object.Update();
        }
	}
}
