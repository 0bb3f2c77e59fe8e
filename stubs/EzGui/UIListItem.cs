// Stand-in for the GUI package's list item (UIListItem): a button that a scroll list holds.
public class UIListItem : UIButton, IUIListObject
{
}
