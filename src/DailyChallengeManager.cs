using System;

/// <summary>
/// Daily challenges: matches at DailyChallengeSpot spots.
/// </summary>
public static class DailyChallengeManager
{
	/// <summary>
	/// Raised when the user enters a daily-challenge match.
	/// </summary>
	public static Action OnChallengeStarted;
}
