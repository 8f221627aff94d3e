/*
 * Emits chip particles and lets them play for a set wait. It then pauses the particle system and
 * moves each live particle itself from this object to the target over seconds, with a sine ease.
 * Update drives the move while the move flag is set. It raises ChipReachedTarget for chips near
 * the target and DoneMovingChips once time runs out, then clears the particles.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using Object = UnityEngine.Object;

public class ParticleMove : MonoBehaviour
{

    public float                ControlPointX = 20;
    public float                ControlPointY = 50;
    public float                EndPointX = 50;
    public float                StartPointX;
    public float                StartPointY;
    public float                EndPointY;
    public float                CurveX;
    public float                CurveY;
    public float                BezierTime;
    public float                speed;
    public Transform            target;
    public ParticleSystem       particleSystemToUse;
    public bool                 move;
    public float                seconds;
    public float                movementSpeed;
    public AnimationCurve       easeSpeed;
    public float                rotateSpeed;
    /// <summary>
    /// Snapshot of the particles taken when the move starts; Update edits it and writes it back
    /// each frame.
    /// </summary>
    private ParticleSystem.Particle[]  particleList;
    /// <summary>
    /// Seconds since the move started; reset to 0 on Emit and when the move ends.
    /// </summary>
    private float               t;

    private ParticleSystem      ps;
    
    public static event EventHandler ChipReachedTarget;
    public static event EventHandler DoneMovingChips;
    
    
    private void Start()
    {
    
    }

    private void SetParticleList()
    {
        particleList = new ParticleSystem.Particle[particleSystemToUse.particleCount];
        particleSystemToUse.GetParticles(particleList);
    }

    public void Emit(int numberOfChips, float waitForMove)
    {
        // A request for zero chips still emits one.
        if (numberOfChips == 0)
        {
            numberOfChips = 1;
        }

        // A new Emit is ignored while chips are moving.
        if (move == false)
        {
            particleSystemToUse.Play();
            particleSystemToUse.Emit(numberOfChips);
            t = 0f;
            StartCoroutine(StartMove(waitForMove));
        }
    }

    private IEnumerator StartMove(float waitForMove)
    {
        yield return new WaitForSeconds(waitForMove);
        SetParticleList();
        move = true;
        // Pausing stops the system's own simulation, so only Update moves the particles.
        particleSystemToUse.Pause();

    }

    private void Update()
    {
        if (move == true)
        {
            t += Time.deltaTime;
            // Example: seconds 2 and t 1 give 0.5. The value is clamped to 0..1 before the ease.
            float lerper = t / seconds;
            for (var i = 0; i < particleList.Length; i++)
            {
                Vector3 destination = target.position;
                // The chip eases from this object to the target over seconds.
                particleList[i].position = Vector3.Lerp(transform.position, destination, Interpolate.Ease(Interpolate.EaseType.EaseInOutSine)(Mathf.Clamp01(lerper)));
                // Lerping toward the rotation plus rotateSpeed adds rotateSpeed times deltaTime
                // times movementSpeed to the Y rotation each frame, as long as that factor is at
                // most 1.
                particleList[i].rotation3D =
                    Vector3.Lerp(particleList[i].rotation3D, particleList[i].rotation3D + new Vector3(0, rotateSpeed, 0),
                        Time.deltaTime * movementSpeed);
                // Compares in X and Y only, using the particle's own Z. The event is raised once
                // per chip per frame while that chip is within 1 unit.
                if (Vector3.Distance(particleList[i].position, new Vector3(destination.x, destination.y, particleList[i].position.z)) <= 1f)
                {
                    if (ChipReachedTarget != null) ChipReachedTarget(this, null);
                }
            }

            particleSystemToUse.SetParticles(particleList, particleSystemToUse.particleCount);


            // Finishes on the first frame past seconds, so the last positions written are at the
            // target.
            if (t > seconds)
            {
                move = false;
                particleSystemToUse.Clear();
                particleSystemToUse.Stop();
                if (DoneMovingChips != null) DoneMovingChips(this, null);
                t = 0f;

            }
        }
    }

}
