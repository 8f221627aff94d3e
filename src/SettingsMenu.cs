using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;

// Is responsible for the main settings menu.
public class SettingsMenu : BaseMenu
{


	/// <summary> Is called when the music toggle has been changed. </summary>
	public static event System.EventHandler MusicSettingChanged;

	/// <summary> Is called when the sfx toggle has been changed. </summary>
	public static event System.EventHandler SFXSettingChanged;

	/// <summary> The root object of all settings. </summary>
	public VerticalLayoutGroup content;

	/// <summary> Holds the possible text lines. </summary>
	[Space]
	public Transform[] texts;

	/// <summary> Toggle for music. </summary>
	public Toggle musicOnToggle;

	/// <summary> Toggle for music. </summary>
	public Toggle musicOffToggle;

	/// <summary> Toggle for sfx. </summary>
	public Toggle sfxOnToggle;

	/// <summary> Toggle for sfx. </summary>
	public Toggle sfxOffToggle;

	/// <summary> Toggle for poker speed. </summary>
	public List<Toggle> speedToggles;

	/// <summary> Toggle for quality. </summary>
	public List<Toggle> qualityToggles;

	/// <summary> Button for applying language. </summary>
	public Button languageButton;

	public Text version;

	public Text facebookText;

	// Contains the currently saved data.
	private SettingsData _data;

	// Is used to avoid receiving toggle callbacks while the menu is still being setup.
	private bool setupCompleted = false;

	/// <summary>
	/// Applies the saved quality level once at load, before the menu is ever shown.
	/// </summary>
	private void Awake()
	{
		// There is no GameManager if the scene has been loaded directly, e.g. in a debug scene.
		if (GameManager.Instance == null)
		{
			return;
		}

		_data = GameManager.Instance.LoadSettings();
		QualitySettings.SetQualityLevel(_data.qualityLevel);

		HideSelectedSettings();
	}

	// Hides special settings like Quality / Resolution / Full Screen.
	private void HideSelectedSettings()
	{
		// Children are collected first and disabled in a second pass, keeping the toggling of
		// active state separate from the walk over the children.
		List<GameObject> childrenToBeDisabled = new List<GameObject>();

		for (int i = 0; i < content.transform.childCount; i++)
		{
			Transform child = content.transform.GetChild(i);

			// Matches exact child names in the scene hierarchy; renaming a row stops it from being
			// hidden.
			switch (child.name)
			{
				case "Quality":
					childrenToBeDisabled.Add(child.gameObject);
					continue;
				case "Resolution":
					childrenToBeDisabled.Add(child.gameObject);
					continue;
				case "Fullscreen":
					childrenToBeDisabled.Add(child.gameObject);
					continue;
				case "Facebook":
				case "ResetGame":
					childrenToBeDisabled.Add(child.gameObject);
					continue;
			}
		}

		for (int i = 0; i < childrenToBeDisabled.Count; i++)
		{
			childrenToBeDisabled[i].SetActive(false);
		}

		// Top padding grows to 400 to fill the space left by the hidden rows.
		content.padding.top = 400;
	}

	public override void Show(params object[] args)
	{
		base.Show(args);

		facebookText.text = GetFacebookText();

		StartCoroutine(Animate());

		// Initialize visuals.

		_data = GameManager.Instance.LoadSettings();

		// Both toggles of a pair are set explicitly, and the visual component is told directly
		// because setting isOn may not raise its callback.
		InitToggle(musicOnToggle, musicOffToggle, _data.musicOn);
		InitToggle(sfxOnToggle, sfxOffToggle, _data.sfxOn);

		for (int i = 0; i < speedToggles.Count; i++)
		{
			// A speed with no matching toggle name leaves every speed toggle off; Hide then saves
			// speed 1.
			if (speedToggles[i].name == ("Speed" + _data.pokerSpeed))
			{
				speedToggles[i].isOn = true;
				speedToggles[i].GetComponent<SettingsButtonToggle>().OnValueChanged(true);
			}
			else
			{
				speedToggles[i].isOn = false;
				speedToggles[i].GetComponent<SettingsButtonToggle>().OnValueChanged(false);
			}
		}

		string cheatLabel = GameManager.Instance.cheatsEnabled ? " | cheats" : string.Empty;
		string debugLabel = GameManager.Instance.releaseBuild ? string.Empty : " | debug";

		version.text = "v" + Application.version + debugLabel + cheatLabel;

		// From the first Show on, toggle callbacks save and broadcast; changes made before it are
		// ignored.
		if (!setupCompleted)
		{
			setupCompleted = true;
		}
	}

	private IEnumerator Animate()
	{
		for (int i = 0; i < content.transform.childCount; i++)
		{
			content.transform.GetChild(i).localScale = Vector3.zero;
		}

		// Waiting until the end of the frame lets the layout group position children before they
		// scale up.
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < content.transform.childCount; i++)
		{
			// Each row takes 0.5 s and starts 0.03 s after the previous one, so ten rows finish in
			// about 0.77 s.
			content.transform.GetChild(i).DOScale(1, 0.5f).SetEase(Ease.OutBack).SetId("scaleTween");
			yield return new WaitForSeconds(0.03f);
		}
	}

	private void InitToggle(Toggle onToggle, Toggle offToggle, bool on)
	{
		onToggle.isOn = on;
		offToggle.isOn = !on;

		onToggle.GetComponent<SettingsButtonToggle>().OnValueChanged(on);
		offToggle.GetComponent<SettingsButtonToggle>().OnValueChanged(!on);
	}

	public override void Hide()
	{
		// StopCoroutine with a fresh enumerator does not match the running one; the tween kill by
		// id is what halts the scaling.
		StopCoroutine(Animate());
		DOTween.Kill("scaleTween");

		_data.musicOn = musicOnToggle.isOn;
		_data.sfxOn = sfxOnToggle.isOn;

		// Defaults to 1 when no speed toggle is on; if several are on, the last one in the list
		// wins.
		int speed = 1;
		for (int i = 0; i < speedToggles.Count; i++)
		{
			if (speedToggles[i].isOn)
			{
				if (speedToggles[i].name == "Speed1")
				{
					speed = 1;
				}
				else if (speedToggles[i].name == "Speed2")
				{
					speed = 2;
				}
				else if (speedToggles[i].name == "Speed3")
				{
					speed = 3;
				}
			}
		}
		_data.pokerSpeed = speed;

		GameManager.Instance.SaveSettings(_data);
		// The live game only picks up the new speed when a poker controller exists.
		if (PokerController.Instance != null)
			PokerController.Instance.SetSpeed(speed, false);

		base.Hide();

	}

	public void ClickedReset()
	{
		GameManager.Instance.SaveSettings(_data);
		MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.RESET_PROGRESS);
	}

	public void MusicToggled(bool on)
	{
		if (!setupCompleted)
		{
			return;
		}

		_data.musicOn = on;
		GameManager.Instance.SaveSettings(_data);
		MusicSettingChanged?.Invoke(this, null);
	}

	public void SFXToggled(bool on)
	{
		if (!setupCompleted)
		{
			return;
		}

		_data.sfxOn = on;
		GameManager.Instance.SaveSettings(_data);
		SFXSettingChanged?.Invoke(this, null);
	}

	public void FacebookClicked()
	{
		if (AccessToken.CurrentAccessToken == null)
		{
			GameEvents.ButtonClicked("fbLoginBtnSettings");
			SocialManager.Instance.FacebookLogin();
			// Started by name so the coroutine can restart itself by the same name below.
			StartCoroutine("CheckForSuccessfullLogin");
		}
		else
		{
			SocialManager.Instance.Logout();
			StartCoroutine("CheckForSuccessfullLogout");
		}
	}

	private IEnumerator CheckForSuccessfullLogout()
	{
		// Polls every 0.1 s with no limit until the login state changes, then refreshes the button
		// label.
		if (FB.IsLoggedIn)
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("CheckForSuccessfullLogout");
		}
		else
		{
			facebookText.text = GetFacebookText();
		}
	}

	private IEnumerator CheckForSuccessfullLogin()
	{
		if (!FB.IsLoggedIn)
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("CheckForSuccessfullLogin");
		}
		else
		{
			facebookText.text = GetFacebookText();
		}
	}

	private string GetFacebookText()
	{
		if (AccessToken.CurrentAccessToken == null)
		{
			return LanguageManager.GetText("LOGIN").ToUpper();
		}
		else
		{

			return LanguageManager.GetText("LOGOUT").ToUpper();
		}
	}

	public void ResetGameClicked()
	{
		GameEvents.GameActionDone("gameReset");
		GameEvents.ButtonClicked("resetGameButton");
		MenuManager.Instance.Show<DecisionMenu>(DecisionMenuType.RESET_PROGRESS);
	}
}
