// Stand-in for NGUI's UILabel: a widget that shows a text. Nothing is drawn; the label holds its text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value)
				return;
			mText = value ?? "";
			MarkAsChanged();
		}
	}
}
