/*
 * Shows a "previous / current / target" progress banner each time the active objective's progress
 * rises. Progress events are handled at once unless a menu is open. _lastAmount holds the last
 * shown amount, so progress missed behind a menu is shown 0.2 seconds after a menu closes. When
 * progress reaches the target, the ObjectiveCompletedMessage is armed and activated on the world
 * map. The banner uses the same measure, collapse and widen sequence as ObjectiveCompletedMessage
 * under its own tween id. It hides a small progress display while it plays and raises
 * OnObjectiveMessageAnimCompleted once it has closed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ObjectiveMessage : MonoBehaviour
{
    [SerializeField]
    private ContentSizeFitter     m_MessageCSF;
    [SerializeField]
    private RectTransform           m_Message;
    [SerializeField]
    private RectTransform           m_Viewport;
    [SerializeField]
    private RectTransform           m_Content;
    [SerializeField]
    private CanvasGroup             m_MessageCG;
    [SerializeField]
    private CanvasGroup             m_MessageTextsCG;
    [SerializeField]
    private ScrollRect              m_ScrollRect;
    [SerializeField]
    private CanvasGroup             m_SmallProgressCG;

    [Header("Texts")]
    [SerializeField]
    private Text                    m_PreviousProgressText;
    [SerializeField]
    private Text                    m_ProgressText;
    [SerializeField]
    private Text                    m_MaxProgressText;

    [Space(40)]
    [SerializeField]
    private ObjectiveCompletedMessage   m_ObjectiveCompletedMessage;

    /// <summary>
    /// Fitted size of the message, taken in GetMessageSizeDelta; the widen tween targets it.
    /// </summary>
    private Vector2                 m_MessageSizeDelta = Vector2.zero;

    private Coroutine               m_Animation;

    /// <summary>
    /// Baseline for catch-up. It is set in Awake, when the manager enters IN_PROGRESS and at the
    /// end of each animation, but not when a progress event is dropped because a menu is open.
    /// </summary>
    private int                     _lastAmount;

    /// <summary>
    /// Raised 0.4s after the closing tweens start, just before the small progress display fades
    /// back in.
    /// </summary>
    public static Action            OnObjectiveMessageAnimCompleted;

    #region MONOBEHAVIOUR METHODS

    private void Awake()
    {
        SetMessageInteractable(false);
        m_MessageCG.alpha = 0f;

        _lastAmount = GetCurrentAmount();

        // These are static events, so OnDestroy must remove the handlers or the events keep
        // calling into a destroyed object.
        ObjectivesManager.OnObjectiveProgressChanged    += OnObjectiveProgressChanged;
        ObjectivesManager.OnObjectivesManagerStateChanged += OnObjectivesManagerStateChanged;
        BaseMenu.OnMenuClosed                           += OnMenuClosed;
        SceneManager.sceneLoaded                        += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The completed pop-up is enabled, and so plays a pending completion, on the world map.
        m_ObjectiveCompletedMessage.gameObject.SetActive(scene.name == SceneNames.WORLD_SCENE);
    }

    private int GetCurrentAmount()
    {
        // Returns 0 when there is no active objective.
        return Singleton<ObjectivesManager>.Instance.GetActiveObjective() != null ? Singleton<ObjectivesManager>.Instance.GetActiveObjective().currentAmount : 0;
    }

    private void OnMenuClosed(string obj)
    {
        // StartCoroutine fails on an inactive object, so the catch-up check is skipped then.
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedTryToShowProgressChanged());
    }

    private void OnDisable()
    {
        // Resets the banner and shows the small progress display again. It is also called directly
        // when the manager goes idle.
        KillAnimation();

        SetStartingValues();
        m_SmallProgressCG.alpha = 1f;
    }

    private void OnDestroy()
    {
        ObjectivesManager.OnObjectiveProgressChanged    -= OnObjectiveProgressChanged;
        ObjectivesManager.OnObjectivesManagerStateChanged -= OnObjectivesManagerStateChanged;
        BaseMenu.OnMenuClosed                           -= OnMenuClosed;
        SceneManager.sceneLoaded                        -= OnSceneLoaded;
    }

    #endregion MONOBEHAVIOUR METHODS

    private void OnObjectivesManagerStateChanged(ObjectivesManagerState state)
    {
        switch (state)
        {
            case ObjectivesManagerState.IN_PROGRESS:
                // Takes the current amount as the baseline so earlier progress is not replayed as
                // new.
                _lastAmount = GetCurrentAmount();
                break;
            case ObjectivesManagerState.IDLE_WITH_OBJECTIVES:
            case ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES:
                OnDisable();
                break;
        }
    }

    private IEnumerator DelayedTryToShowProgressChanged()
    {
        // Waits 0.2s after the menu closes, then checks again whether a menu is open.
        yield return new WaitForSeconds(0.2f);

        var currentAmount = GetCurrentAmount();
        // Example: _lastAmount 3, current 5 and no menu open, so Show(3, 5, target) plays the
        // missed progress. Equal or lower amounts show nothing.
        if (!MenuManager.Instance.IsMenuOpen && currentAmount > _lastAmount)
            Show(_lastAmount, currentAmount, Singleton<ObjectivesManager>.Instance.GetActiveObjective().targetAmount);
    }
    
    private void OnObjectiveProgressChanged(int currentAmount, int previousAmount) 
    {
        // While a menu is open the event is dropped. DelayedTryToShowProgressChanged replays it
        // when the menu closes, because _lastAmount was not updated.
        if (!MenuManager.Instance.IsMenuOpen)
            Show(previousAmount, currentAmount, Singleton<ObjectivesManager>.Instance.GetActiveObjective().targetAmount);
    }
    
    public void Show(int previousProgress, int progress, int maxProgress)
    {
        m_PreviousProgressText.text = UITools.ShortFormatNumber(previousProgress, false);
        m_ProgressText.text = UITools.ShortFormatNumber(progress, false);
        m_MaxProgressText.text = UITools.ShortFormatNumber(maxProgress, false);

        KillAnimation();
        if (isActiveAndEnabled)
        {
            m_Animation = StartCoroutine(ShowAnimation());
        }

        // Sets the flag even when the animation did not start. The completed pop-up plays on its
        // next enable: at once on the world map, else when the world map shows.
        if (progress >= maxProgress)
        {
            // Deactivating first runs the pop-up's OnDisable, whose ForceHide clears its flag, so
            // the flag must be set afterwards. Reactivating then runs its OnEnable, which plays
            // it.
            m_ObjectiveCompletedMessage.gameObject.SetActive(false);
            m_ObjectiveCompletedMessage.ShowCompleted = true;
            m_ObjectiveCompletedMessage.gameObject.SetActive(SceneManager.GetActiveScene().name == SceneNames.WORLD_SCENE);
        }
    }

    private IEnumerator ShowAnimation()
    {
        // The small progress display stays hidden while the banner plays and fades back in at the
        // end.
        m_SmallProgressCG.alpha = 0f;

        yield return RebuildLayout();

        SetStartingValues();

        yield return GetMessageSizeDelta();

        yield return RebuildLayout();
        // Collapses the width to zero and keeps the measured height, ready for the widen tween.
        m_Message.sizeDelta = new Vector2(0, m_Message.rect.height);
        
        yield return new WaitForEndOfFrame();

        SoundManager.Instance.PlaySound("SponsorshipNotification", 0f, -1f, 1f, false);
        m_MessageCG
            .DOFade(1f, 0.15f)
            .SetDelay(0.15f)
            .SetId("ObjectiveMessageShowAnim");
        m_Message.
            DOSizeDelta(m_MessageSizeDelta, 0.5f)
            .SetEase(Ease.InOutExpo)
            .SetId("ObjectiveMessageShowAnim");
        m_MessageTextsCG
            .DOFade(1f, 0.25f)
            .SetDelay(0.35f)
            .SetId("ObjectiveMessageShowAnim");

        // Timeline from here: the content scrolls from bottom to top over 1s, closing starts 1.5s
        // after the scroll starts, and the event fires 0.4s after that.
        yield return new WaitForSeconds(0.5f);
        
        m_ScrollRect
            .DOVerticalNormalizedPos(1f, 1f)
            .SetEase(Ease.InOutBack)
            .SetId("ObjectiveMessageShowAnim");
        SoundManager.Instance.PlaySound("OpenMenu", 0.25f, 0.5f, 1f, false);

        yield return new WaitForSeconds(1.5f);
        
        m_MessageCG
            .DOFade(0f, 0.15f)
            .SetDelay(0.1f)
            .SetId("ObjectiveMessageShowAnim");
        m_Message
            .DOSizeDelta(new Vector2(0, m_MessageSizeDelta.y), 0.5f)
            .SetEase(Ease.InOutExpo)
            .SetId("ObjectiveMessageShowAnim");
        m_MessageTextsCG
            .DOFade(0f, 0.25f)
            .SetId("ObjectiveMessageShowAnim");

        yield return new WaitForSeconds(0.4f);

        if (OnObjectiveMessageAnimCompleted != null) OnObjectiveMessageAnimCompleted();
        
        m_SmallProgressCG
            .DOFade(1f, 0.33f)
            .SetId("ObjectiveMessageShowAnim");

        // Moves the baseline to the amount current now. This can be above the progress just shown
        // if more progress came in during the animation.
        _lastAmount = GetCurrentAmount();
    }

    private void SetStartingValues()
    {
        // Resets while inactive too, as ObjectiveCompletedMessage does, so a disable during the
        // animation leaves the pop-up hidden for its next enable.
        m_MessageCSF.enabled        = true;
        m_ScrollRect.verticalNormalizedPosition     = 0f;
        m_MessageTextsCG.alpha      = 0f;
        m_MessageCG.alpha           = 0f;

        // Matches the viewport width to the content width and keeps the viewport height.
        m_Viewport.sizeDelta = new Vector2(m_Content.rect.width, m_Viewport.rect.height);
    }

    private IEnumerator GetMessageSizeDelta()
    {
        // Reads the size after the frame's layout pass, then turns the fitter off a frame later so
        // the tweens own the size.
        yield return new WaitForEndOfFrame();
        m_MessageSizeDelta = m_Message.sizeDelta;

        yield return new WaitForEndOfFrame();
        m_MessageCSF.enabled = false;
    }

    private IEnumerator RebuildLayout()
    {
        // Updates canvases, waits for the end of the frame, then rebuilds m_Message's layout so
        // rect values are current.
        Canvas.ForceUpdateCanvases();
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_Message);
    }

    private void SetMessageInteractable(bool interactable)
    {
        m_MessageCG.blocksRaycasts  = interactable;
        m_MessageCG.interactable    = interactable;
    }

    private void KillAnimation()
    {
        if (m_Animation != null)
        {
            StopCoroutine(m_Animation);
        }

        // Uses its own id, so this does not stop the ObjectiveCompletedMessage tweens.
        DOTween.Kill("ObjectiveMessageShowAnim");
    }
}
