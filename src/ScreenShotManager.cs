/*
 * Captures the screen into a sprite and opens ShareScreenShotMenu with it, or opens the menu with
 * a given sprite. Sharing encodes the sprite as PNG and posts it to the Facebook "me/photos"
 * endpoint with a message. Static actions announce share clicks, a finished publish login and a
 * successful upload. A separate login path asks for the "publish_actions" permission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotManager : Singleton<ScreenShotManager>
{
	public static Action<bool> OnFBShareClicked;

	public static Action OnFBShareLogin;

	public static Action OnFBShareUploaded;

	private Sprite m_ScreenShotSprite;

	private bool m_ScreenshotMenuIsOpen;

	private List<Camera> camerasToMerge = new List<Camera>();

	/// <summary>
	/// Holds the most recent capture so it can be destroyed when the next one replaces it.
	/// </summary>
	private Texture2D prevScenarioScreen;

	public bool IsScreenshotMenuOpen
	{
		get
		{
			return m_ScreenshotMenuIsOpen;
		}
		set
		{
			m_ScreenshotMenuIsOpen = value;
		}
	}

	public bool HasPublishPermissions()
	{
		// True only when a current access token exists and it contains the "publish_actions"
		// permission.
		if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
		{
			return true;
		}
		return false;
	}

	public void AskPublishPermissions()
	{
		if (OnFBShareClicked != null)
		{
			// False is passed here and true in OnShareClicked, so listeners can tell a permission
			// request from a share.
			OnFBShareClicked(false);
		}
		List<string> list = new List<string>();
		list.Add("publish_actions");
		FB.LogInWithPublishPermissions(list, LoginCallback);
	}

	private void LoginCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			if (OnFBShareLogin != null)
			{
				OnFBShareLogin();
			}
			UnityEngine.Debug.Log("ScreenShotManager; User login succeeded");
		}
		else
		{
			UnityEngine.Debug.Log("ScreenShotManager; User login failed; cancelled:" + result.Cancelled + ", error:" + result.Error);
		}
	}

	private void TakeScreenshot(string message)
	{
		// The logo is turned on before the cameras render so it shows up in the captured image,
		// and turned off after.
		HUD.Instance.screenshotLogoImage.gameObject.SetActive(true);
		int width = Screen.width;
		int height = Screen.height;
		Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGB24, false);
		RenderTexture renderTexture = new RenderTexture(texture2D.width, texture2D.height, 24);
		RenderTexture targetTexture = null;
		// The main camera renders first and the "UICam" camera second into the same texture, so
		// the UI is drawn over the scene.
		camerasToMerge.Add(Camera.main);
		camerasToMerge.Add(GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>());
		UnityEngine.Debug.Log(camerasToMerge.Count);
		for (int i = 0; i < camerasToMerge.Count; i++)
		{
			Camera camera = camerasToMerge[i];
			targetTexture = camera.targetTexture;
			// Each camera is pointed at the render texture only for its own Render call and then
			// given back its own target.
			camera.targetTexture = renderTexture;
			camera.Render();
			camera.targetTexture = targetTexture;
		}
		RenderTexture.active = renderTexture;
		// Copies the whole active render texture, from its lower-left corner, into the
		// screen-sized texture.
		texture2D.ReadPixels(new Rect(0f, 0f, texture2D.width, texture2D.height), 0, 0);
		texture2D.Apply();
		// The render texture is let go of once read, and the previous capture once replaced.
		RenderTexture.active = null;
		Destroy(renderTexture);
		if (prevScenarioScreen != null)
		{
			Destroy(prevScenarioScreen);
		}
		prevScenarioScreen = texture2D;
		HUD.Instance.screenshotLogoImage.gameObject.SetActive(false);
		// The sprite covers the full capture with a centred pivot.
		m_ScreenShotSprite = Sprite.Create(prevScenarioScreen, new Rect(0f, 0f, prevScenarioScreen.width, prevScenarioScreen.height), new Vector2(0.5f, 0.5f));
		MenuManager.Instance.Show<ShareScreenShotMenu>(message, m_ScreenShotSprite);
		// Cleared so the next capture starts again with exactly the two cameras added above.
		camerasToMerge.Clear();
	}

	public void OnShareClicked(string message, Sprite sprite)
	{
		if (OnFBShareClicked != null)
		{
			OnFBShareClicked(true);
		}
		StartCoroutine(ShareScreenShot(message, sprite));
	}

	private IEnumerator ShareScreenShot(string message, Sprite sprite)
	{
		// Waits until the end of the frame before encoding the sprite's texture and building the
		// upload form.
		yield return new WaitForEndOfFrame();
		byte[] encodedScreenShot = sprite.texture.EncodeToPNG();
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", encodedScreenShot, "screenshot.png");
		wwwForm.AddField("message", message);
		FB.API("me/photos", HttpMethod.POST, ShareScreenShotCallback, wwwForm);
	}

	private void ShareScreenShotCallback(IResult result)
	{
		// A failed upload is neither announced nor shown as uploaded.
		if (!string.IsNullOrEmpty(result.Error))
		{
			return;
		}
		if (OnFBShareUploaded != null)
		{
			OnFBShareUploaded();
		}
		MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("UPLOADED").ToUpper(), LanguageManager.GetText("UPLOADED_TO_FACEBOOK"));
	}

	public void ShowPopup(string message, bool isPreSetImage = false, Sprite preSetImage = null)
	{
		// Flagged open before either branch, whether a given sprite is shown or a new capture is
		// taken.
		m_ScreenshotMenuIsOpen = true;
		if (isPreSetImage)
		{
			m_ScreenShotSprite = preSetImage;
			MenuManager.Instance.Show<ShareScreenShotMenu>(message, m_ScreenShotSprite);
		}
		else
		{
			TakeScreenshot(message);
		}
	}
}
