// Stands in for DOTween's tweens (DG.Tweening.Tween/Tweener, TweenCallback, Ease, LoopType and the Set.../On... settings): after its delay a tween moves a value from where it is when it starts to the end value along its ease, then completes.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>Easing curves (standard formulas). A tween without SetEase uses OutQuad.</summary>
	public enum Ease { Linear, OutQuad, InSine, OutSine, InOutSine, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack }

	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		internal object target, id;
		internal float delay, duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onStart, onComplete;
		internal bool started, killed;
		/// <summary>Reads the start value when the tween starts and gives the setter for an eased fraction.</summary>
		readonly Func<Action<float>> m_Begin;
		Action<float> m_Apply;

		internal Tween(object target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			this.duration = duration;
			m_Begin = begin;
		}

		/// <summary>Advances the tween by dt seconds of game time.</summary>
		internal void Step(float dt)
		{
			if (target is UnityEngine.Object o && !o) { killed = true; return; }
			elapsed += dt;
			if (elapsed < delay) return;
			Start();
			float t = elapsed - delay;
			if (loops > 0 && t >= duration * loops) { Complete(); return; }
			int loop = duration > 0 ? (int)(t / duration) : 0;
			float f = duration > 0 ? t / duration - loop : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			m_Apply(Evaluate(ease, f));
		}

		void Start()
		{
			if (started) return;
			started = true;
			m_Apply = m_Begin();
			onStart?.Invoke();
		}

		/// <summary>Sets the value the last loop ends on (the start value after an odd Yoyo), then OnComplete.</summary>
		void Complete()
		{
			Start();
			m_Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
			killed = true;
			onComplete?.Invoke();
		}

		/// <summary>Stops the tween; with complete it first jumps to its end and runs OnComplete.</summary>
		public void Kill(bool complete = false)
		{
			if (killed) return;
			if (complete && loops > 0) Complete();
			killed = true;
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InOutExpo:
					return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
				case Ease.InBack: return c3 * t * t * t - c1 * t * t;
				case Ease.OutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
				case Ease.InOutBack:
					return t < 0.5f
						? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
						: (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
				default: return 1f - (1f - t) * (1f - t);
			}
		}
	}

	public class Tweener : Tween
	{
		internal Tweener(object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
	}

	/// <summary>The settings chained on a tween; each returns the tween.</summary>
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		/// <summary>loops -1 repeats for ever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
