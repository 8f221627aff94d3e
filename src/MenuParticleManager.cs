using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns reward particles over the menus: a copy of the particle prefab named by the id, placed at
/// the position, which after the delay flies to its target and, with destroyWhenDone, is then
/// removed.
/// </summary>
public class MenuParticleManager : Singleton<MenuParticleManager>
{
	public List<MoveParticlesComp> particlePrefabs = new List<MoveParticlesComp>();

	public void SpawnParticles(Vector2 position, ParticleTarget target, long amount, float delay, string particlesId, bool destroyWhenDone)
	{
		MoveParticlesComp particles = Instantiate(particlePrefabs.Find(p => p.name == particlesId), transform);
		particles.transform.localPosition = position;
		particles.gameObject.SetActive(true);
		StartCoroutine(MoveDelayed(particles, target, amount, delay));

		if (destroyWhenDone)
			Destroy(particles.gameObject, delay + particles.duration);
	}

	private IEnumerator MoveDelayed(MoveParticlesComp particles, ParticleTarget target, long amount, float delay)
	{
		yield return new WaitForSeconds(delay);
		particles.MoveParticles(target, amount);
	}
}
