/*
 * In Awake, shifts assigned corner elements sideways by half of the safe area's x offset, but only
 * when the safe area differs in width or height from the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class SafeAreaPositioning : MonoBehaviour
{
	public List<RectTransform> topLeftButtons;

	public List<RectTransform> topRightButtons;

	public List<RectTransform> bottomLeftButtons;

	public List<RectTransform> bottomRightButtons;

	private void Awake()
	{
		Rect safeArea = Singleton<SafeAreaManager>.Instance.SafeArea;
		// A safe area the same size as the screen leaves every element where the layout put it.
		if (Screen.width != safeArea.width || Screen.height != safeArea.height)
		{
			// For example, safeArea.x = 88 gives 44: left-side elements get x = 44 and right-side
			// ones x = -44.
			float horizontalOffset = safeArea.x / 2f;
			UnityEngine.Debug.Log("new x:" + horizontalOffset);
			if (topLeftButtons != null)
			{
				for (int i = 0; i < topLeftButtons.Count; i++)
				{
					// Top elements keep their current y and only x changes.
					topLeftButtons[i].anchoredPosition = new Vector2(horizontalOffset, topLeftButtons[i].anchoredPosition.y);
				}
			}
			if (topRightButtons != null)
			{
				for (int j = 0; j < topRightButtons.Count; j++)
				{
					topRightButtons[j].anchoredPosition = new Vector2(horizontalOffset * -1f, topRightButtons[j].anchoredPosition.y);
				}
			}
			if (bottomLeftButtons != null)
			{
				for (int k = 0; k < bottomLeftButtons.Count; k++)
				{
					// Bottom elements take the safe area's y as their y, replacing their previous
					// height.
					bottomLeftButtons[k].anchoredPosition = new Vector2(horizontalOffset, safeArea.y);
				}
			}
			if (bottomRightButtons != null)
			{
				for (int l = 0; l < bottomRightButtons.Count; l++)
				{
					bottomRightButtons[l].anchoredPosition = new Vector2(horizontalOffset * -1f, safeArea.y);
				}
			}
		}
	}
}
