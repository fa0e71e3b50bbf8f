/*
 * Returns a copy of a button sprite state with a new pressed sprite.
 */
using UnityEngine.UI;
using UnityEngine;

public class SpriteStateChanger
{
	public SpriteStateChanger ()
	{
	}

	public static SpriteState changeSpriteState( SpriteState st, Sprite sprite ){
		st.pressedSprite = sprite;
		return st;
	}
}
