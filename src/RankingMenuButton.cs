/*
 * Ranking button that hides itself in daily challenge and notorious spots and otherwise forwards
 * clicks to the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingMenuButton : MonoBehaviour {

	void OnEnable() {
		if(MatchManager.Instance != null) {
			var spotType = MatchManager.Instance.CurrentSpot.spotType;
			if (spotType == SpotType.DailyChallengeSpot || spotType == SpotType.NotoriousSpot) {
				this.gameObject.SetActive(false);
			}
		}
	}

	public void OnClick() {
		if(HUD.Instance != null)
			HUD.Instance.PokerRankingClicked();
	}
}
