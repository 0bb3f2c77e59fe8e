// Stand-in for the save package's scene component (SaveGameManager): its presence in the scene says
// that saving is available; the saving itself is SaveGameMaster's.
using UnityEngine;

public class SaveGameManager : MonoBehaviour
{
	/// <summary>True when a live object (active or not, kept or not) holds a SaveGameManager.</summary>
	public static bool Exists()
	{
		foreach (GameObject go in EngineHost.AllGameObjects())
			if (go.GetComponent<SaveGameManager>() != null)
				return true;
		return false;
	}
}
