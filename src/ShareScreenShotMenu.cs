/*
 * Previews a screenshot with a caption and hands both to ScreenShotManager for sharing. Show takes
 * the message from args[0] and the sprite from args[1]. OnClickShare closes and shares only once
 * publish permissions exist, otherwise it requests them, and Hide clears the manager's open flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenShotMenu : BaseMenu
{
	[SerializeField]
	private Image m_ImageToShare;

	private string m_MessageText;

	//Different menu size according to screen aspect ratio
	private Vector2 vector16x9 = new Vector2(480, 270);
	private Vector2 vector4x3 = new Vector2(400, 300);


    public override void Show(params object[] args)
    {
        base.Show(args);

		// Sizing happens before the argument check, so the preview fits the aspect ratio even when
		// Show gets no arguments.
		if(GameManager.Instance.Is4by3()) 
		{
			m_ImageToShare.rectTransform.sizeDelta = vector4x3;
		}
		else
		{
			m_ImageToShare.rectTransform.sizeDelta = vector16x9;
		}
		 
		if (args == null)
		{
			Debug.LogError("ShareScreenShotMenu has no arguments");
			return;
		}
		if (args.Length > 0)
		{
			m_MessageText = (string)args[0];
		}
		if (args.Length > 1)
		{
			m_ImageToShare.sprite = (Sprite)args[1];
		}

    }

    public override void Hide()
    {
        ScreenShotManager.Instance.IsScreenshotMenuOpen = false;

        base.Hide();
    }

    public void OnClickShare()
	{
		if (ScreenShotManager.Instance.HasPublishPermissions())
		{
			Hide();
			ScreenShotManager.Instance.OnShareClicked(m_MessageText, m_ImageToShare.sprite);
		}
		else
		{
			ScreenShotManager.Instance.AskPublishPermissions();
		}
	}
}
