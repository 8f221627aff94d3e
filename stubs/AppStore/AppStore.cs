// Stands in for the phone's app store (in-app purchases) behind ShopManager: it prices the products it was given and answers every purchase unpaid, unless a test has paid for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace AppStore
{
	public static class Store
	{
		static readonly Dictionary<string, float> s_Prices = new Dictionary<string, float>();
		static readonly List<string> s_PaidByTest = new List<string>();

		static Store()
		{
			UnityEngine.EngineLoop.AddResetHandler(Reset);
		}

		/// <summary>Makes a product known to the store, as the store's own catalogue would.</summary>
		public static void AddProduct(string productId, float price)
		{
			s_Prices[productId] = price;
		}

		/// <summary>The store's price text for a known product (null for an unknown one).</summary>
		public static string GetPriceString(string productId)
		{
			float price;
			return s_Prices.TryGetValue(productId, out price) ? "$" + price.ToString("0.00", CultureInfo.InvariantCulture) : null;
		}

		/// <summary>Answers paid only for a known product that a test paid for (once per PayNextPurchase); otherwise unpaid.</summary>
		public static void Purchase(string productId, Action<bool> onResult)
		{
			bool paid = s_Prices.ContainsKey(productId) && s_PaidByTest.Remove(productId);
			onResult(paid);
		}

		/// <summary>Test-only (internal, seen by Game.Tests): the next purchase of this product is paid.</summary>
		internal static void PayNextPurchase(string productId)
		{
			s_PaidByTest.Add(productId);
		}

		/// <summary>Forgets the catalogue and any paid purchases (for tests).</summary>
		public static void Reset()
		{
			s_Prices.Clear();
			s_PaidByTest.Clear();
		}
	}
}
