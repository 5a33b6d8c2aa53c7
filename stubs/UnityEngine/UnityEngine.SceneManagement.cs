// Stand-in for Unity's scene loading (part of the engine stand-in, see UnityEngine.cs): a scene is
// built by a builder that the host registers under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static string requested;

		/// <summary>
		/// Host: the builder that creates the named scene's objects.
		/// </summary>
		public static void RegisterScene(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		/// <summary>
		/// At the end of the frame every object is destroyed and the named scene is built; statics stay.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			requested = sceneName;
		}

		internal static void LoadRequested()
		{
			if (requested != null)
			{
				string sceneName = requested;
				requested = null;
				Application.Clear();
				builders[sceneName]();
			}
		}
	}
}
