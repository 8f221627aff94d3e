using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands that stand in for taps and keys: wait, call, set, key, pause, show, quit.
/// </summary>
public static class Commands
{
	static readonly Assembly[] Assemblies = { typeof(PokerEngine).Assembly, typeof(GameObject).Assembly };

	/// <summary>Runs one command line; false once the host should quit.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		try
		{
			switch (words[0])
			{
				case "wait": EngineLoop.Run(ParseFloat(words[1])); break;
				case "call": Call(words[1], words.Skip(2).ToArray()); EngineLoop.Frame(); break;
				case "set": Set(words[1], string.Join(" ", words.Skip(2))); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); EngineLoop.Frame(); break;
				case "pause": EngineLoop.SendApplicationPause(words[1] == "on"); EngineLoop.Frame(); break;
				case "show": Console.Write(Show()); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e));
		}
		return true;
	}

	static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static Type FindType(string name) =>
		Assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name)
		?? throw new ArgumentException("no type " + name);

	/// <summary>The live object of that type (with that GameObject name when one is given), inactive ones too (a menu may be hidden).</summary>
	static object Live(Type type, string name)
	{
		UnityEngine.Object[] all = Resources.FindObjectsOfTypeAll(type).Where(o => name == null || o.name == name).ToArray();
		return all.FirstOrDefault(o => o is Component c && c.gameObject.activeInHierarchy) ?? all.FirstOrDefault()
			?? throw new ArgumentException("no live " + type.Name + (name == null ? "" : " named " + name));
	}

	/// <summary>`Type.Member`, `Type[objectName].Member` or `Type.Method<GenericArg>`.</summary>
	static (Type type, string name, string member, Type[] generic) Split(string target)
	{
		Type[] generic = Type.EmptyTypes;
		int lt = target.IndexOf('<');
		if (lt >= 0)
		{
			generic = target.Substring(lt + 1, target.Length - lt - 2).Split(',').Select(FindType).ToArray();
			target = target.Substring(0, lt);
		}
		int dot = target.LastIndexOf('.');
		string type = target.Substring(0, dot), name = null;
		int bracket = type.IndexOf('[');
		if (bracket >= 0)
		{
			name = type.Substring(bracket + 1, type.Length - bracket - 2);
			type = type.Substring(0, bracket);
		}
		return (FindType(type), name, target.Substring(dot + 1), generic);
	}

	/// <summary>`call Type.Method args...`: a method of the live object or the class, or a static delegate.</summary>
	public static object Call(string target, string[] args)
	{
		var (type, objectName, name, generic) = Split(target);
		const BindingFlags all = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		FieldInfo field = type.GetField(name, all);
		if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
		{
			var d = (Delegate)field.GetValue(field.IsStatic ? null : Live(type, objectName));
			return d?.DynamicInvoke(Convert(args, d.Method.GetParameters()));
		}
		MethodInfo method = type.GetMethods(all).Where(m => m.Name == name && m.IsGenericMethodDefinition == generic.Length > 0)
			.OrderBy(m => Math.Abs(m.GetParameters().Length - args.Length)).FirstOrDefault()
			?? throw new ArgumentException("no method " + target);
		if (generic.Length > 0) method = method.MakeGenericMethod(generic);
		object live = method.IsStatic ? null : Live(type, objectName);
		if (HiddenTap(live, method))
		{
			Console.WriteLine("not shown: " + ((Component)live).name);
			return null;
		}
		return method.Invoke(live, Convert(args, method.GetParameters()));
	}

	/// <summary>A tap on a button that is not shown does nothing, as in Unity: the method is the onClick of buttons, none shown.</summary>
	static bool HiddenTap(object live, MethodInfo method)
	{
		FieldInfo listeners = typeof(UnityEngine.Events.UnityEventBase<UnityEngine.Events.UnityAction>).GetField("m_Listeners", BindingFlags.Instance | BindingFlags.NonPublic);
		var buttons = Resources.FindObjectsOfTypeAll<UnityEngine.UI.Button>()
			.Where(b => ((List<UnityEngine.Events.UnityAction>)listeners.GetValue(b.onClick)).Any(a => a.Method == method && a.Target == live)).ToList();
		return live is Component && buttons.Count > 0 && !buttons.Any(b => b.gameObject.activeInHierarchy);
	}

	static object[] Convert(string[] args, ParameterInfo[] ps)
	{
		var values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type type = ps[i].ParameterType;
			bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (i == ps.Length - 1 && (type.IsArray || list))
			{
				// The last parameter, an array or list, takes the rest of the words.
				Type element = list ? type.GetGenericArguments()[0] : type.GetElementType();
				string[] rest = args.Skip(i).ToArray();
				Array array = Array.CreateInstance(element, rest.Length);
				for (int j = 0; j < rest.Length; j++) array.SetValue(Parse(rest[j], element), j);
				values[i] = list ? Activator.CreateInstance(type, array) : array;
				break;
			}
			values[i] = i < args.Length ? Parse(args[i], ps[i].ParameterType) : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
		}
		return values;
	}

	static object Parse(string s, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, s, true);
		if (type == typeof(string)) return s;
		if (type == typeof(object))
		{
			if (int.TryParse(s, out int i)) return i;
			// An enum value named with its type, as `ShopMenuTab.TICKETS`.
			int dot = s.LastIndexOf('.');
			Type enumType = dot > 0 ? Assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.IsEnum && t.Name == s.Substring(0, dot)) : null;
			return enumType != null ? Enum.Parse(enumType, s.Substring(dot + 1), true) : s;
		}
		if (typeof(Delegate).IsAssignableFrom(type)) return null;
		if (type == typeof(Vector2) || type == typeof(Vector3))
		{
			float[] v = s.Split(',').Select(ParseFloat).ToArray();
			return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
		}
		return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	/// <summary>`set Type.member value`: a field or property of the live object or the class.</summary>
	public static void Set(string target, string value)
	{
		var (type, objectName, name, _) = Split(target);
		const BindingFlags all = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		FieldInfo field = type.GetField(name, all);
		if (field != null)
		{
			field.SetValue(field.IsStatic ? null : Live(type, objectName), Parse(value, field.FieldType));
			return;
		}
		PropertyInfo property = type.GetProperty(name, all) ?? throw new ArgumentException("no member " + target);
		bool isStatic = (property.GetSetMethod(true) ?? property.GetGetMethod(true)).IsStatic;
		property.SetValue(isStatic ? null : Live(type, objectName), Parse(value, property.PropertyType));
	}

	/// <summary>What the screen would show: the active objects with their path, and each text, alpha, colour and position set.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		foreach (GameObject root in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null && g.activeInHierarchy))
			Show(root.transform, root.name, sb);
		return sb.ToString();
	}

	static void Show(Transform t, string path, StringBuilder sb)
	{
		var parts = new List<string>();
		foreach (Component c in t.GetComponents<Component>())
		{
			string text = (c as UnityEngine.UI.Text)?.text ?? (c as TMPro.TMP_Text)?.text;
			if (!string.IsNullOrEmpty(text)) parts.Add($"text \"{text}\"");
			float alpha = c is CanvasGroup group ? group.alpha : c is UnityEngine.UI.Graphic graphic ? graphic.color.a : 1f;
			if (alpha < 1f) parts.Add("alpha " + alpha.ToString("0.##", CultureInfo.InvariantCulture));
			if (c is UnityEngine.UI.Graphic g && (g.color.r, g.color.g, g.color.b) != (1f, 1f, 1f)) parts.Add("colour #" + ColorUtility.ToHtmlStringRGB(g.color));
			if (c is UnityEngine.UI.Toggle toggle) parts.Add("on " + toggle.isOn);
			if (c is UnityEngine.UI.Slider slider) parts.Add("value " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		if (t.localPosition != Vector3.zero) parts.Add("at " + t.localPosition);
		if (t is RectTransform rect && rect.sizeDelta != new Vector2(100, 100)) parts.Add("size " + rect.sizeDelta.x.ToString("0.#", CultureInfo.InvariantCulture) + "x" + rect.sizeDelta.y.ToString("0.#", CultureInfo.InvariantCulture));
		sb.AppendLine(path + (parts.Count > 0 ? "  " + string.Join(", ", parts) : ""));
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) Show(child, path + "/" + child.name, sb);
		}
	}
}
