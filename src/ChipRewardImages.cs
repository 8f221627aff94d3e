/*
 * Keeps one chip stack under this object in step with a chip amount and passes particle calls on
 * to it. Show stores the last amount in stack, so a repeated call with the same value does
 * nothing. The first nonzero amount spawns a FicheStack through FicheManager, and later amounts
 * rebuild that same stack from FichesCalculator data. Reset clears only the stored amount, which
 * makes the next Show redraw even an unchanged amount.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChipRewardImages : MonoBehaviour
{
    internal FicheStack m_ficheStack;
    /// <summary>
    /// Last amount passed to Show. It is compared against new amounts to skip redundant redraws,
    /// and Reset sets it to zero.
    /// </summary>
    long stack;
    
    void Awake()
    {
    }

    public void Show(long amount)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (stack == amount)
        {
            return;
        }
        
        Reset();

        stack = amount;

        if (amount == 0)
        {
            return;
        }

        // Spawn and update pass the same 10, 5, false arguments, so a rebuilt stack is laid out
        // like a freshly spawned one.
        if (m_ficheStack == null)
        {
            m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5, false).GetComponent<FicheStack>();
        }
        else
        {
            m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5, false));
        }
    }
    
    /// <summary>
    /// A nonzero duration runs the same steps as Show(amount), except that it skips the activeSelf
    /// check.
    /// </summary>
    public void Show(long amount, float duration)
    {
        if (duration == 0f)
        {
            Show(amount);
        }
        else
        {
            if (stack == amount)
            {
                return;
            }
		        
            Reset();

            stack = amount;

            if (amount == 0)
            {
                return;
            }

            if (m_ficheStack == null)
            {
                m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5, false).GetComponent<FicheStack>();
            }
            else
            {
                m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5, false));
            }
        }
    }

    /// <summary>
    /// Both particle calls do nothing until a nonzero Show has created the stack.
    /// </summary>
    public void AddParticles()
    {
        if (m_ficheStack != null)
        {
            m_ficheStack.ShowParticles();
        }
    }
    
    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        if (m_ficheStack != null)
        {
            m_ficheStack.MoveParticles(target, totalAmount);
        }
    }

    public void Reset()
    {
        stack = 0;
    }
}
