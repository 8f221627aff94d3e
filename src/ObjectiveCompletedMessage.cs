/*
 * Shows a one-shot "objective completed, claim now" banner that widens, scrolls its text and then
 * closes again. The banner is armed through ShowCompleted and plays in OnEnable, so the caller
 * toggles the object to trigger it. SetStartingValues clears the flag, so each arming plays once.
 * ShowAnimation measures the fitted size with the ContentSizeFitter on, turns the fitter off,
 * collapses the width to zero and tweens it back. All tweens share one id, so KillAnimation and
 * ForceHide stop every part of a running show at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ObjectiveCompletedMessage : MonoBehaviour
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
    private CanvasGroup              m_MessageCG;
    [SerializeField]
    private CanvasGroup              m_MessageTextsCG;
    [SerializeField]
    private ScrollRect              m_ScrollRect;

    [Header("Texts")]
    [SerializeField]
    private Text                    m_CompletedText;
    [SerializeField]
    private Text                    m_ClaimText;

    /// <summary>
    /// Set through ShowCompleted, cleared in SetStartingValues, read in OnEnable.
    /// </summary>
    private bool                    m_ShowCompleted;
    private Vector2                 m_MessageSizeDelta = Vector2.zero;

    private Coroutine                   m_Animation;
    
    public bool ShowCompleted
    {
        set
        {
            m_ShowCompleted = value;
        }
    }

    #region MONOBEHAVIOUR METHODS
    /// <summary>
    /// Starts hidden and not clickable until a show runs.
    /// </summary>
    private void Awake()
    {
        SetMessageInteractable(false);
        m_MessageCG.alpha = 0f;
    }

    private void OnEnable()
    {
        if (m_ShowCompleted)
        {
            Show();
        }
    }

    /// <summary>
    /// Disabling mid-show stops the coroutine and tweens and resets, so the next enable starts from
    /// a hidden state.
    /// </summary>
    private void OnDisable()
    {
        ForceHide();
    }

    #endregion MONOBEHAVIOUR METHODS

    private void Show()
    {
        m_CompletedText.text = LanguageManager.GetText("COMPLETED");
        m_ClaimText.text = LanguageManager.GetText("CLAIM_NOW");

        // Stops any show already running so two timelines never drive the same objects at once.
        KillAnimation();
        // StartCoroutine fails on an inactive object, so the texts are set but nothing animates
        // until the object is enabled.
        if (isActiveAndEnabled)
        {
            m_Animation = StartCoroutine(ShowAnimation());
        }
    }

    private IEnumerator ShowAnimation()
    {
        yield return StartCoroutine(RebuildLayout());

        // Turns the fitter back on so the next measurement picks up the size for the new texts.
        SetStartingValues();

        yield return StartCoroutine(GetMessageSizeDelta());

        yield return StartCoroutine(RebuildLayout());
        // Collapses the width to zero and keeps the measured height, the starting point for the
        // widening tween below.
        m_Message.sizeDelta = new Vector2(0, m_Message.rect.height);
        
        // Stays clickable after the closing fade until ForceHide runs.
        SetMessageInteractable(true);

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.PlaySound("SponsorshipNotification", 0f, -1f, 1f, false);
        m_MessageCG
            .DOFade(1f, 0.15f)
            .SetDelay(0.15f)
            .SetId("ObjectiveCompletedMessageShowAnim");
        m_Message.
            DOSizeDelta(m_MessageSizeDelta, 0.5f)
            .SetEase(Ease.InOutExpo)
            .SetId("ObjectiveCompletedMessageShowAnim");
        m_MessageTextsCG
            .DOFade(1f, 0.25f)
            .SetDelay(0.35f)
            .SetId("ObjectiveCompletedMessageShowAnim");

        // Timeline from the wait above: after 0.35s the content scrolls to the middle over 1s,
        // then to the top over 1s, then holds 6s before closing.
        yield return new WaitForSeconds(0.35f);
        
        SoundManager.Instance.PlaySound("OpenMenu", 0.1f, 0.5f, 1f, false);
        m_ScrollRect
            .DOVerticalNormalizedPos(0.5f, 1f)
            .SetEase(Ease.OutExpo)
            .SetId("ObjectiveCompletedMessageShowAnim");

        yield return new WaitForSeconds(1f);

        SoundManager.Instance.PlaySound("OpenMenu", 0.25f, 0.5f, 1f, false);
        m_ScrollRect
            .DOVerticalNormalizedPos(1f, 1f)
            .SetEase(Ease.InOutExpo)
            .SetId("ObjectiveCompletedMessageShowAnim");

        yield return new WaitForSeconds(6f);
        
        m_MessageCG
            .DOFade(0f, 0.15f)
            .SetDelay(0.1f)
            .SetId("ObjectiveCompletedMessageShowAnim");
        // Closing shrinks the width back to zero while the height stays at the measured value.
        m_Message
            .DOSizeDelta(new Vector2(0, m_MessageSizeDelta.y), 0.5f)
            .SetEase(Ease.InOutExpo)
            .SetId("ObjectiveCompletedMessageShowAnim");
        m_MessageTextsCG
            .DOFade(0f, 0.25f)
            .SetId("ObjectiveCompletedMessageShowAnim");
    }

    private void SetStartingValues()
    {
        m_ShowCompleted = false;

        m_MessageCSF.enabled        = true;
        m_ScrollRect.verticalNormalizedPosition     = 0f;
        m_MessageTextsCG.alpha      = 0f;
        m_MessageCG.alpha           = 0f;

        // Matches the viewport width to the content width and keeps the viewport height.
        m_Viewport.sizeDelta = new Vector2(m_Content.rect.width, m_Viewport.rect.height);
    }

    private IEnumerator GetMessageSizeDelta()
    {
        // Reads sizeDelta only after the frame's layout pass, so the fitter has applied it. The
        // fitter is turned off a frame later so the tweens can drive the size.
        yield return new WaitForEndOfFrame();
        m_MessageSizeDelta = m_Message.sizeDelta;

        yield return new WaitForEndOfFrame();
        m_MessageCSF.enabled = false;
    }

    private IEnumerator RebuildLayout()
    {
        // Updates canvases, waits for the frame to end, then forces m_Message's layout so rect
        // sizes are current before they are read.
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

        // Kills by id, so tweens still running after the coroutine stopped are also ended.
        DOTween.Kill("ObjectiveCompletedMessageShowAnim");
    }

    public void ForceHide()
    {
        KillAnimation();
        SetMessageInteractable(false);
        SetStartingValues();
    }
}
