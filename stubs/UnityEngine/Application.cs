// Stand-in for the Unity engine's Application: deferred level loads, quit, and the persistent data folder.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Loads the level at the end of the frame.</summary>
		public static void LoadLevel(int index) { EngineHost.RequestLoad(index); }
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		/// <summary>Sends OnApplicationQuit and sets EngineHost.QuitRequested.</summary>
		public static void Quit() { EngineHost.Quit(); }

		/// <summary>The GAME_PERSISTENT_DATA_PATH environment variable, else a "persistent" folder under the current directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = System.Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
				if (!string.IsNullOrEmpty(path))
					return path;
				path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
