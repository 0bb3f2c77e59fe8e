// Stand-in for the GUI package's list item container (UIListItemContainer): a list item whose
// content is its child objects. Derives from UIListItem so every list accessor can return UIListItem.
public class UIListItemContainer : UIListItem
{
}
