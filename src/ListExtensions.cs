using System.Collections.Generic;
using Random = UnityEngine.Random;

public static class ListExtensions
{
	/// <summary>
	/// Puts the items in a random order, in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int r = Random.Range(0, i + 1);
			T t = list[r];
			list[r] = list[i];
			list[i] = t;
		}
	}
}
