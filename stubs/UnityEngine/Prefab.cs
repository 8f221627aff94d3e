// Stands in for Unity's Instantiate: a deep copy of a GameObject with its children and components, as a prefab copy is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Prefab
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_StubAssembly = typeof(Prefab).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return original.CloneObject();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(go, map);
			copy.name = go.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
			if (parent != null)
			{
				var t = copy.m_Transform;
				if (worldStays && at == null) { var p = t.position; var r = t.rotation; t.m_Parent = parent; parent.m_Children.Add(t); t.position = p; t.rotation = r; }
				else { t.m_Parent = parent; parent.m_Children.Add(t); }
			}
			if (at != null) { copy.m_Transform.position = at.Value.pos; copy.m_Transform.rotation = at.Value.rot; }
			if (copy.activeInHierarchy) EngineLoop.ActivationChanged(copy, true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, true) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag };
			map[src] = go;
			foreach (var c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component nc;
				if (c is Transform)
				{
					if (c is RectTransform) go.AddComponent(typeof(RectTransform));
					nc = go.m_Transform;
				}
				else
				{
					nc = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(nc);
					if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				}
				map[c] = nc;
			}
			foreach (var child in src.m_Transform.m_Children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		/// <summary>Game scripts: the fields Unity serializes (public or [SerializeField]); stand-ins: all their own fields.</summary>
		static FieldInfo[] CopiedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out var list)) return list;
			var result = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool stub = t.Assembly == s_StubAssembly;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (stub) { if (t == typeof(Transform) && f.Name != nameof(Transform.m_LocalPosition) && f.Name != nameof(Transform.m_LocalRotation) && f.Name != nameof(Transform.m_LocalScale)) continue; }
					else if (!Serialized(f)) continue;
					result.Add(f);
				}
			}
			return s_Fields[type] = result.ToArray();
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in CopiedFields(src.GetType()))
			{
				var v = f.GetValue(src);
				if (Copy(v, f.DeclaringType.Assembly == s_StubAssembly, map, 0, out var nv)) f.SetValue(dst, nv);
			}
		}

		/// <summary>The copy of a value: references into the copied hierarchy go to the copies, collections and serializable classes are copied.</summary>
		static bool Copy(object v, bool stub, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType || v is Type) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
			if (v is Delegate del)
			{
				// A method of an object inside the copy is re-pointed to the copy (as a persistent call is).
				if (stub) result = Delegate.Combine(del.GetInvocationList().Select(d =>
					d.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d).ToArray());
				return stub;
			}
			if (map.TryGetValue(v, out var done)) { result = done; return true; }
			if (depth > 10) return false;
			var type = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), stub, map, depth + 1, out var e)) na.SetValue(e, i);
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var item in (IList)v) nl.Add(Copy(item, stub, map, depth + 1, out var e) ? e : null);
				result = nl;
				return true;
			}
			if (!stub && (type.Attributes & TypeAttributes.Serializable) == 0) return false;
			if (v is IDictionary d)
			{
				if (!stub) return false;
				var nd = (IDictionary)Activator.CreateInstance(type);
				map[v] = nd;
				foreach (DictionaryEntry e in d) nd[e.Key] = Copy(e.Value, stub, map, depth + 1, out var ev) ? ev : null;
				result = nd;
				return true;
			}
			var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			map[v] = n;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral || (!stub && !Serialized(f))) continue;
					if (Copy(f.GetValue(v), stub, map, depth + 1, out var fv)) f.SetValue(n, fv);
				}
			result = n;
			return true;
		}
	}
}
