using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pile of chips: one copy of the _fiche image per chip, the stacks from left to right, each
/// from the bottom up, with the sprite of the chip's value.
/// </summary>
public class FicheStack : MonoBehaviour
{
	[SerializeField] private Image _fiche;
	/// <summary>
	/// One sprite per value of FichesCalculator.FicheValues.
	/// </summary>
	[SerializeField] private Sprite[] _ficheSprites;
	[SerializeField] private Vector2 _ficheOffset = new Vector2(40f, 6f);
	private List<Image> mFiches = new List<Image>();
	private MoveParticlesComp mParticles;

	public void SetStackValue(List<List<int>> _stacks) {
		foreach (Image fiche in mFiches) {
			Destroy(fiche.gameObject);
		}
		mFiches.Clear();
		for (int i = 0; i < _stacks.Count; i++) {
			for (int j = 0; j < _stacks[i].Count; j++) {
				Image fiche = Instantiate(_fiche, transform);
				fiche.sprite = _ficheSprites[_stacks[i][j]];
				fiche.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * _ficheOffset.x, j * _ficheOffset.y);
				fiche.gameObject.SetActive(true);
				mFiches.Add(fiche);
			}
		}
	}

	/// <summary>
	/// Puts FicheManager's chip particles on the stack, in place of earlier ones.
	/// </summary>
	public void ShowParticles() {
		if (mParticles != null) {
			Destroy(mParticles.gameObject);
		}
		mParticles = Instantiate(FicheManager.Instance.ficheParticles, transform);
		mParticles.gameObject.SetActive(true);
	}

	public void MoveParticles(ParticleTarget target, long totalAmount) {
		if (mParticles != null) {
			mParticles.MoveParticles(target, totalAmount);
		}
	}
}
