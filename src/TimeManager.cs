using System;
using UnityEngine;

/// <summary>
/// The game's clock: RealTime is the Unix time in seconds, taken from the system clock at Awake
/// and then advanced by the frame loop's unscaled time. OnTimeValueUpdated ticks once per second.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
	public static Action OnTimeValueUpdated;

	private int _startTime;
	private float _elapsed;

	public int RealTime
	{
		get { return _startTime + (int)_elapsed; }
	}

	private void Awake()
	{
		_startTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	private void Update()
	{
		int previous = RealTime;
		_elapsed += Time.unscaledDeltaTime;
		if (RealTime != previous && OnTimeValueUpdated != null)
			OnTimeValueUpdated();
	}
}
