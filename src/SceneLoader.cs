/*
 * Persistent singleton that hides scene changes behind an overlay. It fades the overlay in, loads
 * the target scene asynchronously, and fades the overlay out once the new scene is active.
 * LoadScene picks one of several transitions from the target scene, the previous scene, a saved
 * intro flag and an A/B test answer. The choices are a full loading screen with logo and tip, a
 * plain loading screen, a short black fade, or intro text. Each fade-in completion starts the
 * load, and sceneLoaded triggers the matching fade-out. The fade-out then releases the
 * notification lock that LoadScene took.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour{

	[Header("Loading Screen Attributes")]
    public CanvasGroup blackBackground;
    [Space]
    public CanvasGroup logo;
    public Image loader;
    public Image line;
    public TextMeshProUGUI loaderText;
    public TextMeshProUGUI tipText;

    [Space]
    public Text introText;

    private string _tipPreset;
    private List<string> tips;
    private string _sceneToLoad;
    private string _previousScene;

    private static SceneLoader _instance;

    public static System.Action OnLoadScene;
    public static System.Action OnFadeOutComplete;

    private bool _shortIntro;
    public bool ShortIntro => _shortIntro;

    public void Awake()
    {
        // Only the first instance survives scene loads; any later copy destroys its own
        // GameObject.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }
    private void Start()
    {
        Init();
    }
    public static SceneLoader Instance {
      get {
        return _instance;
      }
    }
    private void OnSceneLoaded(Scene args1, LoadSceneMode args2)
    {
      SetCamera();
      SceneLoaded();
    }
    private void SetCamera()
    {
      Canvas canvas = GetComponent<Canvas>();
      // The camera is assigned only once; after it is set, later scene loads keep it.
      if (canvas.worldCamera != null) return;
      canvas.worldCamera = GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>();
      canvas.sortingLayerID = SortingLayer.NameToID("HUDLayer");
    }

    public Scene GetActiveScene(){
      return SceneManager.GetActiveScene();
    }

    private void Init()
    {
      APIManager.OnAPIActionComplete += OnAPIActionComplete;
      // The A/B answer arrives later through OnAPIActionComplete, which sets _shortIntro. Until
      // then, ShortIntro is false.
      APIManager.Instance.ReportAPIAction("abTest", new object[] { "shortIntro" });

      SceneManager.sceneLoaded += OnSceneLoaded;
      tips = new List<string>{ "TIP_1", "TIP_2", "TIP_3", "TIP_4", "TIP_5", "TIP_6", "TIP_7", "TIP_8" };
      // The tip pool starts with eight entries. TIP_9 is added when no referral key is saved, and
      // TIP_10 and TIP_11 are added when the friend list is empty, so the pool holds 8 to 11 tips.
      if (!SaveAndLoadProxy.Instance.HasKey("saveKeyReferFriend")) tips.Add("TIP_9");
      if(FriendManager.Instance.GetPlayerFriendsList.Count == 0){
        tips.Add("TIP_10");
        tips.Add("TIP_11");
      }
      // The sceneLoaded subscription above is made after the current scene has loaded, so this
      // scene's camera and fade-out are set up by direct calls.
      SetCamera();
      SceneLoaded();

    }

    void OnDestroy(){
      SceneManager.sceneLoaded -= OnSceneLoaded;
      APIManager.OnAPIActionComplete -= OnAPIActionComplete;
    }

    private void SceneLoaded(){

      string sceneName = SceneManager.GetActiveScene().name;

      if(sceneName == SceneNames.WORLD_SCENE){
        // -1 is the default returned when nothing is saved; any stored value means the intro has
        // already been shown.
        if(SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1) {
          if(_previousScene == SceneNames.START_SCENE){
            FadeOutLoadingScreen(true);
          }else{
            FadeOutLoadingScreen(false);
          }
        }else if (ShortIntro){
          FadeOutShortIntro(0.3f);
        }else{
          FadeOutIntro();
        }
      }else if(sceneName == SceneNames.POKER_SCENE || sceneName == SceneNames.BLACKJACK_SCENE || sceneName == SceneNames.SLOTS_SCENE){
        if(_previousScene == SceneNames.START_SCENE){
          FadeOutLoadingScreen(true);
        }else{
          FadeOutLoadingScreen(false);
        }
      }else if(sceneName == SceneNames.START_SCENE){
        FadeOutLoadingScreen(false);
      }else{
        // No fade-out starts for other scene names, so OnFadeOutCompleted is not reached.
        Debug.LogError("ERROR: Unknown scene name was given => " + sceneName);
      }
    }

    public void LoadScene(string sceneName){

        // The lock is keyed by this object's name and removed in OnFadeOutCompleted after the new
        // scene's fade-out finishes.
        NotificationManager.Instance.AddLock(name);
        // The previous scene is recorded here so that SceneLoaded can choose the fade-out that
        // matches the fade-in used now.
        _previousScene = SceneManager.GetActiveScene().name;
        _sceneToLoad = sceneName;

        if(sceneName == SceneNames.WORLD_SCENE){
          if (_previousScene == SceneNames.START_SCENE)
          {
          	if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1)
            {
              FadeInLoadingScreen(true);
            }
            else if (ShortIntro){
              FadeInShortIntro(0.1f);
            }
            else
            {
              FadeInIntro(0.5f);
            }
          }else{
            FadeInLoadingScreen(false);
          }
        }else if(sceneName == SceneNames.POKER_SCENE || sceneName == SceneNames.BLACKJACK_SCENE || sceneName == SceneNames.SLOTS_SCENE){
          if(_previousScene == SceneNames.START_SCENE){
            FadeInLoadingScreen(true);
          }else{
            FadeInLoadingScreen(false);
          }
        }else if(sceneName == SceneNames.START_SCENE){
          FadeInLoadingScreen(false);
        }else{
          // Nothing fades in for other scene names, so OnFadeInCompleted, and with it the load,
          // never runs.
          Debug.LogError("ERROR: Unknown scene name was given => " + sceneName);
        }

    }

    private void FadeInLoadingScreen(bool showStartScreenAttributes){

        blackBackground.gameObject.SetActive(true);
        loader.gameObject.SetActive(true);
        loaderText.gameObject.SetActive(true);

        loaderText.alpha = 0;
        tipText.alpha = 0;
        logo.alpha = 0;
        loader.color = new Color(1, 1, 1, 0);// Necessary to allow for thick border color change
        blackBackground.alpha = 0;

        loaderText.font = TMPFontManager.instance.GetCurrentFont();
        loaderText.text = LanguageManager.GetText("LOADING");

        if(showStartScreenAttributes){

          line.gameObject.SetActive(true);
          logo.gameObject.SetActive(true);
          tipText.gameObject.SetActive(true);

          logo.alpha = 1;
          // In this variant, the load starts when the line's 0.5 second fade to 0.2 alpha
          // completes, together with the background fade.
          line.DOFade(0.20f, 0.50f).SetEase(Ease.OutSine).OnComplete(new TweenCallback(OnFadeInCompleted));
          blackBackground.DOFade(1, 0.50f).SetEase(Ease.InSine);

          tipText.font = TMPFontManager.instance.GetCurrentFont();
          // Integer Random.Range excludes the upper bound, so with 11 tips the index is 0 to 10.
          tipText.text = "<color=#ED1A50><b><size=40>" + LanguageManager.GetText("TIP") + ":</size></b></color> " + LanguageManager.GetText(tips[UnityEngine.Random.Range(0, tips.Count)]);
          tipText.DOFade(1f,0.2F).SetEase(Ease.InSine).SetDelay(0.25f);

        }else{
          blackBackground.DOFade(1, 0.50f).SetEase(Ease.InSine).OnComplete(new TweenCallback(OnFadeInCompleted));
        }

        // The loader and its text start fading after 0.2 seconds and reach full alpha at 0.4
        // seconds, before the 0.5 second background fade ends.
        loader.DOFade(1, 0.2f).SetEase(Ease.InSine).SetDelay(0.2f);
        loaderText.DOFade(1, 0.2f).SetEase(Ease.InSine).SetDelay(0.2f);
    }
    private void FadeOutLoadingScreen(bool showStartScreenAttributes){

      if(HUD.Instance != null) HUD.Instance.HideCloseButton();

      // The background starts fully opaque. Its fade-out waits 0.4 seconds so the 0.2 second
      // element fades finish first, and it completes at 0.9 seconds.
      blackBackground.alpha = 1;

      if(showStartScreenAttributes){
        line.DOFade(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {line.gameObject.SetActive(false);});
        logo.DOFade(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {logo.gameObject.SetActive(false);});
      }

      tipText.DOFade(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {tipText.gameObject.SetActive(false);});
      loader.DOFade(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {loader.gameObject.SetActive(false);});
      loaderText.DOFade(0, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {loaderText.gameObject.SetActive(false);});

      blackBackground.DOFade(0, 0.50f).SetEase(Ease.OutSine).SetDelay(0.4f).OnComplete(new TweenCallback(OnFadeOutCompleted));
    }

    private void FadeInShortIntro(float duration = 0.1f){
        blackBackground.gameObject.SetActive(true);
        blackBackground.alpha = 0;
        blackBackground.DOFade(1, duration).SetEase(Ease.InSine).OnComplete(new TweenCallback(OnFadeInCompleted));
    }
    private void FadeOutShortIntro(float duration = 0.3f){

      blackBackground.gameObject.SetActive(true);

      blackBackground.DOFade(0, duration).SetEase(Ease.InSine).OnComplete(new TweenCallback(OnFadeOutCompleted));
      // The intro text is faded only if it is active, which covers arriving here after the long
      // intro was shown.
      if(introText.gameObject.activeInHierarchy) introText.DOFade(0, 0.5f).SetEase(Ease.InSine);

    }

    private void FadeInIntro(float duration = 0.5f){

        introText.gameObject.SetActive(true);
        blackBackground.gameObject.SetActive(true);
        blackBackground.alpha = 0;

        blackBackground.DOFade(1, duration).SetEase(Ease.InSine);

        // The text fade waits 1 second, so with the default duration of 0.5 seconds, the load
        // starts 1.5 seconds after the call.
        introText.DOFade(1, duration).OnComplete(new TweenCallback(OnFadeInCompleted)).SetDelay(1).SetEase(Ease.Linear);
    }
    private void FadeOutIntro(float duration = 0.3f){

        introText.gameObject.SetActive(true);
        blackBackground.gameObject.SetActive(true);

        blackBackground.DOFade(0, duration).SetEase(Ease.InSine).SetDelay(0.1f);

        // The background clears after 0.4 seconds, but completion, and with it the lock release,
        // waits for the text fade to finish at 1.5 seconds.
        introText.DOFade(0, 0.5f).SetEase(Ease.InSine).OnComplete(new TweenCallback(OnFadeOutCompleted)).SetDelay(1);
    }

    private void OnFadeInCompleted(){

    	// DOTween.Clear kills every active tween, not just this loader's, before the scene
    	// changes.
    	DOTween.Clear();
    	StartCoroutine(LoadAScene());
    }
    private void OnFadeOutCompleted(){
      blackBackground.gameObject.SetActive(false);
      if (OnFadeOutComplete != null) OnFadeOutComplete.Invoke();
      NotificationManager.Instance.RemoveLock(name);
    }

    public string PreviousSceneName {
      get {
        return _previousScene;
      }
    }

    IEnumerator LoadAScene()
    {
        // Two end-of-frame waits pass before OnLoadScene is raised and the asynchronous load
        // begins.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (OnLoadScene != null) OnLoadScene.Invoke();
        SceneManager.LoadSceneAsync(_sceneToLoad);
    }

   private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
	{
		if (actionName != null)
		{
			if (actionName == "abTest")
			{
				if (message == "shortIntro")
				{
					// The first argument is expected to be a string-keyed dictionary. A missing
					// "itemAmount" key means the long intro, and a present key is converted to
					// bool.
					Dictionary<string, object> dictionary = (Dictionary<string, object>)args[0];
					if (dictionary != null && dictionary.ContainsKey("itemAmount"))
					{
						_shortIntro = Convert.ToBoolean(dictionary["itemAmount"]);
					}
					else
					{
						_shortIntro = false;
					}
					Debug.Log("Show " + ((!_shortIntro) ? "long" : "short") + " intro");
				}
			}
		}
	}
}
