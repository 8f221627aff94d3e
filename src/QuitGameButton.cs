/*
 * Forwards the hamburger menu's quit press to GameEvents.EscapeClicked.
 */
using UnityEngine;

public class QuitGameButton : MonoBehaviour
{
	public void HamburgerQuitPressed()
    {
        GameEvents.EscapeClicked();
    }
}
