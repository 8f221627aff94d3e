using UnityEngine;

/// <summary>
/// Holds one spinner picture per spin token as a child named after the token's id
/// (InventoryItemNames); ShowSpin shows only the one of the offer.
/// </summary>
public class SpinnersOfferHandler : MonoBehaviour
{
	public void ShowSpin(string productId)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			child.gameObject.SetActive(child.name == productId);
		}
	}
}
