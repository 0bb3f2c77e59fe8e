/*
 * Shows a timed sequence of tutorial hints in a panel and pauses the level while each one is on
 * screen. Start builds a queue from every Hint field greater than zero, in a fixed order, using
 * that field as the delay before the hint appears. Update adds up unpaused time while no hint is
 * showing and calls the current hint method once the delay has passed. That method sets the text
 * and brings in the panel, which pauses the game. OnSelectBackBtn dismisses the panel and loads
 * the next entry, while DismissHintOverlay and LoadNextHint do those two steps separately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialOverlay : MonoBehaviour
{
    private static TutorialOverlay m_Instance = null;
    /// <summary>
    /// Unlike the other singletons here, this one returns null before Awake without logging
    /// anything.
    /// </summary>
    public static TutorialOverlay GetSingleton() { return m_Instance; }

    private UIPanel m_PanelTutorial = null;
    private SpriteText m_TextHint = null;

    private Queue<HintElement> m_HintQueue = null;
    /// <summary>
    /// True from BringInPanel until DismissPanel, and it stops Update's timer while a hint is on
    /// screen.
    /// </summary>
    private bool m_IsHintDisplayed = false;
    private ShowHintDelegate ShowHintMethod = null;
    public bool IsDisplayingHint { get { return m_IsHintDisplayed; } }

    /// <summary>
    /// A TimeDelay of -1 together with a null ShowHintMethod means no hint is pending.
    /// </summary>
    public float TimeElapsed = 0.0f;
    public float TimeDelay = 0.0f;

    /// <summary>
    /// Counts the entries taken from the queue. The last entry taken is always the current hint.
    /// </summary>
    public int NextIndex = 0;

    #region Hints
    /// <summary>
    /// Each value is the delay in seconds before that hint. Zero or less leaves the hint out, and
    /// the delay is counted from the previous hint being shown, with time spent paused or on a hint
    /// not included.
    /// </summary>
    public float HintNavigation = -1.0f;

    public float HintTowerPlacement = -1.0f;
    public float HintMoreTowerPlacement = -1.0f;
    public float HintTowerStatDisplay = -1.0f;

    public float HintWaveTimeline = -1.0f;
    public float HintWaveFastForward = -1.0f;

    public float HintGeneratorPlacement = -1.0f;
    public float HintGeneratorBehavior = -1.0f;

    public float HintCollectCollectable = -1.0f;
    public float HintEnemyImmunity = -1.0f;

    public float HintTowerUpgrade = -1.0f;
    #endregion

    private void Awake()
    {
        m_Instance = this;

        Transform objPanel = transform.FindChild("Panel_Tutorial");
        if(objPanel != null)
        {
            m_PanelTutorial = objPanel.gameObject.GetComponent<UIPanel>();
        }
        else
        {
            Debug.LogError("TutorialOverlay.Awake() cannot find child object 'Panel_Tutorial'.");
        }
        
        Transform objText = transform.Find("Panel_Tutorial/TxtHint");
        if(objText != null)
        {
            m_TextHint = objText.gameObject.GetComponent<SpriteText>();
        }
        else
        {
            Debug.LogError("TutorialOverlay.Awake() canno find chid object 'Panel_Tutorial/TxtHint'.");
        }
    }

    // Use this for initialization
    private void Start()
    {
        m_HintQueue = new Queue<HintElement>();

        if(HintNavigation > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintNavigation, HintNavigation));
        }

        if(HintTowerPlacement > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintPlaceTowers, HintTowerPlacement));
        }

        if(HintMoreTowerPlacement > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintPlaceMoreTowers, HintMoreTowerPlacement));
        }

        if(HintTowerStatDisplay > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintTowerStatDisplay, HintTowerStatDisplay));
        }

        if(HintWaveTimeline > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintWaveTimeline, HintWaveTimeline));
        }

        if(HintWaveFastForward > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintWaveFastForward, HintWaveFastForward));
        }

        if(HintGeneratorPlacement > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintAddGenerators, HintGeneratorPlacement));
        }

        if(HintGeneratorBehavior > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintGeneratorStrategy, HintGeneratorBehavior));
        }

        if(HintCollectCollectable > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintCollectCollectable, HintCollectCollectable));
        }

        if(HintEnemyImmunity > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintEnemyImmunity, HintEnemyImmunity));
        }

        if(HintTowerUpgrade > 0.0f)
        {
            m_HintQueue.Enqueue(new HintElement(ShowHintTowerUpgrade, HintTowerUpgrade));
        }

        m_IsHintDisplayed = false;

        TimeElapsed = 0.0f;
        TimeDelay = -1.0f;
        ShowHintMethod = null;

        // Replays earlier progress: with NextIndex 2, the first two entries are dequeued and the
        // second becomes current again, which is the same state InvokeNextInQueue leaves after two
        // calls. NextIndex must not exceed the number of enabled hints, because Dequeue throws on
        // an empty queue.
        if(NextIndex > 0)
        {
            for(int i = 0; i < NextIndex; i++)
            {
                HintElement el = m_HintQueue.Dequeue();
                ShowHintMethod = el.ShowHintMethod;
                TimeDelay = el.TimeDelay;
            }
        }
        else
        {
            InvokeNextInQueue();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if(!LevelManager.GetSingleton().IsPaused && !m_IsHintDisplayed)
        {
            TimeElapsed += Time.deltaTime;
            // TimeElapsed is reset once the hint fires, so the next hint's delay starts from zero.
            if((TimeElapsed > TimeDelay) && (ShowHintMethod != null))
            {
                ShowHintMethod();
                TimeElapsed = 0.0f;
            }
        }
    }

    private void BringInPanel()
    {
        m_IsHintDisplayed = true;

        m_PanelTutorial.BringIn();

        // Pausing the level also stops this component's timer through the IsPaused check in
        // Update.
        LevelManager.GetSingleton().PauseGame();
    }

    private void DismissPanel()
    {
        m_IsHintDisplayed = false;

        // Plays the DismissBack transition. OnSelectBackBtn checks whether it is running to ignore
        // presses while the panel leaves.
        m_PanelTutorial.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).Start();

        LevelManager.GetSingleton().ResumeGame();
    }

    private void InvokeNextInQueue()
    {
        // Each dequeue also raises NextIndex, so restarting with that NextIndex restores the same
        // current hint.
        if(m_HintQueue.Count > 0)
        {
            HintElement el = m_HintQueue.Dequeue();
            NextIndex++;
            ShowHintMethod = el.ShowHintMethod;
            TimeDelay = el.TimeDelay;
        }
        else
        {
            /// no more hints left in the queue
            TimeDelay = -1.0f;
            ShowHintMethod = null;
        }
    }

    #region Displaying hints
    /// <summary>
    /// Every ShowHint method follows the same pattern: set the panel text, then bring the panel in
    /// and pause.
    /// </summary>
    private void ShowHintNavigation()
    {
        m_TextHint.Text = "Drag on the screen to orbit map. Quick drag and release creates an accelerated movement.";
        BringInPanel();
    }

    private void ShowHintPlaceTowers()
    {
        m_TextHint.Text = "Hit the weapon tower button and tap on the map to place it. Towers can be placed only on 'towerable' tiles. If a 'towerable' tile is selected it's target region will be highlighted in orange.";
        BringInPanel();
    }

    private void ShowHintPlaceMoreTowers()
    {
        m_TextHint.Text = "You need enough resources to place a tower. Placing a tower will reduce the total 'resources' amount displayed on top left. Place multiple weapons along the path to destroy enemy aliens before they reach the 'battery'.";
        BringInPanel();
    }

    private void ShowHintTowerStatDisplay()
    {
        m_TextHint.Text = "Selecting a tower on the map shows its target region and statistics. You can remove a tower from the map by hitting 'recycle' button on tower statistics display. Recycling a tower adds it's recycle value back to total resources amount.";
        BringInPanel();
    }

    private void ShowHintWaveTimeline()
    {
        m_TextHint.Text = "The 'timeline' in the bottom shows the progress of incoming enemy waves.";
        BringInPanel();
    }

    private void ShowHintWaveFastForward()
    {
        m_TextHint.Text = "Hit the fast forward button to the right of the timeline to speed up the time till next wave. Fast forward button is enabled when there are no enemies on map.";
        BringInPanel();
    }

    private void ShowHintAddGenerators()
    {
        m_TextHint.Text = "Hit the generator tower button and tap on the map to place it. Generator towers can be used to generate resources repeatedly when there are not enough to place towers.";
        BringInPanel();
    }

    private void ShowHintGeneratorStrategy()
    {
        m_TextHint.Text = "Generators are vulnerable to enemy attacks. They are useless once destroyed. Recycle them to vacate the tile they are on if that happens.";
        BringInPanel();
    }

    private void ShowHintCollectCollectable()
    {
        m_TextHint.Text = "Some enemies carry 'precious elements' that are released when enemy is killed. Collect those elements so you can buy unlocked towers from the armory when you have accumulated enough.";
        BringInPanel();
    }

    private void ShowHintEnemyImmunity()
    {
        m_TextHint.Text = "Some enemies have better protection against some fire types. Use weapon types that they don't have protection against for a better impact.";
        BringInPanel();
    }

    private void ShowHintTowerUpgrade()
    {
        m_TextHint.Text = "You can also upgrade towers using available resources. Weapon towers can be upgraded for their attack & range capabilities. Generator towers can be upgraded for power output.";
        BringInPanel();
    }
    #endregion

    #region Delegate methods
    public void OnSelectBackBtn()
    {
        // Ignoring presses while the dismiss transition runs stops a double tap from skipping a
        // hint.
        if(!m_PanelTutorial.GetTransition(UIPanelManager.SHOW_MODE.DismissBack).IsRunning())
        {
            DismissPanel();
            InvokeNextInQueue();
        }
    }

    /// <summary>
    /// Leaves the current hint queued, so unless LoadNextHint follows, Update shows the same hint
    /// again once its delay passes.
    /// </summary>
    public void DismissHintOverlay()
    {
        if(IsDisplayingHint)
        {
            DismissPanel();
        }
    }

    public void LoadNextHint()
    {
        InvokeNextInQueue();
    }
    #endregion

    private delegate void ShowHintDelegate();

    /// <summary>
    /// Pairs a hint method with its delay so the queue keeps both in order.
    /// </summary>
    private struct HintElement
    {
        public ShowHintDelegate ShowHintMethod;
        public float TimeDelay;

        public HintElement(ShowHintDelegate showHintMethod, float timeDelay)
        {
            ShowHintMethod = showHintMethod;
            TimeDelay = timeDelay;
        }
    }
}
