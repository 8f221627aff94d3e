/*
 * Shows a number of ticket images taken from this object's children, and can animate them in and
 * attach particle effects. Show and AnimateRoutine activate the first amount children in sibling
 * order and hide the rest. The animation fades each shown ticket in and slides it from x = 300
 * back to its layout position, staggered one after another. The separate tickets list is used for
 * particles: AddParticles replaces each ticket's particle object, and MoveParticles sends a target
 * to the active ones.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TicketRewardImages : MonoBehaviour
{
    public HorizontalLayoutGroup horizontalLayoutGroup;

    /// <summary>
    /// Particle instances created by AddParticles, kept in step with each ticket's particles field.
    /// </summary>
    List<MoveParticlesComp> particles;
    
    public List<TicketImage> tickets;

    void Awake()
    {
        particles = new List<MoveParticlesComp>();
    }

    public void Show(int amount)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
			
            if (i < amount)
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }

    internal void HideAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            Image image = t.GetComponent<Image>();
            // A zero-duration DOFade sets the alpha at once.
            image.DOFade(0, 0);
        }
    }

    public void Animate(int amount, float delay)
    {
        StartCoroutine(AnimateRoutine(amount, delay));
    }

    IEnumerator AnimateRoutine(int amount, float delay)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (i < amount)
            {
                Image image = t.GetComponent<Image>();
                image.DOFade(0, 0);
                t.gameObject.SetActive(true);
            }
            else
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
        
        
        
        yield return new WaitForSeconds(delay);
        
        // The layout group is disabled during the tweens so it does not reposition the children
        // itself; it is re-enabled once they end.
        horizontalLayoutGroup.enabled = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (i < amount)
            {
                RectTransform rect = t.GetComponent<RectTransform>();
                Image image = t.GetComponent<Image>();
                // The x is read before the jump to 300, so the tween returns each ticket to its
                // laid-out position.
                float position = rect.anchoredPosition.x;
                image.DOFade(0, 0);
                t.gameObject.SetActive(true);
                // Each child starts 0.1 s after the previous one; for example, the third ticket (i
                // = 2) starts at 0.2 s.
                image.DOFade(1, 0.5f).SetDelay(0.1f * i);
                rect.DOAnchorPosX(300, 0).SetDelay(0.1f * i);
                rect.DOAnchorPosX(position, 0.5f).SetDelay(0.1f * i).SetEase(Ease.OutBack);
            }
        }
        
        // Waits until the last tween has ended. For 3 tickets this is 0.8 s, while the last tween
        // starts at 0.2 s and ends at 0.7 s.
        yield return new WaitForSeconds(0.5f + (0.1f * amount));
        AddParticles();
        horizontalLayoutGroup.enabled = true;
    }
    
    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        // Does nothing while this object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        
        for (int i = 0; i < tickets.Count; i++)
        {
            if (tickets[i].gameObject.activeSelf)
            {
                tickets[i].particles.MoveParticles(target, totalAmount);
            }
        }
    }

    public void AddParticles()
    {
        for (int i = 0; i < tickets.Count; i++)
        {
            if (tickets[i].particles != null)
            {
                // The old particle object is removed and destroyed first, so repeated calls leave
                // at most one per ticket.
                particles.Remove(tickets[i].particles);
                Destroy(tickets[i].particles.gameObject);
            }

            if (tickets[i].gameObject.activeSelf)
            {
                // Only active tickets get a new instance of the shared ticket particle prefab,
                // placed at the ticket's origin with the shared path.
                GameObject go = Instantiate(MenuManager.Instance.ticketParticles.gameObject, tickets[i].transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                
                MoveParticlesComp moveTo = go.GetComponent<MoveParticlesComp>();
                particles.Add(moveTo);
                moveTo.path = MenuManager.Instance.ticketParticlesPath;

                tickets[i].particles = moveTo;
            }
        }
    }
}
