/*
 * Shows the buddy's tips as a scrolling list of messages that is rebuilt every time the GameObject
 * is enabled and destroyed when it is disabled. OnEnable creates a message per tip from
 * BuddyManager, puts the new-line marker next to the first tip not yet seen in the menu, resets
 * every animated element to its start pose, scrolls to the bottom and runs the entry animation.
 * OnDisable stops coroutines and kills tweens before resetting, so no running tween writes over
 * the start pose. Animate staggers the avatar, name, messages or empty notice, black bar and bar
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using DG.Tweening;
using PokerApi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[SkipRename]
public class BuddyMessagesMenu : BaseMenu
{
    [SerializeField] private NewLine m_NewLine = null;
    [SerializeField] private Transform m_ContentHolder = null;

    [Space]
    [SerializeField] private BuddyMessage m_BuddyMessagePrefab = null;

    [Space(20)]
    [SerializeField] private Transform m_Avatar = null;
    [SerializeField] private CanvasGroup m_BuddyName = null;

    [Space]
    [SerializeField] private RectTransform m_BlackBar = null;
    [SerializeField] private Transform[] m_BarButtons = null;

    [SerializeField] private ScrollRect m_ScrollRect = null;

    [SerializeField] private CanvasGroup m_NoMessagesAvailable = null;

    private bool m_SetNewLine = false;

    private List<BuddyMessage> m_BuddyMessagesInMenu = new List<BuddyMessage>();
		
	private void Start ()
	{
		// Start runs after the first OnEnable, so clones can copy the prefab's active or inactive
		// state; CreateMessages activates any clone that arrives inactive.
		m_BuddyMessagePrefab.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
        // Clears m_SetNewLine so that CreateMessages can place the marker again, and parks the
        // hidden marker at sibling index 0.
        SetNewLineState(false, 0);
        CreateMessages();
        ResetValues();
        // A vertical normalized position of 0 is the bottom of the scroll view.
        SetScrollRectPosition();
        StartCoroutine(Animate());
	}

	private void OnDisable()
	{
        ClearMessages();
        StopAllCoroutines();
        // Tweens are killed before ResetValues so a running tween cannot move an element away from
        // its reset pose on a later frame.
        KillTweens();
        ResetValues();
	}

    public override void Show(params object[] args)
    {
        base.Show(args);
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void KillTweens()
    {
        DOTween.Kill(m_Avatar);
        DOTween.Kill(m_BuddyName);
        DOTween.Kill(m_BuddyName.GetComponent<RectTransform>());
        DOTween.Kill(m_NoMessagesAvailable);
        DOTween.Kill(m_BlackBar);

        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            DOTween.Kill(m_BarButtons[i]);
        }
    }

    private void SetScrollRectPosition()
    {
        m_ScrollRect.verticalNormalizedPosition = 0f;
    }

    private void ResetValues()
    {
        // These start poses are where Animate tweens from: the bar from y -230, the avatar from
        // zero scale and -20 degrees, the name from x -200 to -318.
        m_BlackBar.anchoredPosition = new Vector2(0f, -230f);

        m_Avatar.localRotation = Quaternion.Euler(0f, 0f, -20f);
        m_Avatar.localScale = Vector3.zero;

        m_NoMessagesAvailable.alpha = 0f;

        m_BuddyName.alpha = 0f;
        m_BuddyName.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200f, 335f);

        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            m_BarButtons[i].localScale = Vector2.zero;
        }
    }

    IEnumerator Animate()
    {
        m_Avatar.DORotate(Vector3.zero, 0.5f).SetEase(Ease.OutExpo);
        m_Avatar.DOScale(1f, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.2f);

        m_BuddyName.DOFade(1f, 0.5f);
        m_BuddyName.GetComponent<RectTransform>().DOAnchorPosX(-318f, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.2f);

        // Runs about 0.4 seconds after enabling, when the list built in OnEnable is already
        // filled.
        if (m_BuddyMessagesInMenu.Count > 0)
        {
            StartCoroutine(AnimateMessages());
        }
        else
        {
            m_NoMessagesAvailable.DOFade(1f, 0.5f);
        }
        // For example a safe area y of 60 sends the bar to -100 + 30 = -70.
        float addY = Singleton<SafeAreaManager>.Instance.SafeArea.y / 2;
        m_BlackBar.DOAnchorPosY(-100 + addY, 0.5f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.05f);

        // Each button waits 0.1 seconds before it pops in, so the buttons appear one after
        // another.
        for (int i = 0; i < m_BarButtons.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            m_BarButtons[i].DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }

    IEnumerator AnimateMessages()
    {
        for (int i = 0; i < m_BuddyMessagesInMenu.Count; i++)
        {
            // The marker animates in the step whose loop index is one less than the marker's
            // sibling index, just before that step's message.
            if (m_NewLine.transform.GetSiblingIndex() == i + 1)
            {
                m_NewLine.Animate();
            }

            m_BuddyMessagesInMenu[i].Animate();

            yield return new WaitForSeconds(0.05f);
        }
    }

    private void CreateMessages()
    {
        List<BuddyTip> tipsToShow = Singleton<BuddyManager>.Instance.GetShownTips();

        for (int i = 0; i < tipsToShow.Count; i++)
        {
            BuddyMessage message = Instantiate(m_BuddyMessagePrefab, m_ContentHolder, false);
            message.Init(tipsToShow[i].messageKey);
            message.name = "(BuddyMessage) - " + tipsToShow[i].id.ToString();

            m_BuddyMessagesInMenu.Add(message);

            if (!message.gameObject.activeInHierarchy)
            {
                message.gameObject.SetActive(true);
            }

            // Only the first tip with shownInMenu false moves the marker, because SetNewLineState
            // sets m_SetNewLine to true.
            if (!m_SetNewLine && tipsToShow[i].shownInMenu == false)
            {
                Debug.Log(tipsToShow[i].id.ToString() + " is not shown in menu");
                SetNewLineState(true, i + 1);
            }
        }
    }

    private void ClearMessages()
    {
        for (int i = 0; i < m_BuddyMessagesInMenu.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is emptied now, so
            // nothing in this menu touches those messages again.
            Destroy(m_BuddyMessagesInMenu[i].gameObject);
        }
        m_BuddyMessagesInMenu.Clear();
    }

    private void SetNewLineState(bool enabled, int index)
    {
        m_NewLine.gameObject.SetActive(enabled);

        // The marker is moved even when it is being hidden.
        m_NewLine.transform.SetSiblingIndex(index);

        m_SetNewLine = enabled;
    }
}
