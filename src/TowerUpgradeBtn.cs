/*
 * Drives one upgrade button in a tower panel, which has an icon, a cost label and a callback, and
 * shows it in either an enabled or a disabled look. Awake finds the Icon, Button and TxtValue
 * children. The SetLevel and DisableLevel methods then pick the icon animation (IndexLevel1 or
 * IndexLevel2), write the cost text, and store or clear the callback that OnButtonSelect runs.
 * None of them does anything unless all three children were found. TopLeft and BottomRight give
 * the button's corners offset by this object's position.
 */
using UnityEngine;

public class TowerUpgradeBtn : MonoBehaviour 
{
    /// <summary>
    /// Returns zero while the object is inactive, so a hidden button's region collapses to the
    /// origin.
    /// </summary>
    public Vector3 TopLeft
    {
        get
        {
            if(gameObject.active)
            {
                return m_Button.TopLeft + transform.position;
            }

            return Vector3.zero;
        }
    }

    public Vector3 BottomRight
    {
        get
        {
            if(gameObject.active)
            {
                return m_Button.BottomRight + transform.position;
            }

            return Vector3.zero;
        }
    }

    private UIButton m_Button = null;
    private PackedSprite m_IconUpgrade = null;
    private SpriteText m_TxtCost = null;
    /// <summary>
    /// Animation index chosen by the latest Set or Disable call. Frame 0 of it is the enabled look
    /// and frame 1 the disabled look.
    /// </summary>
    private int m_AnimIndex = 0;

    private TowerUpgradeDelegate UpgradeTower = null;

    public int IndexLevel1 = 0;
    public int IndexLevel2 = 0;

    private void Awake()
    {
        GameObject objIcon = transform.FindChild("Icon").gameObject;
        m_IconUpgrade = objIcon.GetComponent<PackedSprite>();

        GameObject objButton = transform.FindChild("Button").gameObject;
        m_Button = objButton.GetComponent(typeof(UIButton)) as UIButton;

        GameObject objCost = transform.FindChild("TxtValue").gameObject;
        m_TxtCost = objCost.GetComponent<SpriteText>();
    }

    /// <summary>
    /// Disabled levels store a null callback, so pressing one only logs a warning.
    /// </summary>
    private void OnButtonSelect()
    {
        if(UpgradeTower != null)
        {
            UpgradeTower();
        }
        else
        {
            Debug.LogWarning("TowerUpgradeBtn.OnButtonSelect() UpgradeTower cannot be null.");
        }
    }

    /// <summary>
    /// Playing and then pausing at once freezes the icon on a single frame.
    /// </summary>
    private void SetFrame(int anim, int frame)
    {
        m_IconUpgrade.PlayAnim(anim, frame);
        m_IconUpgrade.PauseAnim();
    }

    private void SetButtonNormal()
    {
        SetFrame(m_AnimIndex, 0);
        m_Button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
    }

    private void SetButtonDisabled()
    {
        SetFrame(m_AnimIndex, 1);
        m_Button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
    }

    private bool IsAvailable()
    {
        if ((m_Button != null) &&
            (m_TxtCost != null) &&
            (m_IconUpgrade != null))
        {
            return true;
        }

        return false;
    }

    public void SetLevel1(uint cost, TowerUpgradeDelegate towerUpgradeDelegate)
    {
        if(IsAvailable())
        {
            m_AnimIndex = IndexLevel1;
            m_TxtCost.Text = cost.ToString();
            UpgradeTower = towerUpgradeDelegate;
            
            SetButtonNormal();
        }
    }

    public void SetLevel2(uint cost, TowerUpgradeDelegate towerUpgradeDelegate)
    {
        if(IsAvailable())
        {
            m_AnimIndex = IndexLevel2;
            m_TxtCost.Text = cost.ToString();
            UpgradeTower = towerUpgradeDelegate;
            
            SetButtonNormal();
        }
    }

    public void DisableLevel1(uint cost)
    {
        if(cost > 0)
        {
            DisableLevel(IndexLevel1, cost.ToString());
        }
        else
        {
            DisableLevel(IndexLevel2, string.Empty);
        }
    }

    /// <summary>
    /// A cost of zero blanks the label, which is how WeaponOptions shows a path that has no
    /// upgrades left.
    /// </summary>
    public void DisableLevel2(uint cost)
    {
        if(cost > 0)
        {
            DisableLevel(IndexLevel2, cost.ToString());
        }
        else
        {
            DisableLevel(IndexLevel2, string.Empty);
        }
    }

    /// <summary>
    /// Clearing the callback together with the disabled state keeps a press from upgrading
    /// anything.
    /// </summary>
    private void DisableLevel(int levelIndex, string cost)
    {
        if(IsAvailable())
        {
            m_AnimIndex = levelIndex;
            m_TxtCost.Text = cost;
            UpgradeTower = null;

            SetButtonDisabled();
        }
    }
}
