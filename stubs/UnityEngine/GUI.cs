// Stand-in for Unity's immediate-mode UnityEngine.GUI: nothing is drawn; the texts of the last
// frame's Label and Box calls are kept, in call order, for the host's screen print.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> texts = new List<string>();

		/// <summary>The texts that the last frame's OnGUI calls showed.</summary>
		public static IList<string> Texts { get { return texts.AsReadOnly(); } }

		internal static void BeginFrame() { texts.Clear(); }

		public static void Label(Rect position, string text) { Show(text); }
		public static void Box(Rect position, string text) { Show(text); }

		static void Show(string text) { texts.Add(text); }
	}
}
