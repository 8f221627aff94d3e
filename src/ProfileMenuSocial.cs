/*
 * Runs the profile screen: the avatar image, statistics, trophy counts, login-reward panel and
 * friend code button, plus the open state of the avatar selector. Show fills every field and picks
 * one of two layouts. It then hides the animated parts with PrepareForAnimation and slides them
 * back in with Animate. SocialManager.OnAvatarLoaded and
 * FriendRequestManager.OnFriendCodeRetrieved update the screen later, but only while it is active.
 * The avatar selector calls SetAvatar and SetAvatarSelectorState after a commit.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuSocial : SocialMenuContent
{
    public ProfileMenuAvatarSelector avatarSelector;

    public Image profileAvatar;

    private Animator _avatarSelectorAnimator;

    public Text trophyGoldCountText;
    public Text trophySilverCountText;
    public Text trophyBronzeCountText;

    public Text totalMatchesWonText;
    public Text totalHandsWonText;
    public Text bestHandText;
    public Text biggestPotWonText;
    
    [SerializeField]
    private Text _objectivesCompletedText;
    [SerializeField]
    private Text m_BlackjackHandsPlayedText;
    [SerializeField]
    private Text m_BlackjackWinRateText;

    public GameObject facebookLogin;
    public Text facebookRewardText;

    public MoveParticlesComp rewardParticles;

    public Image line;

    public RectTransform statisticsHolder;
    public CanvasGroup statisticsHolderCanvas;

    public RectTransform trophiesHolder;
    public CanvasGroup trophiesHolderCanvas;

    [SerializeField]
    private GameObject m_FriendCodeButton;
    [SerializeField]
    private Text m_FriendCodeText;

    void Awake()
    {
        _avatarSelectorAnimator = GetComponent<Animator>();
        SetAvatar();

        SocialManager.OnAvatarLoaded += OnLoginComplete;

        // The friend code handler is attached only when the user is not authenticated, and it
        // detaches itself after its first run while the screen is active.
        if (!Singleton<SocialManager>.Instance.HasAuthentication())
        {
            FriendRequestManager.OnFriendCodeRetrieved += OnFriendCodeRetrieved;
        }
    }

    void OnDestroy()
    {
        SocialManager.OnAvatarLoaded -= OnLoginComplete;
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    private void OnLoginComplete()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        SetAvatar();
        facebookLogin.SetActive(false);
    }

    private void OnFriendCodeRetrieved()
    {
        // If the screen is hidden, the handler stays attached and runs again on a later retrieval.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        ActivateFriendCodeButton();
        AdjustPositions();
        StartCoroutine(AnimateFriendId());
        FriendRequestManager.OnFriendCodeRetrieved -= OnFriendCodeRetrieved;
    }

    void OnDisable()
    {
        SetAvatarSelectorState(false);
        StopCoroutine(Animate(facebookLogin.activeSelf));
        StopCoroutine(AnimateFriendId());
        // Stops the tweens started by PrepareForAnimation, Animate and AnimateFriendId so they do
        // not keep running on a hidden screen.
        KillTweens();
    }

    public override void Show(params object[] args)
    {
        // The button appears only once a friend code has been retrieved.
        if (string.IsNullOrEmpty(Singleton<FriendRequestManager>.Instance.PlayerFriendCode))
        {
            m_FriendCodeButton.SetActive(false);
        }
        else
        {
            ActivateFriendCodeButton();
        }

        // Authenticated users get the raised layout; AdjustPositions places each element 60 units
        // above where RegularPositions puts it.
        if (Singleton<SocialManager>.Instance.HasAuthentication())
        {
            AdjustPositions();
        }
        else
        {
            RegularPositions();
        }

        SetAvatar();
        SetStatistics();

        // The login panel is hidden once the refer-friend save key exists; otherwise it is shown
        // with {amount} replaced by the formatted login reward.
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey("saveKeyReferFriend"))
        {
            facebookLogin.SetActive(false);
        }
        else
        {
            facebookLogin.SetActive(true);
            facebookRewardText.text = LanguageManager.GetText("PROFILE_FB_LOGIN_2")
                .Replace("{amount}", UITools.StringFormatCurrency(Singleton<SocialManager>.Instance.GetFacebookLoginRewardAmount()));
        }

        PrepareForAnimation();
        // Whether the login panel is visible decides the entrance delay in Animate.
        StartCoroutine(Animate(facebookLogin.activeSelf));
    }

    private void SetStatistics()
    {
        StatisticsData data = Singleton<Statistics>.Instance.data;

        totalMatchesWonText.text = data.totalMatchesWon + "/" + data.totalMatchesPlayed;
        totalHandsWonText.text = data.totalHandsWon + "/" + data.totalHandsPlayed;
        // A value of -1 means no best hand yet, which is shown as a dash.
        bestHandText.text = (data.bestHandWon != -1) ? LanguageManager.GetText((HandValue)data.bestHandWon) : "-";
        biggestPotWonText.text = data.biggestPotWon.ToString();
        _objectivesCompletedText.text = data.objectivesCompleted.ToString();
        m_BlackjackHandsPlayedText.text = data.blackjackHandsPlayed != 0 ? data.blackjackHandsPlayed.ToString() : "-";
        // For example, 7 won out of 20 played gives 35, shown as 35%; with no hands played, a dash
        // is shown instead of the rate.
        var blackjackWinRate = ((float)data.blackjackHandsWon / (float)data.blackjackHandsPlayed) * 100f;
        m_BlackjackWinRateText.text = data.blackjackHandsPlayed != 0 ? System.Math.Round(blackjackWinRate, 0) + "%" : "-";

        trophyGoldCountText.text = data.trophyGoldCount.ToString();
        trophySilverCountText.text = data.trophySilverCount.ToString();
        trophyBronzeCountText.text = data.trophyBronzeCount.ToString();
    }

    private void ActivateFriendCodeButton()
    {
        m_FriendCodeButton.SetActive(true);
        m_FriendCodeText.text = Singleton<FriendRequestManager>.Instance.PlayerFriendCode;
        // Splits the code into three blocks of four characters, so ABCD1234EFGH becomes ABCD 1234
        // EFGH. Substring needs at least 12 characters, and anything past the twelfth is dropped.
        var subs1 = m_FriendCodeText.text.Substring(0, 4);
        var subs2 = m_FriendCodeText.text.Substring(4, 4);
        var subs3 = m_FriendCodeText.text.Substring(8, 4);
        m_FriendCodeText.text = subs1 + " " + subs2 + " " + subs3;
    }

    private void RegularPositions()
    {
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -221.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -381.0f);
        line.transform.localPosition = new Vector3(0, -285, 0);
    }

    private void AdjustPositions()
    {
        statisticsHolder.anchoredPosition = new Vector2(-688.5f, -161.5f);
        trophiesHolder.anchoredPosition = new Vector2(136.5f, -321.0f);
        line.transform.localPosition = new Vector3(0, -225, 0);
    }

    public void SetAvatar()
    {
        profileAvatar.sprite = PlayerManager.Instance.UserAvatar;
    }

    public void SetAvatarSelectorState(bool state)
    {
        // Sets the openIconSelector bool on this object's Animator, which opens or closes the
        // selector.
        _avatarSelectorAnimator.SetBool("openIconSelector", state);
    }

    public void OnClickFacebookLogin()
    {
        SetAvatarSelectorState(false);
        GameEvents.ButtonClicked("fbLoginBtnProfile");
        Singleton<SocialManager>.Instance.FacebookLogin();
    }

    public void OnClickFriendCodeInfo()
    {
        MenuManager.Instance.Show<FriendCodeMenu>();
    }

    private void PrepareForAnimation()
    {
        facebookLogin.transform.localScale = Vector3.zero;
        line.transform.localScale = Vector3.zero;
        // Zero-duration tweens apply at once: the holders jump to x -900 and 400 and turn
        // transparent, and the login panel, line and friend code button shrink to nothing, ready
        // for Animate.
        statisticsHolder.DOAnchorPos(new Vector2(-900f, statisticsHolder.transform.localPosition.y), 0.0f);
        statisticsHolderCanvas.DOFade(0f, 0f);
        trophiesHolder.DOAnchorPos(new Vector2(400f, trophiesHolder.transform.localPosition.y), 0.0f);
        trophiesHolderCanvas.DOFade(0f, 0f);
        m_FriendCodeButton.transform.localScale = Vector3.zero;
    }

    private void KillTweens()
    {
        facebookLogin.transform.DOKill();
        line.transform.DOKill();
        statisticsHolder.DOKill();
        statisticsHolderCanvas.DOKill();
        trophiesHolder.DOKill();
        trophiesHolderCanvas.DOKill();
        m_FriendCodeButton.transform.DOKill();
    }

    private IEnumerator AnimateFriendId()
    {
        yield return new WaitForSeconds(0.1f);
        // Scales in the friend code button after a late retrieval has activated it.
        m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
    }

    private IEnumerator Animate(bool fbActive)
    {
        // The entrance starts after 1 second when the login panel is shown, otherwise after 0.7
        // seconds.
        if (fbActive)
        {
            yield return new WaitForSeconds(1);
        }
        else
        {
            yield return new WaitForSeconds(0.7f);
        }

        statisticsHolderCanvas.DOFade(1f, 0.3f);
        // Slides each holder back to the x that both layouts use while fading it in; the holders
        // are staggered by 0.2 seconds, and the line grows 0.1 seconds after the second.
        statisticsHolder.DOAnchorPos(new Vector2(-688.5f, statisticsHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.2f);
        trophiesHolderCanvas.DOFade(1f, 0.3f);
        trophiesHolder.DOAnchorPos(new Vector2(136.5f, trophiesHolder.transform.localPosition.y), 0.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        line.transform.DOScale(1, 0.5f);

        // The authenticated layout, or a friend code already shown, scales the friend code button
        // in here; otherwise AnimateFriendId does it when the code arrives.
        if (Singleton<SocialManager>.Instance.HasAuthentication() || m_FriendCodeButton.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            m_FriendCodeButton.transform.DOScale(1f, 0.33f).SetEase(Ease.OutBack);
        }
    }
}
