/*
 * Serializable record of the objectives system's persisted state: previously chosen types, last
 * day played, counters, and the current and newly selected objectives.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectivesSaveData
{
    public List<ObjectiveType> previousSelectedObjectiveTypes = new List<ObjectiveType>();
    public string lastDayPlayed = null;
    public int matchesPlayedSinceUsingObjectives = 0;
    public ObjectiveData currentObjective = null;
    public int reminderTipShownCount = 0;
    public List<ObjectiveData> selectedNewObjectives = null;
    public int selectedNewObjectivesCount = 0;
    public int amountCompleted = 0;
    public bool introduced = false;
}
