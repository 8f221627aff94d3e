using UnityEngine;
using UnityEngine.UI;

public class UIChipReward : MonoBehaviour
{
  public ChipRewardImages images;
  public Text value;
  
  /// <summary>
  /// currentAmount is not used; the count always starts from 0.
  /// </summary>
  long currentAmount = 0;
  long targetAmount = 0;

  float timer = 0f;
  public float duration = 0f;
  bool show = false;
  string _prefix = string.Empty;

  public void Show(long amount, string prefix = "")
  {
    if (gameObject.activeInHierarchy == false)
    {
      return;
    }
    
    targetAmount = amount;

    // The count starts again from 0 and takes duration seconds.
    timer = 0f;
    show = true;
    
    // A non-empty prefix gets a space after it, for example "+" becomes "+ ".
    _prefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix + " ";

    images.Show(amount);
  }

  void OnEnable()
  {
    DailyChallengeManager.OnChallengeStarted += OnChallengeStarted;
  }
  
  void OnDisable()
  {
    // Clearing the remembered amount makes the next Show rebuild the stack even if the amount has
    // not changed.
    images.Reset();
    DailyChallengeManager.OnChallengeStarted -= OnChallengeStarted;
  }

  void OnChallengeStarted()
  {
    if (SceneLoader.Instance.GetActiveScene().name == SceneNames.WORLD_SCENE)
    {
      images.Reset();
    }
  }

  void Update()
  {
    if (show)
    {
      CountUp();
    }
  }
  
  void CountUp( )
  {
    timer += Time.deltaTime;
    
    float t = timer / duration;
    if (t > 1f)
    {
      t = 1f;
    }

    // At the end the target itself is shown, as a float can't hold every large amount.
    long amount = t >= 1f ? targetAmount : (long)Mathf.Lerp(0, targetAmount, t);
    value.text = _prefix + UITools.ShortFormatNumber(amount, true, 10000, 3);
    
    // Counting stops once t reaches 1.
    if (amount == targetAmount)
    {
	    show = false;
	    timer = 0f;
    }
  }
}
