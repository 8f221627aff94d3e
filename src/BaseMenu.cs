using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BaseMenu : MonoBehaviour 
{
    /// <summary>
    /// Static, so one set of subscribers hears about every menu; the string passed is the
    /// GameObject name.
    /// </summary>
    public static System.Action<string> OnMenuClosed;
    public static System.Action<string> OnMenuOpened;

    public CanvasGroup menuCanvas;
    public RectTransform menuPanel;
    public bool hideCloseButton = false;
    public bool dontHideOnQuit;
    public bool animateMenu = true;

    private MenuType _menuType;
    /// <summary>
    /// When false, Show leaves the canvas alpha unchanged on the non-animated paths.
    /// </summary>
    private bool touchAlpha = true;

    public bool TouchAlpha
    {
        get
        {
            return touchAlpha;
        }
        set
        {
            touchAlpha = value;
        }
    }

    public static void MenuClosed(string name)
    {
        if (OnMenuClosed != null)
            OnMenuClosed(name);
    }

    public static void MenuOpened(string name)
    {
        if (OnMenuOpened != null)
            OnMenuOpened(name);
    }

    public virtual void Show(params object[] args)
    {
        // make sure we always activate the gameobject before trying to play an animation

        gameObject.SetActive(true);
        MenuOpened(name);

		// These names are compared against the GameObject name, so renaming one of those popups in
		// the scene brings the open sound back.
		if (name != "StartPokerPopup" && name != "StartNotoriousPokerPopup" && name != "StartMainPokerPopup")
		{
			SoundManager.Instance.PlaySound ("OpenMenu");
		}

        if (MenuType == MenuType.FullScreen)
        {
            if (CameraControl.Instance != null)
                CameraControl.Instance.SetFarClippingPlane(1.0f);

            if (animateMenu && menuCanvas != null)
            {
                // A zero-duration tween sets the scale to 1.3 at once, and the next tween shrinks
                // it to 1 over 0.3 seconds.
                transform.DOScale(1.3f, 0.0f);
                menuCanvas.alpha = 1f;
                transform.DOScale(1f, 0.3f);
            }
            else if (touchAlpha && menuCanvas != null)
            {
                menuCanvas.alpha = 1f;
            }

            if (HUD.Instance != null)
                HUD.Instance.FullScreenMenuOpened(this);
        }
        else if (menuCanvas != null && touchAlpha)
        {
            menuCanvas.alpha = 1f;
        }
    }

    protected void AnimateInFromCenter()
    {
        if (menuPanel != null)
        {
            // The panel starts at zero size and grows to full size over 0.5 seconds; OutBack
            // overshoots slightly before settling.
            menuPanel.localScale = Vector3.zero;
            menuPanel.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }
    }

    public virtual void Hide()
    {
        if (MenuType == MenuType.FullScreen)
        {
            if (animateMenu && menuCanvas != null)
            {
                // Deactivation waits for the 0.1 second fade to finish, but the camera, HUD and
                // close event below run straight away.
                menuCanvas.DOFade(0f, 0.1f).SetEase(Ease.InSine).OnComplete(delegate ()
                {
                    gameObject.SetActive(false);
                });
            }
            else
            {
                gameObject.SetActive(false);
            }

            if (CameraControl.Instance != null)
                CameraControl.Instance.SetFarClippingPlane(75f);

            if (HUD.Instance != null)
                HUD.Instance.FullScreenMenuClosed(this);
        }
        else
        {
            if (menuCanvas != null)
            {
                menuCanvas.DOFade(0, 0.1f);
            }
            gameObject.SetActive(false);
        }

        // Fires at call time, before any fade completes.
        MenuClosed(name);
    }

    public MenuType MenuType
    {
        get
        {
            return _menuType;
        }
        set
        {
            _menuType = value;
        }
    }
}
