using UnityEngine;
using UnityEngine.UI;

//A button that allows you to skip a round during the Holdem minigame.
public class SkipButton : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }

    public void ButtonClicked()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Clicks are ignored while the group is not fully visible, for example during a fade.
        if(canvasGroup.alpha != 1)
            return;

        PokerEventHandler.SkipRound();
        // Hidden after one use.
        gameObject.SetActive(false);
    }
}
