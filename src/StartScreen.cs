/*
 * Runs the start screen. At Start it moves the main comet, raises LogoStart and plays the start
 * screen sound. When MoveTo reports that the comet reached the end of its path, a saved tournament
 * is resumed if TournamentManager starts one; otherwise the world scene is loaded. In both cases
 * LogoEnd is raised afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StartScreen : MonoBehaviour
{
  public MoveTo mainComet;

  /// <summary>
  /// The empty delegate lets both events be raised without a null check.
  /// </summary>
  public static event EventHandler LogoStart = delegate { };

  public static event EventHandler LogoEnd = delegate { };

  [SerializeField]
  List<GameObject> subTitleList = new List<GameObject>();

  void Awake()
  {
    // The event is static, so the handler is removed in OnDestroy to stop calls reaching a
    // destroyed screen.
    MoveTo.CometAtEndOfPath += OnCometAtEnd;
  }

  void Start()
  {
    StartComet();
    LogoStart(this, null);

    SoundManager.Instance.PlaySound("StartScreen", 0f, -1f, 1f, false);
  }

  void OnDestroy()
  {
    MoveTo.CometAtEndOfPath -= OnCometAtEnd;
  }

  public void StartComet()
  {
    mainComet.MoveComet();
  }

  void OnCometAtEnd(object sender, EventArgs e)
  {
    if (Singleton<TournamentManager>.Instance.StartSavedTournament() == false)
    {
      SceneLoader.Instance.LoadScene(SceneNames.WORLD_SCENE);
    }

    LogoEnd(this, null);
  }
}
