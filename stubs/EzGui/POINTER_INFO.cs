// Stand-in for the GUI package's pointer record (POINTER_INFO): what input event reached a control.
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		PRESS,
		TAP,
		RELEASE,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
}
