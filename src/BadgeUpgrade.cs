using UnityEngine;

/// <summary>
/// This is attached to the 'PackedSprite' component on the prefab 'TowerBadge'
/// that it accesses with method 'GetComponent'.
/// Represents a little picture/badge above the Tower that shows to the player
/// if the specified upgrade is already done or not.
/// </summary>
public class BadgeUpgrade : MonoBehaviour
{
    /// <summary>
    /// Frame indices into animations[0] of the PackedSprite. They must match the order of that
    /// animation's frames.
    /// </summary>
    private readonly int FrameOutput1 = 0;
    private readonly int FrameOutput2 = 1;
    private readonly int FrameAttack1 = 2;
    private readonly int FrameAttack2 = 3;
    private readonly int FrameRange1 = 4;
    private readonly int FrameRange2 = 5;
    private PackedSprite m_SpriteBadge;
    private Camera m_Camera;

    private void Awake()
    {
        // The main camera is read once, so a later change of main camera is not picked up.
        m_Camera = Camera.mainCamera;
        m_SpriteBadge = GetComponent<PackedSprite>();
    }

    private void Update()
    {
        // Matches the camera's rotation instead of pointing at the camera's position, so every
        // badge stays parallel to the view plane.
        transform.LookAt(transform.position + (m_Camera.transform.rotation * Vector3.forward),
                         m_Camera.transform.rotation * Vector3.up);
    }

    public void SetUpgradeIcon(TowerUpgrade towerUpgrade)
    {
        // Upgrade values not listed here leave the current UVs unchanged.
        switch (towerUpgrade) {
            case TowerUpgrade.Output_Level1:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameOutput1).uvs);
                break;

            case TowerUpgrade.Output_Level2:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameOutput2).uvs);
                break;

            case TowerUpgrade.Attack_Level1:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameAttack1).uvs);
                break;

            case TowerUpgrade.Attack_Level2:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameAttack2).uvs);
                break;

            case TowerUpgrade.Range_Level1:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameRange1).uvs);
                break;

            case TowerUpgrade.Range_Level2:
                m_SpriteBadge.SetUVs(m_SpriteBadge.animations[0].GetFrame(FrameRange2).uvs);
                break;

        }
    }
}
