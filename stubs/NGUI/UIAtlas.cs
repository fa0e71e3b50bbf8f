// Stand-in for NGUI's UIAtlas and UISpriteData: an atlas is a material whose texture holds many
// sprites, each a named rectangle of it in pixels.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;

	public void SetRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		return mSprites.Find(s => s.name == name);
	}

	/// <summary>The sprite list changed: every sprite that shows this atlas is marked as changed.</summary>
	public void MarkSpriteListAsChanged()
	{
		foreach (var sprite in FindObjectsOfType<UISprite>())
			if (sprite.atlas == this)
				sprite.MarkAsChanged();
	}
}
