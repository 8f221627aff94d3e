/*
 * Replays the particle system on this object by resetting it with Simulate(0) and Play 0.1 seconds
 * before each main duration ends. It reads the duration again on each cycle.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemCustomLoop : MonoBehaviour
{
    private ParticleSystem toLoop;

    private void Awake()
    {
        if (toLoop == null)
        {
            toLoop = GetComponent<ParticleSystem>();
            toLoop.Simulate(0);
            toLoop.Play();
            StartCoroutine(LoopFunction(toLoop.main.duration));
        }
    }

    private IEnumerator LoopFunction(float duration)
    {
        // With a duration of 0.1 or less the wait is zero or negative, so the restart happens on
        // the next frame.
        yield return new WaitForSeconds(duration - 0.1f);
        toLoop.Simulate(0);
        toLoop.Play();
        StartCoroutine(LoopFunction(toLoop.main.duration));
    }
}
