/*
 * Reads and writes whole text files named by a base name in the app's persistent data folder,
 * adding ".txt". Both methods catch exceptions and report success as a bool. The single instance
 * is created lazily by the first GetSingleton call.
 */
using UnityEngine;
using System;
using System.IO;

public class FileUtility {

	#region constructor
	private FileUtility() {}
	#endregion
	
	#region singleton methods
	private static FileUtility m_Instance = null;
	public static FileUtility GetSingleton()
	{
		if(m_Instance == null) {
			m_Instance = new FileUtility();
		}
		return m_Instance;
	}
	#endregion

	#region public methods
	
	public bool ReadTextFile(string filename, out string content, bool decrypt)
	{
		content = null;
		bool success = false;

		// For example, "save1" maps to persistentDataPath + "/save1.txt".
		string filepath = Application.persistentDataPath + "/" + filename + ".txt";
		// A missing file and a read error both return false with content left null.
		if(File.Exists(filepath)) {
			try {
				StreamReader strReader = new StreamReader(filepath);
				string strContents = strReader.ReadToEnd();
				strReader.Close();
				
				content = strContents;

				Debug.Log("FileUtility.ReadTextFile() loaded file: " + filename);
				success = true;
			}
			catch(Exception) 
			{
				success = false;
			}
		}

		return success;
	}
	
	public bool WriteTextFile(string filename, string content, bool encrypt)
	{
		bool success = false;
		string filepath = Application.persistentDataPath + "/" + filename + ".txt";

		try {
			// Passing false for append overwrites any existing file or creates a new one.
			StreamWriter strWriter = new StreamWriter(filepath, false);
			strWriter.Write(content);
			strWriter.Close();
			
			Debug.Log("FileUtility.WriteTextFile() Writing to file '" + filename + "' Success.");
			success = true;
		}
		catch(Exception ex) {
			Debug.LogWarning("FileUtility.WriteTextFile() Error writing to file '" + filename + "': " + ex.Message);
			success = false;
		}
		
		return success;
	}
	#endregion
}
