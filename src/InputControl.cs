/*
 * Turns single-finger touches into either globe orbiting or tower placement, using a small state
 * machine that follows the GUI's tower button selection. Each Update first syncs that state with
 * GuiControl and then reacts to the phase of the first touch. While a tower button is selected, a
 * touch that begins drops a placeholder on the surface, moves slide it, and lifting the finger
 * builds the tower and clears the selection. With no button selected, moves past a small threshold
 * rotate the camera pivot, and a release that was not a drag and lies outside the GUI button
 * regions is passed on as a world tap. Placeholder moves reach FixedUpdate through a flag, and all
 * surface positions come from one layer-masked raycast.
 */
using UnityEngine;

public class InputControl : MonoBehaviour, IGameControl, IPausable
{
    /// <summary>
    /// Null means free orbiting, TowerButtonSelect means a button is selected but nothing is placed
    /// yet, and SetPlaceHolder means the current touch owns a placeholder until it ends.
    /// </summary>
    private enum TouchState
    {
        Null,
        SetPlaceHolder,
        TowerButtonSelect
    };

    /// <summary>
    /// Set in Awake, so GetSingleton logs an error and returns null if it is called before that.
    /// </summary>
    private static InputControl m_Instance = null;

    public static InputControl GetSingleton()
    {
        if (m_Instance == null)
        {
            Debug.LogError("InputControl.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
        }

        return m_Instance;
    }

    /// <summary>
    /// A drag across the full screen width gives an angle of 110, and half the width gives 55,
    /// whatever the resolution.
    /// </summary>
    private readonly float AngleMultiplier = 110f;
    /// <summary>
    /// Distance in screen pixels from the touch start that turns a touch into a drag. It also
    /// decides at release whether the touch counts as a tap.
    /// </summary>
    private readonly float DragThreshold = 8f;

    private bool m_IsInitialized;

    /// <summary>
    /// Moved up to the drag end after every rotation step, so each step rotates only by the
    /// movement since the previous one.
    /// </summary>
    private Vector3 m_DragStart = Vector3.zero;
    private Vector3 m_DragEnd = Vector3.zero;

    private TouchState m_TouchState = TouchState.Null;
    private bool m_IsDrag = false;
    private bool m_IsGamePaused = false;

    private Vector3 m_TouchPoint = Vector3.zero;
    /// <summary>
    /// Fixed when the touch begins and used only for the drag threshold test.
    /// </summary>
    private Vector3 m_TouchStart = Vector3.zero;

    /// <summary>
    /// Set in Update and consumed in FixedUpdate, which does the raycast for the placeholder.
    /// </summary>
    private bool m_IsPlacingObject = false;

    
    #region IGameControl Implementation
    /// <summary>
    /// Resets placement and drag bookkeeping and registers with the level manager so pause and
    /// resume calls reach this component.
    /// </summary>
    public void InitializeNew()
    {
        m_DragStart = Vector3.zero;
        m_DragEnd = Vector3.zero;

        m_TouchState = TouchState.Null;
        m_IsPlacingObject = false;

        RegisterObject();

        m_IsInitialized = true;
    }

    /// <summary>
    /// A saved game carries no input state, so loading one starts input exactly like a new game.
    /// </summary>
    public void InitializeSaved()
    {
        InitializeNew();
    }

    public bool IsIntialized()
    {
        return m_IsInitialized;
    }

    /// <summary>
    /// Input state is transient, so there is nothing to save or restore afterwards.
    /// </summary>
    public void PrepareToSave()
    {
    }

    public void PostInitializeSaved()
    {
    }
    #endregion

    #region IPausable Implementation
    public void OnPauseGame()
    {
        m_IsGamePaused = true;
    }

    public void OnResumeGame()
    {
        m_IsGamePaused = false;
    }

    public void RegisterObject()
    {
        LevelManager.GetSingleton().RegisterPausableObject(this);
    }
    #endregion

    // Use this for initialization
    private void Awake()
    {
        m_Instance = this;
    }

    // Update is called once per frame
    private void Update()
    {
        // Returning before the Escape check means Escape cannot request another pause while the
        // game is already paused.
        if (m_IsGamePaused)
        {
            /// game is paused, no touch input control
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GuiControl.GetSingleton().OnGamePaused();
        }

        // Only Null and TowerButtonSelect follow the GUI selection. SetPlaceHolder is left alone
        // until the touch ends, so a placement under way is not cut off.
        if (m_TouchState == TouchState.Null)
        {
            if (GuiControl.GetSingleton().IsAnyTowerButtonSelected)
            {
                m_TouchState = TouchState.TowerButtonSelect;
            }
        }
        else if (m_TouchState == TouchState.TowerButtonSelect)
        {
            if (!GuiControl.GetSingleton().IsAnyTowerButtonSelected)
            {
                m_TouchState = TouchState.Null;
            }
        }

        // Only the first touch is read; other fingers are ignored.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            m_TouchPoint = touch.position;

            if (touch.phase == TouchPhase.Began)
            {
                // A selected button plus a surface hit starts placement. If SetPlaceHolder refuses
                // or the ray misses, the selection is dropped and the touch falls back to
                // orbiting.
                if (m_TouchState == TouchState.TowerButtonSelect)
                {
                    /// if a tower button is selected
                    Vector3 posWorld;
                    if (GetScreenToSurfaceHitPosition(m_TouchPoint, out posWorld))
                    {
                        if (GuiControl.GetSingleton().SetPlaceHolder(posWorld))
                        {
                            m_TouchState = TouchState.SetPlaceHolder;
                        }
                        else
                        {
                            /// type of tower is not purchasable
                            GuiControl.GetSingleton().DeselectSelection();
                            m_TouchState = TouchState.Null;
                        }
                    }
                    else
                    {
                        /// didn't hit the surface
                        GuiControl.GetSingleton().DeselectSelection();
                        m_TouchState = TouchState.Null;
                    }
                }

                // Runs for every new touch whatever the state, so drag detection always starts
                // fresh.
                m_DragStart = m_TouchPoint;
                m_TouchStart = m_TouchPoint;
                m_IsDrag = false;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (m_TouchState == TouchState.SetPlaceHolder)
                {
                    /// this is to set placeholder to surface point in fixed update phase
                    m_IsPlacingObject = true;
                }
                else if (m_TouchState == TouchState.Null)
                {
                    /// rotate the earth
                    m_DragEnd = m_TouchPoint;

                    // Distance is measured from the touch start, not the last step. For example, a
                    // start at (100,100) and a move to (105,104) gives about 6.4, so nothing
                    // rotates. A later move to (108,106) gives 10, which rotates from (100,100)
                    // and latches m_IsDrag, so every move after that rotates.
                    float deltaDrag = Vector3.Distance(m_TouchStart, m_DragEnd);
                    if(m_IsDrag || deltaDrag > DragThreshold)
                    {
                        RotateRelativeToDrag();

                        m_DragStart = m_DragEnd;
                        m_IsDrag = true;
                    }
                    else
                    {
                        m_IsDrag = false;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // The tower is built only if the release point still hits the surface, but the
                // selection is cleared either way.
                if (m_TouchState == TouchState.SetPlaceHolder)
                {
                    /// create tower and deselect the button
                    Vector3 pos;
                    if(GetScreenToSurfaceHitPosition(m_TouchPoint, out pos))
                    {
                        GuiControl.GetSingleton().AddTowerOnMap(pos);
                    }

                    GuiControl.GetSingleton().DeselectSelection();
                    m_TouchState = TouchState.Null;
                }
                else if (m_TouchState == TouchState.Null)
                {
                    // A release counts as a tap only if it never became a drag and did not land on
                    // the tower buttons or tower options panel, which handle their own touches.
                    if (!m_IsDrag &&
                        !GuiControl.GetSingleton().IsInsideTowerButtonRegion(m_TouchPoint) &&
                        !GuiControl.GetSingleton().IsInsideTowerOptionsRegion(m_TouchPoint))
                    {
                        /// show tower options
                        GuiControl.GetSingleton().TestWorldObjectHit(m_TouchPoint);
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if(m_IsPlacingObject)
        {
            // Only a Moved touch during placement sets it. It is cleared here, not every Update,
            // so a move on a frame without a physics step still reaches the placeholder.
            m_IsPlacingObject = false;
            Vector3 posSurface;
            if(GetScreenToSurfaceHitPosition(m_TouchPoint, out posSurface))
            {
                GuiControl.GetSingleton().MovePlaceHolder(posSurface);
            }
        }
    }

    /// <summary>
    /// The screen drag vector is crossed with the screen normal to get the axis perpendicular to
    /// the drag, and its screen x and y are mapped to world x and z. For example, a drag along +x
    /// gives a cross of (0,1,0), which becomes the world axis (0,0,1). The angle scales with drag
    /// length over screen width.
    /// </summary>
    private void RotateRelativeToDrag()
    {
        // Equal points would give a zero direction and therefore a zero axis, so the rotation is
        // skipped.
        if (m_DragEnd != m_DragStart)
        {
            Vector3 drag = m_DragEnd - m_DragStart;
            float magnitude = drag.magnitude;

            Vector3 dragDir = drag.normalized;

            Vector3 zAxis = new Vector3(0.0f, 0.0f, 1.0f);
            Vector3 axis = Vector3.Cross(zAxis, dragDir);
            axis.Normalize();

            Vector3 base2DAxis = new Vector3(axis.x, 0.0f, axis.y);

            float angle = magnitude / Screen.width * AngleMultiplier;

            CameraControl.GetSingleton().RotatePivot(base2DAxis, angle);
        }
    }

    /// <summary>
    /// Projects the drag start and end onto the surface and rotates the pivot so that one hit point
    /// maps to the other. A point that misses stays zero and cancels the rotation, and the drag
    /// points are reset afterwards.
    /// </summary>
    private void RotateAbsoluteToDrag()
    {
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;

        Ray ray;
        RaycastHit hit;

        // Same mask as GetScreenToSurfaceHitPosition, so both raycast against the same surface.
        LayerMask layerMask = 256;
        ray = Camera.main.ScreenPointToRay(m_DragStart);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
        {
            v1 = hit.point;
        }

        ray = Camera.main.ScreenPointToRay(m_DragEnd);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
        {
            v2 = hit.point;
        }

        Vector3 axis;
        float angle;
        if (v1 != Vector3.zero && v2 != Vector3.zero && GetWorldRotation(v1, v2, out axis, out angle))
        {
            CameraControl.GetSingleton().RotatePivot(axis, angle);
        }

        m_DragStart = Vector3.zero;
        m_DragEnd = Vector3.zero;
    }

    /// <summary>
    /// Casts a ray from the main camera through the screen point with unlimited distance, filtered
    /// by the layer mask. On a miss the output is zero and the result is false.
    /// </summary>
    private bool GetScreenToSurfaceHitPosition(Vector3 screenPosition, out Vector3 worldPosition)
    {
        worldPosition = Vector3.zero;

        Ray ray;
        RaycastHit hit;
        LayerMask layerMask = 256;
        ray = Camera.main.ScreenPointToRay(screenPosition);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
        {
            worldPosition = hit.point;
            return true;
        }

        return false;
    }

    /// <summary>
    /// A chord of length d on a sphere of radius r spans a central angle of 2·asin(d/(2r)). For
    /// example, r = 10 and d = 10 give asin(0.5) = 30°, so the angle is 60°. The axis is the
    /// normalized cross product of the two radii from the earth origin, and identical points return
    /// false with a zero axis and zero angle.
    /// </summary>
    private bool GetWorldRotation(Vector3 start, Vector3 end, out Vector3 axis, out float angle)
    {
        /// reference: http://www.youtube.com/watch?v=GpDsYo9tMPg
        axis = Vector3.zero;
        angle = 0f;

        if (start != end)
        {
            /// drag line
            Vector3 d = end - start;

            float radius = EarthControl.GetSingleton().GetRadius();
            float theta = Mathf.Asin(d.magnitude / (2f * radius));

            theta = 2f * theta;

            angle = theta * Mathf.Rad2Deg;

            /// data is accurate only when the earth is at origin
            Vector3 earthOrigin = EarthControl.GetSingleton().GetOrigin();
	
	        /// radial line from top to start
	        Vector3 r1 = start - earthOrigin;

	        /// radial line from top to end
	        Vector3 r2 = end - earthOrigin;

	        /// cross vector between two radial lines
	        Vector3 tempAxis = Vector3.Cross(r2, r1);
	        tempAxis.Normalize();

            axis = tempAxis;

            return true;
        }

        return false;
    }
}
