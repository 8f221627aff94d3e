using UnityEngine;
using UnityEngine.UI;
//A Script that sets the current Holdem Spot Name UI text element in the current language.
public class SetPokerSpotName : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        if (gameObject.activeSelf)
        {
            // The spot id is used directly as the language key.
            gameObject.GetComponent<Text>().text = LanguageManager.GetText(Singleton<MatchManager>.Instance.CurrentMatchInfo.spotId);
        }
    }
}
