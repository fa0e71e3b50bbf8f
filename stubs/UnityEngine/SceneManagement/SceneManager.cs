// Stand-in for UnityEngine.SceneManagement: the scenes in build order and their loading. The host
// program gives the table of scene names and a builder that makes a scene's root objects. A load
// happens at the end of the frame: every root object not kept by DontDestroyOnLoad is destroyed,
// the new scene is built, and every script gets OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>The scene names in build order, set by the host.</summary>
		public static List<string> BuildScenes = new List<string>();
		/// <summary>Builds the named scene's root objects; set by the host.</summary>
		public static Action<string> Builder;

		static Scene active = new Scene { buildIndex = -1, name = "" };
		static int pending = -1;
		static AsyncOperation pendingOperation;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string name) { LoadScene(IndexOf(name)); }
		public static void LoadScene(int index)
		{
			Request(index);
		}

		public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(IndexOf(name)); }
		public static AsyncOperation LoadSceneAsync(int index)
		{
			Request(index);
			return pendingOperation;
		}

		static void Request(int index)
		{
			if (index < 0 || index >= BuildScenes.Count)
			{
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build settings");
				return;
			}
			pending = index;
			pendingOperation = new AsyncOperation();
		}

		static int IndexOf(string name)
		{
			int i = BuildScenes.IndexOf(name);
			if (i < 0)
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		/// <summary>Loads the requested scene at once; the PlayerLoop calls it at the end of a frame.</summary>
		public static void LoadPending()
		{
			if (pending < 0)
				return;
			int index = pending;
			var op = pendingOperation;
			pending = -1;
			PlayerLoop.DestroyScene();
			active = new Scene { buildIndex = index, name = BuildScenes[index] };
			if (Builder != null)
				Builder(BuildScenes[index]);
			op.isDone = true;
			PlayerLoop.Broadcast("OnLevelWasLoaded", index);
		}
	}
}
