// Stands in for UnityEngine.Debug (log lines go to Debug.Output) and the inspector attributes that scripts carry.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Receives every log line (default: the console).</summary>
		public static Action<string> Output = Console.WriteLine;

		public static void Log(object message) => Output?.Invoke(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Output?.Invoke("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Output?.Invoke("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		/// <summary>The exception and its stack, without the frames of the reflection call that ran the script.</summary>
		public static void LogException(Exception exception)
		{
			var text = exception.ToString();
			int cut = text.IndexOf("\n   at System.Reflection.", StringComparison.Ordinal);
			Output?.Invoke("Exception: " + (cut < 0 ? text : text.Substring(0, cut)));
		}
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>AddComponent adds the named component types first when the GameObject lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}
