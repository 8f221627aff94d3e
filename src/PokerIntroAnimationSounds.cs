/*
 * Each public parameterless method passes a fixed clip name to SoundManager.Instance.PlayMusic,
 * which makes them usable as animation event targets.
 */
using UnityEngine;

public class PokerIntroAnimationSounds : MonoBehaviour
{
    public void PlayImpactSound()
    {
        SoundManager.Instance.PlayMusic("SpotImpact");
    }

    public void PlayEarningSound()
    {
        SoundManager.Instance.PlayMusic("SponsorshipReward");
    }

    public void PlaySwoopSound()
    {
        SoundManager.Instance.PlayMusic("OpenMenu");
    }

    public void PlayFlySound()
    {
        SoundManager.Instance.PlayMusic("Bust");
    }
}
