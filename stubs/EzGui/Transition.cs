// Stand-in for the GUI package's transition base type: something that can be started.
// (TutorialOverlay declares its panel transition with this type.)
public abstract class Transition
{
	public abstract void Start();
}
