using System.Collections.Generic;

/// <summary>
/// Splits a chip amount into chips of FicheValues, highest first, piled in stacks.
/// </summary>
public static class FichesCalculator
{
	public static readonly long[] FicheValues = { 1, 5, 10, 25, 100, 500, 1000, 5000, 10000, 50000, 100000, 500000, 1000000, 5000000, 10000000 };

	/// <summary>
	/// Returns the stacks, each a list of indexes into FicheValues from the bottom chip up. A stack
	/// holds at most maxFichesPerStack chips, and with oneValuePerStack each value starts a new
	/// stack. Chips past maxStacks stacks are left out.
	/// </summary>
	public static List<List<int>> GetFichesStackData(long amount, int maxFichesPerStack = 5, int maxStacks = 3, bool oneValuePerStack = true) {
		List<List<int>> stacks = new List<List<int>>();
		for (int i = FicheValues.Length - 1; i >= 0; i--) {
			for (; amount >= FicheValues[i]; amount -= FicheValues[i]) {
				List<int> stack = (stacks.Count > 0) ? stacks[stacks.Count - 1] : null;
				if (stack == null || stack.Count == maxFichesPerStack || (oneValuePerStack && stack[0] != i)) {
					if (stacks.Count == maxStacks) {
						return stacks;
					}
					stack = new List<int>();
					stacks.Add(stack);
				}
				stack.Add(i);
			}
		}
		return stacks;
	}
}
