// Stand-in for the GUI package's panel component (UIPanel); all behaviour is in UIPanelBase.
public class UIPanel : UIPanelBase
{
}
