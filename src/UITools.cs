using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Text formatting shared by the UI: short numbers (12.5K), grouped amounts and countdowns.
/// </summary>
public static class UITools
{
	/// <summary>The game's red (#ED1A50), as in the loading tip's label.</summary>
	public static readonly Color COLOR_RED = new Color(237f / 255f, 26f / 255f, 80f / 255f);

	private static readonly string[] SUFFIXES = { "", "K", "M", "B", "T" };

	/// <summary>
	/// Numbers below shortFrom show in full ("9,999"); larger ones in thousands, millions... with
	/// useDecimals keeping up to maxDigits digits, cut not rounded ("12.3K", "1.25M"), else the
	/// whole part ("12K").
	/// </summary>
	public static string ShortFormatNumber(long number, bool useDecimals, int shortFrom = 1000, int maxDigits = 3)
	{
		if (Math.Abs(number) < shortFrom)
			return StringFormatCurrency(number);

		decimal value = number;
		int suffix = 0;
		while (Math.Abs(value) >= 1000 && suffix < SUFFIXES.Length - 1)
		{
			value /= 1000;
			suffix++;
		}

		int wholeDigits = Math.Abs(decimal.Truncate(value)).ToString(CultureInfo.InvariantCulture).Length;
		int decimals = useDecimals ? Math.Max(0, maxDigits - wholeDigits) : 0;
		decimal factor = (decimal)Math.Pow(10, decimals);
		value = decimal.Truncate(value * factor) / factor;
		return value.ToString(decimals > 0 ? "0." + new string('#', decimals) : "0", CultureInfo.InvariantCulture) + SUFFIXES[suffix];
	}

	/// <summary>An amount with thousands separators: 1000 gives "1,000".</summary>
	public static string StringFormatCurrency(long amount)
	{
		return amount.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>Seconds as hours:minutes:seconds, "01:02:03"; past times show "00:00:00".</summary>
	public static string FormatTimeSeconds(int seconds)
	{
		seconds = Math.Max(0, seconds);
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
