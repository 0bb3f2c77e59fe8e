// Stand-in for the GUI package's drag-and-drop interface: only the data a control carries is used.
public interface IEZDragDrop
{
	object Data { get; }
}
