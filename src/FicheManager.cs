using UnityEngine;

/// <summary>
/// Makes chip stacks from its prefab, and holds the chip particles that a stack shows.
/// </summary>
public class FicheManager : Singleton<FicheManager>
{
	public FicheStack ficheStackPrefab;
	public MoveParticlesComp ficheParticles;

	/// <summary>
	/// A copy of the stack prefab under the parent, showing the amount (see FichesCalculator).
	/// </summary>
	public GameObject SpawnFicheStack(long amount, Transform parent, int maxFichesPerStack, int maxStacks, bool oneValuePerStack) {
		FicheStack stack = Instantiate(ficheStackPrefab, parent);
		stack.gameObject.SetActive(true);
		stack.SetStackValue(FichesCalculator.GetFichesStackData(amount, maxFichesPerStack, maxStacks, oneValuePerStack));
		return stack.gameObject;
	}
}
