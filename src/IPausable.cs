using UnityEngine;

/// <summary>
/// An object of the level that stops while the game is paused. It registers itself with the
/// LevelManager, which calls OnPauseGame and OnResumeGame on every registered object.
/// </summary>
public interface IPausable
{
	void OnPauseGame();
	void OnResumeGame();
	void RegisterObject();
}
