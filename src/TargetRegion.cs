using UnityEngine;

/// <summary>
/// Single highlight mesh reused for the placement preview and for the range display of a selected
/// tower.
/// </summary>
public class TargetRegion : MonoBehaviour
{
    public Material EnabledMaterial;
    public Material DisabledMaterial;
    public Material SelectedMaterial;

    private Renderer m_Renderer;

    /// <summary>
    /// Must run before any show or move call, since those all use m_Renderer.
    /// </summary>
    public void Initialize()
    {
        // Get the renderer component
        m_Renderer = gameObject.GetComponentInChildren(typeof(Renderer)) as Renderer;
        if (m_Renderer == null)
            Debug.LogError("TargetRegion.Initialize() : Cannot find renderer component in child.");
    }

    public void ShowPlaceHolder(Vector3 position, Quaternion orientation, Vector3 scale, bool isEnabled)
    {
        // Move the target region
        transform.position = position;
        transform.rotation = orientation;
        transform.localScale = scale;

        // Change material according to whether placable or not
        if (isEnabled)
            m_Renderer.sharedMaterial = EnabledMaterial;
        else
            m_Renderer.sharedMaterial = DisabledMaterial;

        // Show the target region
        gameObject.SetActiveRecursively(true);
    }

    public void ShowTargetRegion(Vector3 position, Quaternion orientation, Vector3 scale)
    {
        // Move the target region
        transform.position = position;
        transform.rotation = orientation;
        transform.localScale = scale;

        // Set special selected material
        m_Renderer.sharedMaterial = SelectedMaterial;

        // Show the target region
        gameObject.SetActiveRecursively(true);
    }

    public void ResizeTargetRegion(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Does not activate the object or change its scale, so it only has a visible effect after a
    /// show call.
    /// </summary>
    public void Move(Vector3 position, Quaternion orientation, bool isEnabled)
    {
        // Move the target region
        transform.position = position;
        transform.rotation = orientation;

        // Change material according to whether placable or not
        if (isEnabled)
            m_Renderer.sharedMaterial = EnabledMaterial;
        else
            m_Renderer.sharedMaterial = DisabledMaterial;
    }
}
