using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum ObjectivesManagerState
{
    IN_PROGRESS,
    IDLE_WITH_OBJECTIVES,
    IDLE_WITHOUT_OBJECTIVES
}

/// <summary>
/// Holds the active objective and the day's offer, saved as ObjectivesSaveData. Each new day (of
/// TimeManager.RealTime) offers NEW_OBJECTIVES_PER_DAY objectives of types not offered before; the
/// record of offered types starts over once every type was offered. StartObjective makes one active.
/// The one ObjectiveProgressChecker feeds its progress; at the target the reward is paid, and the
/// objective is let go once its pop-up has played or the next scene loads.
/// </summary>
public class ObjectivesManager : Singleton<ObjectivesManager>
{
    public static Action<int, int> OnObjectiveProgressChanged;
    public static Action<ObjectivesManagerState> OnObjectivesManagerStateChanged;

    private const string SAVE_KEY = "ObjectivesSaveData";
    private const int NEW_OBJECTIVES_PER_DAY = 3;

    private ObjectivesSaveData _data;
    private ObjectiveProgressChecker _progressChecker;

    private void Awake()
    {
        _data = JsonUtility.FromJson<ObjectivesSaveData>(Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY));
        if (_data == null)
        {
            _data = new ObjectivesSaveData();
        }
        if (_data.selectedNewObjectives == null)
        {
            _data.selectedNewObjectives = new List<ObjectiveData>();
        }
        Refresh();
    }

    /// <summary>
    /// The checker asks for this manager's Instance, so it is made here rather than in Awake.
    /// </summary>
    private void Start()
    {
        _progressChecker = new ObjectiveProgressChecker();
        _progressChecker.OnUpdateProgress += OnUpdateProgress;
        _progressChecker.OnResetProgress += OnResetProgress;
        ObjectiveMessage.OnObjectiveMessageAnimCompleted += Refresh;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public ObjectiveData GetActiveObjective()
    {
        return _data.currentObjective;
    }

    public ObjectivesManagerState GetObjectivesState()
    {
        if (_data.currentObjective != null)
        {
            return ObjectivesManagerState.IN_PROGRESS;
        }
        return _data.selectedNewObjectives.Count > 0 ? ObjectivesManagerState.IDLE_WITH_OBJECTIVES : ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES;
    }

    /// <summary>
    /// Makes the objective with this id (from ObjectivesConfig) the active one from now on, taking
    /// it out of the day's offer. An id that ObjectivesConfig doesn't hold is ignored.
    /// </summary>
    public void StartObjective(string id)
    {
        ObjectivesManagerState previousState = GetObjectivesState();
        ObjectiveData objective = ObjectivesConfig.objectDataList.Find(o => o.id == id);
        if (objective == null)
        {
            return;
        }
        _data.currentObjective = JsonUtility.FromJson<ObjectiveData>(JsonUtility.ToJson(objective));
        _data.currentObjective.startTime = Singleton<TimeManager>.Instance.RealTime;
        _data.selectedNewObjectives.RemoveAll(o => o.id == id);
        _data.selectedNewObjectivesCount++;
        SaveAndAnnounce(previousState);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Refresh();
    }

    /// <summary>
    /// Lets a reached or expired objective go and offers new objectives on a new day.
    /// </summary>
    private void Refresh()
    {
        ObjectivesManagerState previousState = GetObjectivesState();
        if (_data.currentObjective != null && (_data.currentObjective.currentAmount >= _data.currentObjective.targetAmount || IsExpired()))
        {
            _data.currentObjective = null;
        }

        string today = (Singleton<TimeManager>.Instance.RealTime / 86400).ToString();
        if (_data.lastDayPlayed != today)
        {
            _data.lastDayPlayed = today;
            _data.selectedNewObjectives = new List<ObjectiveData>();
            _data.selectedNewObjectivesCount = 0;
            while (_data.selectedNewObjectives.Count < NEW_OBJECTIVES_PER_DAY)
            {
                List<ObjectiveData> candidates = ObjectivesConfig.objectDataList.FindAll(o => !_data.previousSelectedObjectiveTypes.Contains(o.objectiveType));
                if (candidates.Count == 0)
                {
                    _data.previousSelectedObjectiveTypes = _data.selectedNewObjectives.ConvertAll(o => o.objectiveType);
                    continue;
                }
                ObjectiveData objective = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                _data.selectedNewObjectives.Add(objective);
                _data.previousSelectedObjectiveTypes.Add(objective.objectiveType);
            }
        }
        SaveAndAnnounce(previousState);
    }

    /// <summary>
    /// True once the active objective's duration has passed since it started.
    /// </summary>
    private bool IsExpired()
    {
        return Singleton<TimeManager>.Instance.RealTime >= _data.currentObjective.startTime + _data.currentObjective.duration;
    }

    /// <summary>
    /// Progress stops at the target, where the reward is paid once and the completion counted. An
    /// expired objective ends unrewarded.
    /// </summary>
    private void OnUpdateProgress(int amount)
    {
        ObjectiveData objective = _data.currentObjective;
        if (IsExpired())
        {
            Refresh();
            return;
        }
        if (objective.currentAmount >= objective.targetAmount)
        {
            return;
        }
        int previousAmount = objective.currentAmount;
        objective.currentAmount = Mathf.Min(previousAmount + amount, objective.targetAmount);
        if (objective.currentAmount >= objective.targetAmount)
        {
            _data.amountCompleted++;
            PlayerManager.Instance.UserChips += objective.rewardAmount;
            Singleton<Statistics>.Instance.data.objectivesCompleted++;
            Singleton<Statistics>.Instance.Save();
        }
        SaveAndAnnounce(ObjectivesManagerState.IN_PROGRESS);
        if (OnObjectiveProgressChanged != null)
        {
            OnObjectiveProgressChanged(objective.currentAmount, previousAmount);
        }
    }

    private void OnResetProgress()
    {
        ObjectiveData objective = _data.currentObjective;
        int previousAmount = objective.currentAmount;
        if (previousAmount == 0 || previousAmount >= objective.targetAmount)
        {
            return;
        }
        objective.currentAmount = 0;
        SaveAndAnnounce(ObjectivesManagerState.IN_PROGRESS);
        if (OnObjectiveProgressChanged != null)
        {
            OnObjectiveProgressChanged(0, previousAmount);
        }
    }

    private void SaveAndAnnounce(ObjectivesManagerState previousState)
    {
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY, JsonUtility.ToJson(_data));
        if (GetObjectivesState() != previousState && OnObjectivesManagerStateChanged != null)
        {
            OnObjectivesManagerStateChanged(GetObjectivesState());
        }
    }
}
