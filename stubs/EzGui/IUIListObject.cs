// Stand-in for the GUI package's list item interface (IUIListObject).
public interface IUIListObject : IEZDragDrop
{
}
