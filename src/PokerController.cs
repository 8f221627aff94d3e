using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IxdeTo.PokerEngine.Core;
using DG.Tweening;

/// <summary>
/// Wrapper for PokerEngine.
/// Games will call functions on this script, not the engine.
/// </summary>
public class PokerController : MonoBehaviour
{
    public bool _initialized;
    /// <summary>
    /// The poker engine instance prefab
    /// </summary>
    public GameObject PokerEngine;
    private GameObject mPokerEngineObject;

    /// <summary>
    /// Reference to the instance PokerEngine
    /// </summary>
    private PokerEngine mPokerEngine;    
    
    public int Speed;

    private static PokerController _instance;    

    public void Awake() {
        // The engine is created per controller, so every method below depends on Awake having run
        // first.
        mPokerEngineObject = Instantiate(PokerEngine, Vector3.zero, Quaternion.identity);
        mPokerEngineObject.transform.parent = transform;

        mPokerEngine = mPokerEngineObject.GetComponent<PokerEngine>();

        // Instanitiate BotsManager
        GameObject biBotManager = new GameObject();
        biBotManager.transform.parent = transform;
        biBotManager.AddComponent<BotsManager>();
        biBotManager.name = "BotsManager";

        //register input events
        InputManager.OnKeyDownInput += OnInput;
        // The last controller to wake replaces the instance; nothing clears it when the controller
        // is destroyed.
        _instance = this;
    }

    private void OnInput(KeyCode key)
    {
        // Debug keys: D, F and E force-end the game with positions 2, 1 and 4; H stops the game.
        if( key == KeyCode.D)
            this.ForceEndPokerGame(2,false);
        if (key == KeyCode.F)
            this.ForceEndPokerGame(1, false);
        if (key == KeyCode.E)
            this.ForceEndPokerGame(4, false);
        if (key == KeyCode.H)
            this.StopPoker();
    }

	private void OnDestroy()
    {
        InputManager.OnKeyDownInput -= OnInput;
    }
    /// <summary>
    /// Returns the singleton instance of PokerController
    /// </summary>
    public static PokerController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Start the poker game
    /// </summary>
    /// <param name="gameInfo"> Data specific to this game </param>
    /// <param name="players"> List of players we need to play with </param>
    public void StartPoker(PokerGameData gameInfo, List<PokerPlayerInfo> players)
    {
        mPokerEngine.StartPoker(gameInfo, players);
    }

    /// <summary>
    /// Start the poker game.
    /// Resumes saved data
    /// </summary>
    /// <param name="savedData">PokerGameData Saved poker data</param>
    /// <param name="pokerMemory">PokerMemory Saved poker memory</param>
    public void StartPoker(PokerGameData savedData, PokerMemory pokerMemory) {
        mPokerEngine.StartPoker(savedData, pokerMemory);
    }

    /// <summary>
    /// Stop the poker game
    /// </summary>
    public void StopPoker()
    {
        mPokerEngine.StopPoker();
    }    
     /// <summary>
    /// Set Speed
    /// </summary>
    /// <param name="_speed"></param>
    public void SetSpeed(float _speed, bool save=true)
    {
        mPokerEngine.SetSpeed(_speed, save);
    }
    /// <summary>
    /// Get animation speed
    /// </summary>
    /// <returns></returns>
    public float GetSpeed()
    {
        // Reads the engine's current speed, which SetSpeed may have changed without saving.
        return mPokerEngine.mSpeed;
    }
    /// <summary>
    /// Returns the PokerGameData for this poker game  
    /// Used for stoping and resuming a game
    /// </summary>
    /// <returns></returns>
    public PokerGameData GetPokerGameData()
    {
        return mPokerEngine.PokerGameData;
    }

    /// <summary>
    /// Returns the PokerMemory for this poker game  
    /// Used for stoping and resuming a game
    /// </summary>
    /// <returns></returns>
    public PokerMemory GetPokerMemory()
    {
        return mPokerEngine.PokerMemory;
    }

    public List<PokerPlayerInfo> GetPlayers()
    {
        return mPokerEngine.GetPlayers();
    }

    /// <summary>
    /// Skips the call when the engine is missing, unlike the other wrappers, which would throw a
    /// NullReferenceException.
    /// </summary>
    public void ForceEndPokerGame( int _position = 1, bool leftTable = false )
    {
        if( mPokerEngine != null ) {
            mPokerEngine.ForceEndPokerGame( _position, leftTable );
        }
    }


}
