// Stand-in for the Unity engine's Resources and TextAsset: text assets read from Resources/<name>.txt beside the game.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>For typeof(TextAsset): the file Resources/&lt;name&gt;.txt in AppContext.BaseDirectory, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance != typeof(TextAsset))
				return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file))
				return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}

	public class TextAsset : Object
	{
		private string m_Text;
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}
}
