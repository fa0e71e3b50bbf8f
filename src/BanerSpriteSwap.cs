/*
 * Rotates banner sprites every 60 seconds. Tapping the parent opens a store page for the URL entry
 * at the same index as the sprite shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BanerSpriteSwap : MonoBehaviour
{
	public Sprite[] SpriteList;
	private UI2DSprite sprite;
	public String[] URL;
	private int ImageIndex;
	private int imageLength;

	void Start()
	{
		sprite = GetComponent<UI2DSprite>();
		UIEventListener.Get(sprite.parent.gameObject).onClick = Click;
		imageLength = SpriteList.Length;
		StartCoroutine(Swap());
	}

	IEnumerator Swap()
	{
		while (true)
		{
			// The index advances before the sprite is shown, so the first sprite shown is index 1.
			// For example, with three sprites the order is 1, 2, 0, 1.
			if (ImageIndex < imageLength - 1)
			{
				ImageIndex++;
			}
			else
			{
				ImageIndex = 0;
			}
			sprite.sprite2D = SpriteList[ImageIndex];
			yield return new WaitForSeconds(60f);
		}
	}

	private void Click(GameObject sender)
	{
		Application.OpenURL("market://details?id=" + URL[ImageIndex]);
	}
}
