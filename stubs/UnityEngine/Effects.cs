// Stands in for Unity's ParticleSystem (particles kept as data), Animator (keeps its parameters), AnimationCurve, and Physics raycasts (no colliders exist).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Particles are plain data: Emit adds them at the system's position, they age while it plays and die after their lifetime.</summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity, rotation3D;
			public float remainingLifetime, startLifetime;
		}

		/// <summary>The main module: a view on the system's own settings.</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem s) { m_System = s; }
			public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
			public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
			public float startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
		}

		static readonly List<ParticleSystem> s_Playing = new List<ParticleSystem>();
		internal float m_Duration = 5f, m_StartLifetime = 5f, m_Time;
		internal bool m_Loop = true, m_Playing, m_Paused;
		List<Particle> m_Particles = new List<Particle>();

		public MainModule main => new MainModule(this);
		public int particleCount => m_Particles.Count;
		public bool isPlaying => m_Playing && !m_Paused;
		public float time { get => m_Time; set => m_Time = value; }

		public void Play() => Play(true);
		/// <summary>
		/// In this stub, Play only flags the system as playing and emits nothing, unlike Unity,
		/// which spawns particles from its emission settings; here particles come only from Emit or
		/// SetParticles.
		/// </summary>
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.m_Playing = true; p.m_Paused = false; if (!s_Playing.Contains(p)) s_Playing.Add(p); } }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Paused = true; }
		public void Stop() => Stop(true);
		/// <summary>
		/// Here Stop freezes the remaining particles, because Tick ages only playing systems,
		/// unlike Unity's default stop, which lets them live out their lifetime.
		/// </summary>
		public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { p.m_Playing = false; p.m_Paused = false; p.m_Time = 0; } }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (var p in Systems(withChildren)) p.m_Particles.Clear(); }
		/// <summary>Ages the particles by t seconds (0: only resets the time) and pauses the system, as Unity does.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (var p in Systems(withChildren)) { if (restart) p.m_Time = 0; p.Age(t); p.m_Paused = true; p.m_Playing = true; }
		}

		public void Emit(int count)
		{
			var pos = transform.position;
			for (int i = 0; i < count; i++)
				m_Particles.Add(new Particle { position = pos, startLifetime = m_StartLifetime, remainingLifetime = m_StartLifetime });
			if (!s_Playing.Contains(this)) s_Playing.Add(this);
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size) => m_Particles = particles.Take(Math.Min(size, particles.Length)).ToList();
		public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		void Age(float dt)
		{
			m_Time += dt;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				var p = m_Particles[i];
				p.remainingLifetime -= dt;
				p.position += p.velocity * dt;
				if (p.remainingLifetime <= 0) m_Particles.RemoveAt(i); else m_Particles[i] = p;
			}
			if (!m_Loop && m_Time >= m_Duration) m_Playing = false;
		}

		/// <summary>Each frame: playing systems age their particles.</summary>
		internal static void Tick(float dt)
		{
			foreach (var p in s_Playing.ToArray())
			{
				if (!p) { s_Playing.Remove(p); continue; }
				if (p.isPlaying && p.gameObject.activeInHierarchy) p.Age(dt);
			}
		}
		internal static void Reset() => s_Playing.Clear();
	}

	/// <summary>Keeps its parameters and the last state played; no animation runs.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public string currentState { get; private set; }
		/// <summary>
		/// A trigger stays true in this stub, because no transition consumes it, unlike Unity,
		/// which resets a trigger once it is used.
		/// </summary>
		public void SetTrigger(string name) => m_Params[name] = true;
		public void SetBool(string name, bool value) => m_Params[name] = value;
		public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => currentState = stateName;
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
	}

	/// <summary>Evaluates linearly between its keys, clamped to the first and last key.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length => keys.Length;
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.LerpUnclamped(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Transform transform;
	}

	/// <summary>No colliders exist in the stand-in, so rays hit nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}
}
