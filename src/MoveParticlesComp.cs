using DG.Tweening;
using UnityEngine;

public enum ParticleTarget
{
	Chips,
	Tickets,
	Reputation
}

/// <summary>
/// Flies reward particles along path (which leads to the counter of the target) and back home:
/// one particle per unit won, at most MAX_PARTICLES.
/// </summary>
public class MoveParticlesComp : MonoBehaviour
{
	const int MAX_PARTICLES = 10;

	public Vector3[] path;
	public float duration = 2f;

	public void MoveParticles(ParticleTarget target, long totalAmount)
	{
		ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
		Vector3 home = transform.localPosition;
		particles.Emit((int)System.Math.Min(totalAmount, MAX_PARTICLES));
		transform.DOPath(path, duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10, Color.red).SetEase(Ease.InOutSine).OnComplete(() => {
			particles.Clear();
			transform.localPosition = home;
		});
	}
}
