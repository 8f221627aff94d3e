// Stands in for UnityEngine.Object: the base of all engine objects (name, Instantiate, Destroy, Find, "destroyed == null").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		readonly int m_Id = ++s_NextId;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }
		public int GetInstanceID() => m_Id;
		/// <summary>
		/// The type is shown by its short name here, as in "Cube (GameObject)", whereas Unity shows
		/// its full name with the namespace, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => $"{name} ({GetType().Name})";
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && !this);
		public override int GetHashCode() => m_Id;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>Copy for Instantiate of objects that are not GameObjects or Components (Material, Sprite...).</summary>
		internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) => Prefab.Instantiate(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => Prefab.Instantiate(original, parent, false, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Prefab.Instantiate(original, parent, instantiateInWorldSpace, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Prefab.Instantiate(original, null, false, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Prefab.Instantiate(original, parent, false, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Instantiate(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Prefab.Instantiate(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Prefab.Instantiate(original, parent, worldPositionStays, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Prefab.Instantiate(original, null, false, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Prefab.Instantiate(original, parent, false, (position, rotation));

		/// <summary>Destroys the object at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f) => EngineLoop.QueueDestroy(obj, t);
		/// <summary>
		/// Here a child object gets its whole root kept across loads, whereas Unity keeps only root
		/// GameObjects and logs a warning when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_Keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Find(type).ToArray();

		internal static IEnumerable<Object> Find(Type type, bool includeInactive = false)
		{
			foreach (var go in EngineLoop.s_Objects.ToArray())
			{
				if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

}
