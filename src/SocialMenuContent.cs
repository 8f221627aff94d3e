using UnityEngine;

/// <summary>
/// Base of a page of the social menu; Show fills the page and opens it.
/// </summary>
public class SocialMenuContent : MonoBehaviour
{
	public virtual void Show(params object[] args)
	{
		gameObject.SetActive(true);
	}
}
