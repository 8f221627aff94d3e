// Stands in for the ad network SDK behind AdManager: an interstitial plays for AdSeconds of game time, then reports that it was shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
	public static class AdNetwork
	{
		public static float AdSeconds = 5f;

		static readonly List<KeyValuePair<float, Action<bool>>> s_Playing = new List<KeyValuePair<float, Action<bool>>>();

		static AdNetwork()
		{
			EngineLoop.AddFrameHook(Tick);
			EngineLoop.AddResetHandler(s_Playing.Clear);
		}

		/// <summary>Shows an interstitial; onFinished(true) once it has played.</summary>
		public static void ShowInterstitial(Action<bool> onFinished)
		{
			s_Playing.Add(new KeyValuePair<float, Action<bool>>(AdSeconds, onFinished));
		}

		static void Tick(float deltaTime)
		{
			for (int i = s_Playing.Count - 1; i >= 0; i--)
			{
				float left = s_Playing[i].Key - deltaTime;
				Action<bool> onFinished = s_Playing[i].Value;
				if (left > 0f)
				{
					s_Playing[i] = new KeyValuePair<float, Action<bool>>(left, onFinished);
					continue;
				}
				s_Playing.RemoveAt(i);
				onFinished(true);
			}
		}
	}
}
