/*
 * Counts a reputation number up from zero in the text field, and can later count it down to zero
 * and fade out. Show and Hide only set state, and Update advances the count each frame. Both
 * counts share the timer and duration fields. Hide with countDown also spawns reputation
 * particles; without it, Hide only changes the duration.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIReputationReward : MonoBehaviour
{
    public Image         image = null;
    public Text          textField = null;
    
    private bool         show = false;
    private bool         countDown = false;   
    private float        timer = 0f;
    private float        duration = 0f;
    private float        currentAmount = 0.0f;
    private float        targetAmount = 0.0f;

    
    /// <summary>
    /// With the default duration of 0, timer / duration becomes infinite after the first frame and
    /// is clamped to 1, so the target appears at once.
    /// </summary>
    public void Show(float amount, float duration = 0.0f)
    {
        targetAmount = amount;
        this.duration = duration;
        show = true;
    }

    void Update()
    {
        if (show)
        {
            CountUp();
        }
        if (countDown)
        {
            CountDown();
        }
    }
    
    void CountUp()
    {
        timer += Time.deltaTime;
        float t = timer / duration;
        if (t > 1f)
        {
            t = 1f;
        }
        
        // Interpolates from zero toward the target; the count stops once t reaches 1 and the value
        // equals the target.
        currentAmount = Mathf.Lerp(0, targetAmount, t);
        textField.text = (int)currentAmount + " " + LanguageManager.GetText("REPUTATION");
        if (currentAmount == targetAmount)
        {
            timer = 0f;
            show = false;		
        }
    }
    
    void CountDown()
    {
        timer += Time.deltaTime;
        float t = timer / duration;
        if (t > 1f)
        {
            t = 1f;
        }
        
        // Lerps from the current value rather than a fixed start, so the count eases toward zero;
        // for example, t = 0.5 from 100 gives 50. It ends when t reaches 1 at the latest.
        currentAmount = Mathf.Lerp(currentAmount, targetAmount, t);
        textField.text = (int)currentAmount + " " + LanguageManager.GetText("REPUTATION");
        if (currentAmount == targetAmount)
        {
            // Once the count reaches zero, the text and image fade out over 0.5 s.
            textField.DOFade(0, 0.5f);
            image.DOFade(0, 0.5f);
            timer = 0f;
            countDown = false;		
        }
    }
    
    public void Hide(float duration, bool countDown)
    {
        if (countDown)
        {
            targetAmount = 0f;
            timer = 0;
            this.duration = duration;
            this.countDown = true;
            MenuParticleManager.Instance.SpawnParticles(new Vector2(0, -200),  ParticleTarget.Reputation, 0L, .5f, LevelUI.LevelParticlesID, true);
        }
        else
        {
            this.duration = duration;
        }
    }
}
