using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Objectives, from the events of a match to the reward.</summary>
public class ObjectivesTests : SocialGameTest
{
	static ObjectiveData Objective => ObjectivesManager.Instance.GetActiveObjective();

	/// <summary>Saves this objective as the active one, started that many seconds ago, as an earlier run would have.</summary>
	void SaveObjective(ObjectiveData objective, int secondsAgo = 0)
	{
		objective.startTime = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAgo;
		Directory.CreateDirectory(DataPath);
		PlayerPrefs.SetString("ObjectivesSaveData", JsonUtility.ToJson(new ObjectivesSaveData { currentObjective = objective }));
	}

	/// <summary>A user 29 all-ins into "go all-in 30 times" plays a match: the next all-in pays the reward, the pop-up tells it,
	/// the completed pop-up plays back on the world map until claimed, and it is kept.</summary>
	[Fact]
	public void AllInObjective_APlayedMatchReachesTheReward()
	{
		ObjectiveData allIn30 = JsonUtility.FromJson<ObjectiveData>(JsonUtility.ToJson(ObjectivesConfig.objectDataList.Find(o => o.id == "5")));
		allIn30.currentAmount = 29;
		SaveObjective(allIn30);
		Launch();
		Assert.Equal(ObjectivesManagerState.IN_PROGRESS, ObjectivesManager.Instance.GetObjectivesState());
		ObjectiveMessage popup = UnityEngine.Object.FindObjectOfType<ObjectiveMessage>();

		bool usersTurn = false;
		PokerEventHandler.PokerRoomWaitingForDecisionEvent += (player, time, data, skip) => usersTurn |= player.IsHuman && !skip;
		WorldManager.Instance.GetSpot("MIAMI").ClickedSpot();
		long chips = 0;
		for (int i = 0; i < 5000 && Objective.currentAmount < 30; i++)
		{
			EngineLoop.Frame();
			if (!usersTurn)
				continue;
			usersTurn = false;
			chips = PlayerManager.Instance.UserChips;
			PokerEventHandler.PokerDecision(PlayerManager.Instance.UserInfo.PlayerId, PokerAction.ALLIN);
		}
		Assert.Equal(30, Objective.currentAmount);
		Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);

		EngineLoop.Run(1);
		Assert.Equal(new[] { "29", "30", "30" }, new[] { "m_PreviousProgressText", "m_ProgressText", "m_MaxProgressText" }.Select(f => Field<Text>(popup, f).text));
		Assert.Equal(1f, Field<CanvasGroup>(popup, "m_MessageCG").alpha);
		EngineLoop.Run(3);
		Assert.Equal(0f, Field<CanvasGroup>(popup, "m_MessageCG").alpha);
		Assert.NotEqual(ObjectivesManagerState.IN_PROGRESS, ObjectivesManager.Instance.GetObjectivesState());
		var completed = Field<ObjectiveCompletedMessage>(popup, "m_ObjectiveCompletedMessage");
		Assert.False(completed.gameObject.activeInHierarchy);

		chips = PlayerManager.Instance.UserChips;
		Input.PressKey(KeyCode.E);
		for (int i = 0; i < 2000 && !WorldManager.Instance; i++)
			EngineLoop.Frame();
		EngineLoop.Run(2);
		Assert.Equal((Text("COMPLETED"), Text("CLAIM_NOW"), 1f), (Field<Text>(completed, "m_CompletedText").text, Field<Text>(completed, "m_ClaimText").text, Field<CanvasGroup>(completed, "m_MessageCG").alpha));
		completed.GetComponentInChildren<Button>().onClick.Invoke();
		Assert.Equal(0f, Field<CanvasGroup>(completed, "m_MessageCG").alpha);
		Relaunch();
		Assert.Equal(chips, PlayerManager.Instance.UserChips);
		Assert.Equal(1, Statistics.Instance.data.objectivesCompleted);
		Assert.Null(Objective);
	}

	/// <summary>An objective started in an earlier run ends unrewarded once its hour has passed; an unknown id changes nothing.</summary>
	[Fact]
	public void Objective_ExpiresAfterItsDuration_AndUnknownIdsAreIgnored()
	{
		SaveObjective(JsonUtility.FromJson<ObjectiveData>(JsonUtility.ToJson(ObjectivesConfig.objectDataList.Find(o => o.id == "5"))), 3570);
		Launch();
		MatchManager.Instance.CurrentSpot = WorldManager.Instance.GetSpot("MIAMI");
		GameEvents.OnUserAllin();
		ObjectivesManager.Instance.StartObjective("99");
		Assert.Equal(("5", 1), (Objective.id, Objective.currentAmount));
		EngineLoop.Run(15);
		GameEvents.OnUserAllin();
		Assert.Null(Objective);
	}

	/// <summary>A status symbol is bought only with enough chips: it pays, counts for BUY_STATUS_SYMBOL and shows owned in the profile after a restart.</summary>
	[Fact]
	public void StatusSymbol_BoughtWithEnoughChips_CountsAndIsKept()
	{
		Launch();
		ObjectivesManager.Instance.StartObjective("9");
		Commands.Run("call StatusSymbolManager.Buy car_1");
		Assert.Equal((20000L, 0), (PlayerManager.Instance.UserChips, Objective.currentAmount));
		PlayerManager.Instance.UserChips = 150000;
		Commands.Run("call StatusSymbolManager.Buy car_1");
		Assert.Equal((50000L, 1), (PlayerManager.Instance.UserChips, Objective.currentAmount));

		Relaunch();
		MenuManager.Instance.transform.Find("SocialMenu").GetComponent<BaseMenu>().Show();
		Transform strip = UnityEngine.Object.FindObjectOfType<ProfileMenuStatusSymbols>().statusSymbolContainer;
		Assert.Equal((1f, 60f / 255f), (strip.Find("car_1").GetComponent<Image>().color.a, strip.Find("car_2").GetComponent<Image>().color.a));
	}

	/// <summary>All-ins and winning hands don't count at a daily-challenge spot.</summary>
	[Theory]
	[InlineData("5", "MIAMI", 1)]
	[InlineData("5", "DAILY_CHALLENGE", 0)]
	[InlineData("15", "DAILY_CHALLENGE", 0)]
	public void Objective_DoesNotCountAtDailyChallengeSpots(string objectiveId, string spotId, int expected)
	{
		Launch();
		ObjectivesManager.Instance.StartObjective(objectiveId);
		MatchManager.Instance.CurrentSpot = WorldManager.Instance.GetSpot(spotId);
		GameEvents.OnUserAllin();
		GameEvents.OnUserHandWon(HandValue.FLUSH);
		Assert.Equal(expected, Objective.currentAmount);
	}

	/// <summary>While a saved match is being resumed, its events don't count until play continues.</summary>
	[Fact]
	public void Objective_DoesNotCountWhileASavedMatchResumes()
	{
		Launch();
		ObjectivesManager.Instance.StartObjective("7");
		MatchManager.Instance.CurrentSpot = WorldManager.Instance.GetSpot("MIAMI");
		GameEvents.OnSaveDataFound();
		GameEvents.UserBustedPlayer();
		Assert.Equal(0, Objective.currentAmount);
		PokerEventHandler.Continue();
		GameEvents.UserBustedPlayer();
		Assert.Equal(1, Objective.currentAmount);
	}

	/// <summary>A streak objective starts over after a match that gave no trophy (no prize, or no better place than before).</summary>
	[Theory]
	[InlineData(0, KeyCode.F, 2)]
	[InlineData(0, KeyCode.E, 0)]
	[InlineData(1, KeyCode.D, 0)]
	public void InARowObjective_StartsOverAfterAMatchWithoutTrophy(int bestPlace, KeyCode end, int expected)
	{
		SaveObjective(new ObjectiveData { id = "row", objectiveType = ObjectiveType.WIN_TROPHIES_IN_ROW, targetAmount = 3, currentAmount = 2, rewardAmount = 1000, duration = 3600 });
		PlayerPrefs.SetString("Spot_MIAMI", "{\"finishedAtPosition\":" + bestPlace + "}");
		Launch();
		PlayMatch("MIAMI", end);
		Assert.Equal(expected, Objective.currentAmount);
	}

	/// <summary>WIN_CHIPS adds the prize of the place that the clicked trophy stands for, and pays at the target.</summary>
	[Fact]
	public void WinChipsObjective_CountsThePrizeOfEachTrophy()
	{
		Launch();
		ObjectivesManager.Instance.StartObjective("37");
		PlayMatch("DALLAS", KeyCode.D);
		WorldManager.Instance.GetSpot("DALLAS").ClickedTrophy();
		Assert.Equal(5000, Objective.currentAmount);

		PlayMatch("DALLAS", KeyCode.F);
		long chips = PlayerManager.Instance.UserChips;
		WorldManager.Instance.GetSpot("DALLAS").ClickedTrophy();
		Assert.Equal(8000, Objective.currentAmount);
		Assert.Equal(chips + 1000, PlayerManager.Instance.UserChips);
	}
}
