/*
 * Builds a horizontally scrolling, wrapping list of avatar tiles and snaps the tile nearest the
 * screen center into place once dragging stops. Awake creates the tiles, and OnEnable hooks up the
 * static click delegates. LateUpdate runs a small state machine over _dragging, _lerping and
 * _avatarUpdated. Movement clears any explicit pick, stillness eases the container toward the
 * chosen tile, and arrival schedules a commit two seconds later unless that tile is already
 * current. Drag callbacks, clicks and the avatar-loaded event reset the flags so the snap starts
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileMenuAvatarSelector : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Raised by a tile's OnClick to make that tile the snap target; the handler is attached only
    /// while this component is enabled.
    /// </summary>
    public delegate void OnSelectAvatar(ProfileMenuAvatar selectedAvatar);
    public static OnSelectAvatar OnPlayerSelectAvatar;
    /// <summary>
    /// Raised by a tile that is clicked while already centered, to commit it at once through
    /// SetAvatar.
    /// </summary>
    public static Action OnForceSelectAvatar;

    public GameObject avatarPrefab;
    public RectTransform avatarContainer;

    private float _screenCenterPosX;
    private float _lastContainerPosX;
    /// <summary>
    /// Fraction of the remaining gap the container covers on each snapping frame.
    /// </summary>
    private float _lerpSpeed = 0.25f;

    private bool _scrolling;
    private bool _dragging;
    private bool _lerping;
    private bool _avatarUpdated;

    /// <summary>
    /// Tile chosen as the snap target on the last snapping frame, and the one SetAvatar commits.
    /// </summary>
    private Transform _closestAvatar;
    /// <summary>
    /// Tile picked explicitly by a click or by the avatar-loaded reload; cleared as soon as the
    /// container moves.
    /// </summary>
    private Transform _selectedAvatar;

    private ProfileMenuSocial _profileMenuSocial;
    private ScrollRectEx _scrollRect;

    /// <summary>
    /// Pending delayed commit, stopped whenever a drag, a click or a new arrival replaces it.
    /// </summary>
    private Coroutine _avatarCoroutine;

    private ProfileMenuAvatar _currentAvatar;

    void Awake()
    {
        _profileMenuSocial = GameObject.Find("ProfileMenuSocial(Clone)").GetComponent<ProfileMenuSocial>();
        _scrollRect = GetComponent<ScrollRectEx>();
        CreateAllAvatars();

        SocialManager.OnAvatarLoaded += OnFBAvatarLoaded;
    }

    void Start()
    {
        StartCoroutine(PositionUserAvatarDelayed());
    }

    void OnEnable()
    {
        OnPlayerSelectAvatar += OnAvatarSelected;
        OnForceSelectAvatar += SetAvatar;

        StartCoroutine(PositionUserAvatarDelayed());

        // Starts with the user's saved avatar as current, so settling on it again schedules no
        // commit.
        var lastAvatar = LastSelectedAvatar();
        if (lastAvatar != null)
        {
            _currentAvatar = lastAvatar.GetComponent<ProfileMenuAvatar>();
        }
    }

    void OnDisable()
    {
        // Commits the tile that was last snapped to before the handlers are detached.
        SetAvatar();

        OnForceSelectAvatar -= SetAvatar;
        OnPlayerSelectAvatar -= OnAvatarSelected;
    }

    void OnDestroy()
    {
        SocialManager.OnAvatarLoaded -= OnFBAvatarLoaded;
    }

    void LateUpdate()
    {
        SelectorBehaviour();
    }

    private void CreateAvatarGameObject(PlayerInfo playerInfo, float screenCenterPosX)
    {
        var avatar = Instantiate(avatarPrefab, avatarContainer);
        var avatarScript = avatar.GetComponent<ProfileMenuAvatar>();

        avatarScript.Init(playerInfo, screenCenterPosX);
    }

    private void CreateAvatarGameObject(Sprite avatarSprite, string avatarName, float screenCenterPosX)
    {
        var avatar = Instantiate(avatarPrefab, avatarContainer);
        var avatarScript = avatar.GetComponent<ProfileMenuAvatar>();

        avatarScript.Init(avatarSprite, avatarName, screenCenterPosX);
    }

    /// <summary>
    /// Use this method to populate the player avatar list.
    /// </summary>
    private void CreateAllAvatars()
    {
        if (avatarContainer.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed through this
            // loop; DetachChildren then empties the container at once so the dying tiles are not
            // mixed with the new ones in name lookups.
            for (int i = 0; i < avatarContainer.childCount; i++)
            {
                Destroy(avatarContainer.GetChild(i).gameObject);
            }

            avatarContainer.DetachChildren();

            // Clones copy the prefab's active state, so the prefab is shown while cloning and
            // hidden again at the end.
            avatarPrefab.SetActive(true);
        }

        List<PlayerInfo> avatarsList = PlayerManager.Instance.PlayerInfoList;

        var cameraObject = GameObject.FindGameObjectWithTag("UICam");
        var uiCamera = cameraObject.GetComponent<Camera>();
        // World x of the viewport center as seen by the camera tagged UICam.
        _screenCenterPosX = uiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0)).x;

        if (PlayerManager.Instance.FacebookAvatar != null)
        {
            CreateAvatarGameObject(PlayerManager.Instance.FacebookAvatar, PlayerManager.FACEBOOK_AVATAR_NAME, _screenCenterPosX);
        }

        foreach (PlayerInfo player in avatarsList)
        {
            // A non-selectable avatar still gets a tile when it is the user's current one, matched
            // by sprite name.
            if (player.selectable || PlayerManager.Instance.UserAvatar.name == player.avatar.name)
            {
                CreateAvatarGameObject(player, _screenCenterPosX);
            }
        }

        avatarPrefab.SetActive(false);
    }

    private void OnFBAvatarLoaded()
    {
        CreateAllAvatars();
        // Makes the user's avatar the explicit target and resets the flags so SelectorBehaviour
        // centers on it again.
        _selectedAvatar = LastSelectedAvatar();
        OnEndDrag();
    }

    private IEnumerator PositionUserAvatarDelayed()
    {
        // Waits for the end of the frame so the layout has placed the tiles before the user's tile
        // is centered.
        yield return new WaitForEndOfFrame();
        PositionUserAvatar();
    }

    private void PositionUserAvatar()
    {
        RectTransform container = avatarContainer;
        // Moves the container by the gap between the center and the user's tile, which puts that
        // tile at the center.
        container.position = container.position + new Vector3((_screenCenterPosX - (LastSelectedAvatar().position.x)), 0, 0);
    }

    public void SetAvatar()
    {
        if (_avatarCoroutine != null)
        {
            StopCoroutine(_avatarCoroutine);
        }

        if (_closestAvatar != null)
        {
            _closestAvatar.GetComponent<ProfileMenuAvatar>().ActivateAvatar();
            _currentAvatar = _closestAvatar.GetComponent<ProfileMenuAvatar>();
        }

        // Closes the selector animation and refreshes the profile image even when no tile was
        // snapped to.
        _profileMenuSocial.SetAvatarSelectorState(false);
        _profileMenuSocial.SetAvatar();
    }

    /// <summary>
    /// Swaps the last/first elements if there are not visible
    /// </summary>
    private void SwapElements()
    {
        bool swaping = true;

        while (swaping)
        {
            var containerPos = avatarContainer.anchoredPosition;
            // While the container has drifted more than 300 units either way, the far-end tile
            // moves to the near end and the container shifts back by 189, one tile's width at
            // minimum scale, which gives endless wrapping. For example, x = 500 wraps twice, to
            // 311 and then to 122.
            if (containerPos.x > 300)
            {
                var lastElement = avatarContainer.GetChild(avatarContainer.childCount - 1).GetComponent<RectTransform>();
                lastElement.SetAsFirstSibling();
                avatarContainer.anchoredPosition += new Vector2(-189, 0);
            }
            else if (avatarContainer.anchoredPosition.x < -300)
            {
                var firstElement = avatarContainer.GetChild(0).GetComponent<RectTransform>();
                firstElement.SetAsLastSibling();
                avatarContainer.anchoredPosition += new Vector2(189, 0);
            }
            else
            {
                swaping = false;
            }
        }
    }

    private IEnumerator SetAvatarWithDelay(float time)
    {
        yield return new WaitForSeconds(time);

        SetAvatar();
    }

    private Transform LastSelectedAvatar()
    {
        string avatarString = PlayerManager.Instance.UserAvatar.name;
        // Searches direct children by name and returns null when no tile carries the user's avatar
        // name.
        return avatarContainer.Find(avatarString);
    }

    private void SelectorBehaviour()
    {
        // _lerping is false after any reset; once the snap begins it stays true, so the snap's own
        // motion is not taken for scrolling.
        if (_lerping == false)
        {
            float distance = Mathf.Abs(_lastContainerPosX - avatarContainer.position.x);
            // The container moved more than 0.1 units since the last frame, for example from a
            // drag or from inertia.
            if (distance > 0.1f)
            {
                _scrolling = true;
                _selectedAvatar = null;

                // While dragging, the stored position is not refreshed, so every frame keeps
                // counting as movement until the drag ends.
                if (_dragging || _lerping || _avatarUpdated)
                {
                    return;
                }

                SwapElements();

                _lastContainerPosX = avatarContainer.position.x;
                return;
            }
        }

        _scrolling = false;
        // Either movement is below 0.1 units per frame or the snap is running, so the scroll
        // rect's remaining inertia is cancelled to keep it from fighting the snap.
        _scrollRect.StopMovement();

        if (_avatarUpdated == false && _dragging == false)
        {
            float centerDistance;

            // Without an explicit pick, the tile whose world x is nearest the center wins; on a
            // tie the earlier child is kept.
            if (_selectedAvatar == null)
            {
                centerDistance = int.MaxValue;
                _closestAvatar = null;

                foreach (Transform avatar in avatarContainer)
                {
                    Vector3 position = avatar.position;
                    float distanceFromCenter = Mathf.Abs(position.x - _screenCenterPosX);

                    if (distanceFromCenter < centerDistance)
                    {
                        centerDistance = distanceFromCenter;
                        _closestAvatar = avatar;
                    }
                }
            }
            else
            {
                _closestAvatar = _selectedAvatar;
            }

            float distanceToCenter = _screenCenterPosX - _closestAvatar.position.x;

            SwapElements();

            Vector3 finalPosition = new Vector3(avatarContainer.position.x + distanceToCenter, avatarContainer.position.y, avatarContainer.position.z);

            // Each frame covers a quarter of the remaining gap, leaving 1.0, then 0.75, then
            // 0.5625 units. The container snaps exactly once a step would leave under 0.03, which
            // happens when less than 0.04 remains.
            Vector3 lerpVector = Vector3.Lerp(avatarContainer.position, finalPosition, _lerpSpeed);

            float distanceToFinalPos = Mathf.Abs(finalPosition.x - lerpVector.x);
            if (distanceToFinalPos < 0.03f)
            {
                _avatarUpdated = true;
                avatarContainer.position = finalPosition;

                if (_scrolling == false)
                {
                    if (_avatarCoroutine != null)
                    {
                        StopCoroutine(_avatarCoroutine);
                    }

                    // A commit is scheduled only when the settled tile differs from the current
                    // one. It runs after a 2 second pause, which a new drag or click cancels.
                    if (_closestAvatar.GetComponent<ProfileMenuAvatar>() != _currentAvatar)
                    {
                        _avatarCoroutine = StartCoroutine(SetAvatarWithDelay(2f));
                    }
                   
                }
            }
            else
            {
                avatarContainer.position = lerpVector;
            }

            _lerping = true;
        }

        _lastContainerPosX = avatarContainer.position.x;
    }

    /// <summary>
    /// Also called directly with no event data to restart the snap after a click or a reload.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData = null)
    {
        _dragging = false;
        _avatarUpdated = false;
        _lerping = false;
    }

    public void OnBeginDrag(PointerEventData eventData = null)
    {
        // Stopping the pending commit means a drag during the 2 second pause keeps the old avatar.
        if (_avatarCoroutine != null)
        {
            StopCoroutine(_avatarCoroutine);
        }

        _dragging = true;
        _lerping = false;
        _avatarUpdated = false;
    }

    private void OnAvatarSelected(ProfileMenuAvatar selectedAvatar)
    {
        if (_avatarCoroutine != null)
        {
            StopCoroutine(_avatarCoroutine);
        }

        _selectedAvatar = selectedAvatar.transform;
        OnEndDrag();
    }
}
