// Stand-in for Unity's immediate-mode UnityEngine.GUI: nothing is drawn; the texts of the current
// frame's Label and Box calls are kept, in call order, for the host's screen print.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> texts = new List<string>();
		static int frame = -1;

		/// <summary>The texts that GUI calls showed in this frame.</summary>
		public static IList<string> Texts { get { return frame == Time.frameCount ? texts.AsReadOnly() : new List<string>().AsReadOnly(); } }

		public static void Label(Rect position, string text) { Show(text); }
		public static void Box(Rect position, string text) { Show(text); }

		static void Show(string text)
		{
			if (frame != Time.frameCount)
			{
				texts.Clear();
				frame = Time.frameCount;
			}
			texts.Add(text);
		}
	}
}
