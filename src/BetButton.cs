/*
 * Drives the bet/raise button of the decision panel. ActivateButton receives the actions allowed
 * this turn, shows the bet or the raise label, and remembers that label as the active one. It then
 * shows or hides the button together with the raise stack. ShowAllIn swaps the active label for
 * the all-in label and back. A click sends a BET decision for the user, with the panel's current
 * chip bet.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BetButton : MonoBehaviour
{
	public GameObject betText;
    public GameObject raiseText;
    public GameObject allinText;
    public GameObject confirmText;

    public DecisionInterface decisionInterface;

    /// <summary>
    /// Label picked by the last ActivateButton call that found BET or RAISE. While it is null,
    /// ShowAllIn only toggles the all-in label.
    /// </summary>
    private GameObject activeText = null;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ButtonClicked()
	{
        // Sends BET even when the raise label is showing. The amount is read from
        // decisionInterface.chipBet at the moment of the click.
        PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId,
                                PokerAction.BET,
                                decisionInterface.chipBet);
	}

    public void ShowAllIn(bool show)
    {
        if (show)
        {
            if (activeText)
            {
                activeText.SetActive(false);
            }
            allinText.SetActive(true);
        }
        else
        {
            if (activeText)
            {
                activeText.SetActive(true);
            }
            allinText.SetActive(false);
        }
    }

    public void ActivateButton(List<PokerAction> actions)
	{
        confirmText.SetActive(false);
		bool activate = false;
		// The first BET or RAISE in the list wins, so [CALL, RAISE] shows the raise label. When
		// neither appears, activate stays false and activeText keeps its earlier label.
		for (int i = 0, max = actions.Count; i < max; i++)
		{
			if (actions[i] == PokerAction.BET)
			{
				activate = true;
				betText.SetActive(true);
                allinText.SetActive(false);
                raiseText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = betText;

                break;
			}
			else if (actions[i] == PokerAction.RAISE)
			{
				activate = true;
                raiseText.SetActive(true);
                betText.SetActive(false);
                allinText.SetActive(false);
                decisionInterface.raiseStack.SetActive(true);
                activeText = raiseText;

                break;
			}
		}
		gameObject.SetActive(activate);
        // Runs after the loop, so the raise stack always ends up matching the button's visibility.
        decisionInterface.raiseStack.SetActive(activate);
	}
}
