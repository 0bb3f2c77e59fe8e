// Stand-in for the save package's master (SaveGameMaster): profiles are folders and slots are JSON files
// under Application.persistentDataPath/SaveGames. A save holds the loaded scene's name and, per script
// component in the scene and on kept objects (found by object path, type and order), its public fields
// and public read-write properties of types number, bool, string, enum, Vector2, Vector3, Quaternion
// and arrays of them. Loading loads that scene and writes the values back after Awake, before Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

public class SaveGameMaster
{
	public static SaveGameMaster instance = new SaveGameMaster();

	/// <summary>Vectors and quaternions as their x, y, z (and w) fields.</summary>
	private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
	{
		IncludeFields = true,
		IgnoreReadOnlyProperties = true,
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		WriteIndented = true
	};
	private static JsonArray s_PendingLoad;

	#region profiles and slots

	private static string ProfilesFolder
	{
		get { return Path.Combine(Application.persistentDataPath, "SaveGames"); }
	}

	private static string SlotFile(string profile, int slot)
	{
		return Path.Combine(ProfilesFolder, profile, "slot" + slot + ".json");
	}

	public static void CreateProfile(string profile)
	{
		Directory.CreateDirectory(Path.Combine(ProfilesFolder, profile));
	}

	public static string[] GetProfiles()
	{
		if (!Directory.Exists(ProfilesFolder))
			return new string[0];
		string[] folders = Directory.GetDirectories(ProfilesFolder);
		for (int i = 0; i < folders.Length; i++)
			folders[i] = Path.GetFileName(folders[i]);
		return folders;
	}

	/// <summary>Save, Load and the slot calls all name their profile, so nothing depends on the active one.</summary>
	public static void SetActiveProfile(string profile)
	{
	}

	public static bool SaveGameExists(string profile, int slot)
	{
		return File.Exists(SlotFile(profile, slot));
	}

	public static void ClearSaveGame(string profile, int slot)
	{
		if (File.Exists(SlotFile(profile, slot)))
			File.Delete(SlotFile(profile, slot));
	}

	#endregion

	#region save and load

	public void Save(string profile, int slot, string name)
	{
		JsonArray components = new JsonArray();
		foreach (KeyValuePair<string, MonoBehaviour> entry in LiveScripts())
		{
			JsonObject values = new JsonObject();
			foreach (MemberInfo member in SavedMembers(entry.Value.GetType()))
			{
				FieldInfo field = member as FieldInfo;
				object value = field != null ? field.GetValue(entry.Value) : ((PropertyInfo)member).GetValue(entry.Value);
				values[member.Name] = JsonSerializer.SerializeToNode(value, MemberType(member), s_Options);
			}
			if (values.Count > 0)
				components.Add(new JsonObject { ["key"] = entry.Key, ["values"] = values });
		}
		JsonObject root = new JsonObject
		{
			["name"] = name,
			["scene"] = EngineHost.LoadedSceneName,
			["components"] = components
		};
		Directory.CreateDirectory(Path.GetDirectoryName(SlotFile(profile, slot)));
		File.WriteAllText(SlotFile(profile, slot), root.ToJsonString(s_Options));
	}

	/// <summary>Loads the saved scene (at the end of the frame, as Application.LoadLevel does) and restores the values into it.</summary>
	public void Load(string profile, int slot)
	{
		JsonObject root = JsonNode.Parse(File.ReadAllText(SlotFile(profile, slot))).AsObject();
		s_PendingLoad = root["components"].AsArray();
		EngineHost.SceneBuilt -= RestorePending;
		EngineHost.SceneBuilt += RestorePending;
		Application.LoadLevel((string)root["scene"]);
	}

	private static void RestorePending()
	{
		EngineHost.SceneBuilt -= RestorePending;
		Dictionary<string, MonoBehaviour> live = LiveScripts();
		foreach (JsonNode record in s_PendingLoad)
		{
			MonoBehaviour script;
			if (!live.TryGetValue((string)record["key"], out script))
				continue;
			Type type = script.GetType();
			foreach (KeyValuePair<string, JsonNode> entry in record["values"].AsObject())
			{
				MemberInfo member = (MemberInfo)type.GetField(entry.Key) ?? type.GetProperty(entry.Key);
				object value = entry.Value.Deserialize(MemberType(member), s_Options);
				if (member is FieldInfo)
					((FieldInfo)member).SetValue(script, value);
				else
					((PropertyInfo)member).SetValue(script, value);
			}
		}
		s_PendingLoad = null;
	}

	#endregion

	#region scene walk and members

	/// <summary>Every script on a live object, keyed "object path|type|n" (n counts equal path and type).</summary>
	private static Dictionary<string, MonoBehaviour> LiveScripts()
	{
		Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
			{
				string baseKey = path + "|" + c.GetType().FullName + "|";
				int n = 0;
				while (scripts.ContainsKey(baseKey + n))
					n++;
				scripts[baseKey + n] = (MonoBehaviour)c;
			}
		}
		return scripts;
	}

	/// <summary>Public instance fields (not readonly) and public read-write properties of saved types, declared by scripts.</summary>
	private static List<MemberInfo> SavedMembers(Type type)
	{
		List<MemberInfo> members = new List<MemberInfo>();
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (!f.IsInitOnly && IsScriptMember(f) && IsSaved(f.FieldType))
				members.Add(f);
		foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			if (p.GetGetMethod() != null && p.GetSetMethod() != null && IsScriptMember(p) && IsSaved(p.PropertyType))
				members.Add(p);
		return members;
	}

	private static bool IsScriptMember(MemberInfo member)
	{
		return typeof(MonoBehaviour).IsAssignableFrom(member.DeclaringType) && member.DeclaringType != typeof(MonoBehaviour);
	}

	private static Type MemberType(MemberInfo member)
	{
		FieldInfo field = member as FieldInfo;
		return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
	}

	/// <summary>Numbers (enums too), bools, strings, vectors, quaternions and arrays of them.</summary>
	private static bool IsSaved(Type type)
	{
		if (type.IsArray)
			type = type.GetElementType();
		if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion))
			return true;
		TypeCode code = Type.GetTypeCode(type);
		return code == TypeCode.String || code == TypeCode.Boolean || (code >= TypeCode.SByte && code <= TypeCode.Decimal);
	}

	#endregion
}
