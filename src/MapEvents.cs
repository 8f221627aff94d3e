using System;

/// <summary>
/// Events of the world map.
/// </summary>
public static class MapEvents
{
	public static Action<Spot> OnClickedTrophy;
	public static Action OnIntroCompleted;
}
