/*
 * Runs a dialog where the player types a friend code and sends a friend request with it. Show
 * attaches the input listener and starts the send button as inactive. Each edit then reformats the
 * code into groups of four for display and turns the button on or off. On send, the player's own
 * code brings up a message instead of a request; either way the menu hides, and Hide clears the
 * input before dropping the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PokerApi;
using UnityEngine.Events;
using System;
using Facebook.Unity;

public class AddFriendByCodeMenu : BaseMenu
{
    /// <summary>
    /// A full code is 12 characters, shown as three groups of four.
    /// </summary>
    private const int m_FriendCodeLength = 12;
    [SerializeField] private InputField m_FriendsCode;
    [SerializeField] private Text m_ShownText;
    [SerializeField] private Button m_SendInviteButton;
    [SerializeField] private Image m_SendInviteButtonImage;
    [SerializeField] private Sprite m_ActiveButton;
    [SerializeField] private Sprite m_InActiveButton;
    /// <summary>
    /// Mirrors the button's interactable state, because SetButtonState writes both together; this
    /// lets OnValueChanged disable the button only when it is currently enabled.
    /// </summary>
    private bool m_HasReachedMaxLength;

    public override void Show(params object[] args)
    {
        base.Show(args);
        AnimateInFromCenter();
        m_FriendsCode.onValueChanged.AddListener(delegate { OnValueChanged(); });
        SetButtonState(false, m_InActiveButton);
    }

    public override void Hide()
    {
        // Clearing the text while the listener is still attached runs OnValueChanged once with an
        // empty string, which switches the button back off if it was active.
        m_FriendsCode.text = string.Empty;
        m_FriendsCode.onValueChanged.RemoveAllListeners();
        base.Hide();
    }

    public void OnClickSend()
    {
        if (m_FriendsCode.text == Singleton<FriendRequestManager>.Instance.PlayerFriendCode)
        {
            MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("FRIEND_REQUEST").ToUpper(), LanguageManager.GetText("INVITE_YOURSELF"));
        }
        else
        {
            Singleton<FriendRequestManager>.Instance.BackendSendFriendRequestByCode(m_FriendsCode.text);
        }
        Hide();
    }

    private void OnValueChanged()
    {
        // The caret is hidden while there is text; the grouped copy in m_ShownText is what the
        // player sees.
        if (m_FriendsCode.text.Length > 0)
        {
            m_FriendsCode.caretWidth = 0;
        }
        else
        {
            m_FriendsCode.caretWidth = 1;
        }

        m_ShownText.text = m_FriendsCode.text;

        // For example "ABCDE" shows as "ABCD E" and "ABCD1234EFGH" as "ABCD 1234 EFGH"; the second
        // Insert uses index 9 because the first space has already shifted the original index 8 by
        // one.
        if (m_FriendsCode.text.Length >= 5 && m_FriendsCode.text.Length <= 8)
        {
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
        }
        else if (m_FriendsCode.text.Length >= 9 && m_FriendsCode.text.Length <= m_FriendCodeLength)
        {
            m_ShownText.text = m_ShownText.text.Insert(4, " ");
            m_ShownText.text = m_ShownText.text.Insert(9, " ");
        }

        // The button turns on only at exactly 12 characters, and only while fewer than three sent
        // requests have failed.
        if (m_FriendsCode.text.Length == m_FriendCodeLength && Singleton<FriendRequestManager>.Instance.FailedFriendRequestsSend < 3)
        {
            SetButtonState(true, m_ActiveButton);
        }

        if (m_HasReachedMaxLength && m_FriendsCode.text.Length < m_FriendCodeLength)
        {
            SetButtonState(false, m_InActiveButton);
        }
    }

    void SetButtonState(bool interactable, Sprite buttonSprite)
    {
        m_SendInviteButton.interactable = interactable;
        m_SendInviteButtonImage.sprite = buttonSprite;
        m_HasReachedMaxLength = interactable;
    }
}
