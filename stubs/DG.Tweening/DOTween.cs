// Stands in for DOTween's DG.Tweening.DOTween: the running tweens, stepped once a frame on the engine's frame loop; Kill by id or target, Clear, and To(getter, setter, end, duration).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	public static class DOTween
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();
		static bool s_Hooked;

		internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
		{
			if (!s_Hooked)
			{
				s_Hooked = true;
				EngineLoop.AddFrameHook(Update);
				EngineLoop.AddResetHandler(() => Clear());
			}
			var t = new Tweener(target, duration, begin);
			s_Tweens.Add(t);
			return t;
		}

		/// <summary>Steps the tweens in the order they were made; one whose callback or setter fails is logged and killed.</summary>
		static void Update(float dt)
		{
			foreach (var t in s_Tweens.ToArray())
			{
				if (t.killed) continue;
				try { t.Step(dt); }
				catch (Exception e) { Debug.LogException(e); t.killed = true; }
			}
			s_Tweens.RemoveAll(t => t.killed);
		}

		/// <summary>Kills the tweens with this id or on this target; with complete they jump to their end first. Returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (var t in s_Tweens.ToArray())
				if (!t.killed && targetOrId != null && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(complete); n++; }
			return n;
		}

		/// <summary>Kills every tween without completing it.</summary>
		public static void Clear(bool destroy = false)
		{
			foreach (var t in s_Tweens) t.killed = true;
			s_Tweens.Clear();
		}

		public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration) =>
			Add(null, duration, () => { double s = getter(); return f => setter(s + (endValue - s) * f); });
	}
}

namespace DG.Tweening.Plugins.Options
{
	/// <summary>The namespace of the tweens' plugin options; the code imports it and uses nothing from it.</summary>
	public struct NoOptions { }
}
