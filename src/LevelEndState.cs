/// <summary>
/// How a level ended.
/// </summary>
public enum LevelEndState
{
	LevelComplete,
	LevelFailed,
	LevelQuit,
}
