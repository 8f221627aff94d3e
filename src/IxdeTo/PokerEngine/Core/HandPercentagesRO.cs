using System.Collections.Generic;

namespace IxdeTo.PokerEngine.Core
{
	/// <summary>
	/// The hands that ChanceCalculator found.
	/// </summary>
	public class HandPercentagesRO : List<HandFunctionRO>
	{
	}
}
