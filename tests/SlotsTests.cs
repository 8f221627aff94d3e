/*
 * Drives the slots auto-spin menu through the game loop. SlotsWithAutoSpin launches the game,
 * loads the slots scene, checks that it became the active scene and initializes the scene's
 * AutoSpinDropdown with four counts. The tests then open, tap and close that menu. The menu's
 * height is read from the RectTransform's sizeDelta.y, which is zero while the menu is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdeTo.PokerWorld.Slots;
using IxdeTo.PokerWorld.Slots.AutoSpin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The slots auto-spin menu.
/// </summary>
public class SlotsTests : GameTest
{
	public SlotsTests()
	{
	}

	/// <summary>Goes from the world to the slots scene, as the slots spot does, and builds the menu.</summary>
	AutoSpinDropdown SlotsWithAutoSpin()
	{
		Launch();
		SceneLoader.Instance.LoadScene(SceneNames.SLOTS_SCENE);
		EngineLoop.Run(3f);
		Assert.Equal(SceneNames.SLOTS_SCENE, SceneManager.GetActiveScene().name);
		AutoSpinDropdown dropdown = UnityEngine.Object.FindObjectOfType<AutoSpinDropdown>();
		// The counts are passed unsorted. The first test expects the items ordered largest first,
		// so 25, 100, 10, 50 become 100, 50, 25, 10, both as labels and as object names.
		dropdown.Initialize(new List<int> { 25, 100, 10, 50 });
		EngineLoop.Run(0.1f);
		return dropdown;
	}

	[Fact]
	public void TappingAnAutoSpinValueClosesTheMenu()
	{
		AutoSpinDropdown dropdown = SlotsWithAutoSpin();
		RectTransform rect = (RectTransform)dropdown.transform;
		AutoSpinDropdownItem[] items = dropdown.GetComponentsInChildren<AutoSpinDropdownItem>();
		Assert.Equal(new[] { "100", "50", "25", "10" }, items.Select(i => i.GetComponentInChildren<Text>().text));
		Assert.Equal(new[] { "100", "50", "25", "10" }, items.Select(i => i.name));
		Assert.False(dropdown.IsOpen);
		Assert.Equal(0f, rect.sizeDelta.y);

		// The menu's button opens it; its label bounces.
		Button button = GameObject.Find("AutoSpinButton").GetComponent<Button>();
		button.onClick.Invoke();
		EngineLoop.Run(0.2f);
		// About 0.2 s after the tap the bouncing label is still shrunk below 0.9 in x. The open
		// state is checked only after a further 0.4 s.
		Assert.True(button.GetComponentInChildren<BouncyText>().transform.localScale.x < 0.9f);
		EngineLoop.Run(0.4f);
		Assert.True(dropdown.IsOpen);
		Assert.True(rect.sizeDelta.y > 0f);

		int pressed = 0;
		Action<int> onPressed = value => pressed = value;
		Events.OnAutoSpinDropdownItemPressed += onPressed;
		try
		{
			// With the descending order, items[2] is the 25 item, so 25 is the value the handler
			// must receive.
			items[2].GetComponent<Button>().onClick.Invoke();
		}
		finally
		{
			// Removing the handler in finally detaches it even if the tap throws.
			Events.OnAutoSpinDropdownItemPressed -= onPressed;
		}
		EngineLoop.Run(0.6f);
		Assert.Equal(25, pressed);
		Assert.False(dropdown.IsOpen);
		Assert.Equal(0f, rect.sizeDelta.y);
	}

	[Fact]
	public void APlainOpenIsAtOnceAnAnimatedOneTakesHalfASecond()
	{
		AutoSpinDropdown dropdown = SlotsWithAutoSpin();
		RectTransform rect = (RectTransform)dropdown.transform;
		// Show(false) reaches the full height with no frames run. That height is the target for
		// the animated open below.
		dropdown.Show(false);
		float height = rect.sizeDelta.y;
		Assert.True(height > 0f);
		dropdown.Hide(false);
		Assert.Equal(0f, rect.sizeDelta.y);

		dropdown.Show(true);
		Assert.True(dropdown.IsOpen);
		EngineLoop.Run(0.25f);
		// A quarter second into the animated open, the height lies strictly between closed and
		// full, with a 1-unit margin at both ends. At 0.55 s it equals the full height to two
		// decimal places.
		Assert.InRange(rect.sizeDelta.y, 1f, height - 1f);
		EngineLoop.Run(0.3f);
		Assert.Equal(height, rect.sizeDelta.y, 2);
	}
}
