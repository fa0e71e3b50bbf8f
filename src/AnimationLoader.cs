using UnityEngine;

public class AnimationLoader : MonoBehaviour
{
	private string animationName = "ShowcaseHideWithoutButtons";

	private void Start()
	{
		LoadAnimation(animationName);
	}

	private void LoadAnimation(string animationName)
	{
		AnimationClip clip = Resources.Load("Animations/" + animationName) as AnimationClip;
		if (clip != null)
		{
			GetComponent<Animation>().AddClip(clip, animationName);	
		}
	}
}
