// Stand-in for the publisher's cross-promotion component that fills the "more games" panel with a list
// fetched from the publisher's service. The service is not reachable here, so it only logs.
using UnityEngine;

public class LoadMoreGames : MonoBehaviour
{
	public void LoadGameList()
	{
		Debug.Log("LoadMoreGames.LoadGameList(): the more-games service is not available here.");
	}

	public void ClearList()
	{
		Debug.Log("LoadMoreGames.ClearList()");
	}
}
