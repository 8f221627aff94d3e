/*
 * Drives one avatar tile in the scrolling avatar picker. Each frame it fades, scales and lights
 * the tile by its horizontal distance from the screen center. The selector calls Init after it
 * creates the tile. A click goes through the selector's static delegates: it either asks the
 * selector to center the tile or, when the tile is already centered, commits it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuAvatar : MonoBehaviour
{
    public Image avatarImage;
    public Image glowBorder;

    private RectTransform _rectTransform;
    private CanvasGroup _canvasGroup;
    private LayoutElement _layoutElement;

    private ProfileMenuSocial _profileMenuSocial;

    /// <summary>
    /// World-space x of the screen center, set by Init; every distance check measures against it.
    /// </summary>
    private float _screenCenterPos;

	void Start ()
    {
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _layoutElement = GetComponent<LayoutElement>();

        _profileMenuSocial = GameObject.Find("ProfileMenuSocial(Clone)").GetComponent<ProfileMenuSocial>();
    }

    void Update ()
    {
        HandleAvatar();
    }

    public void Init(PlayerInfo playerInfo, float screenCenterPos)
    {
        _screenCenterPos = screenCenterPos;
        // The GameObject takes the sprite's name so the selector can find the user's current
        // avatar with a name lookup.
        name = playerInfo.avatar.name;
        avatarImage.sprite = playerInfo.avatar;
    }

    public void Init(Sprite avatarSprite, string avatarName, float screenCenterPos)
    {
        _screenCenterPos = screenCenterPos;
        name = avatarName;
        avatarImage.sprite = avatarSprite;
    }

    private void HandleAvatar()
    {
        if (AvatarInCenter())
        {
            glowBorder.gameObject.SetActive(true);
        }
        else
        {
            glowBorder.gameObject.SetActive(false);
        }

        // Alpha falls linearly with distance: 1 at the center, 0.5 at 4.85 units away.
        _canvasGroup.alpha = (9.7f - AbsoluteDistanceFromCenter()) / 9.7f;
        // Scale is 1.2 at the center and reaches the 0.8 floor at 0.8 units away.
        float scaleFactor = (2.4f - AbsoluteDistanceFromCenter()) / 2f;

        if (scaleFactor < 0.8f)
        {
            scaleFactor = 0.8f;
        }

        transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        // Layout width follows the scale: 189 at the 0.8 floor, 283.5 at the center's 1.2.
        _layoutElement.minWidth = 189 * scaleFactor / 0.8f;
    }

    private bool AvatarInCenter()
    {
        if (AbsoluteDistanceFromCenter() > 0.1f)
        {
            return false;
        }

        return true;
    }

    private float AbsoluteDistanceFromCenter()
    {
        return (Mathf.Abs(_screenCenterPos - transform.position.x));
    }

    public void ActivateAvatar()
    {
        glowBorder.gameObject.SetActive(true);
        // Writes the shared user avatar, which the selector's name lookup and the profile image
        // both read.
        PlayerManager.Instance.UserAvatar = avatarImage.sprite;
        _profileMenuSocial.SetAvatar();
    }

    public void OnClick()
    {
        ProfileMenuAvatarSelector.OnPlayerSelectAvatar(this);

        // A click on the tile that is already centered commits at once instead of waiting for the
        // delayed commit.
        if (AvatarInCenter())
        {
            ProfileMenuAvatarSelector.OnForceSelectAvatar();
        }
    }
}
