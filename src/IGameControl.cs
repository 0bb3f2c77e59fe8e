using UnityEngine;

/// <summary>
/// One of the level's controllers, started by the GameManager either for a new level or from a
/// loaded save.
/// </summary>
public interface IGameControl
{
	void InitializeNew();
	void InitializeSaved();
	bool IsIntialized();
	void PrepareToSave();
	void PostInitializeSaved();
}
