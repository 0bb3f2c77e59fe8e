// Stand-in for the GUI package's panel-changing button (UIBtnChangePanel): a press also brings in the
// named panel through its panel manager.
public class UIBtnChangePanel : UIButton
{
	public UIPanelManager panelManager;
	public string changeToPanel = "";

	public override void Press()
	{
		if (controlState == CONTROL_STATE.DISABLED)
			return;
		base.Press();
		panelManager.BringIn(changeToPanel);
	}
}
