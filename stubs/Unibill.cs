// Stand-in for the Unibill billing plug-in. It answers unpaid: a purchase asked for is logged and
// never completes in a run; only a test's own call to CompletePurchaseForTest completes one. The
// items come from a plain inventory file shipped with the game, one item id a line.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Unibill
{
	public class PurchasableItem
	{
		public string Id;
		public string name;

		public PurchasableItem(string id)
		{
			Id = id;
			name = id;
		}
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;

		public PurchaseEvent(PurchasableItem item, string receipt)
		{
			PurchasedItem = item;
			Receipt = receipt;
		}
	}

	public static class Unibiller
	{
		/// <summary>Where Initialise reads the inventory from.</summary>
		public static string InventoryPath = Path.Combine(AppContext.BaseDirectory, "unibillInventory.txt");

		public static PurchasableItem[] AllPurchasableItems = new PurchasableItem[0];

		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

		static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

		/// <summary>Reads the inventory from <paramref name="inventoryPath"/>, or from InventoryPath when null.</summary>
		public static void Initialise(string inventoryPath)
		{
			string path = inventoryPath ?? InventoryPath;
			List<PurchasableItem> items = new List<PurchasableItem>();
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					if (line.Trim().Length > 0)
						items.Add(new PurchasableItem(line.Trim()));
				}
			}
			else
				Debug.LogError("Unibill: no inventory at " + path);
			AllPurchasableItems = items.ToArray();
		}

		public static void initiatePurchase(PurchasableItem item, string developerPayload)
		{
			Debug.Log("Unibill: purchase of " + item.Id + " asked; not completed (no payment in this build)");
		}

		public static int GetPurchaseCount(PurchasableItem item)
		{
			int count;
			return counts.TryGetValue(item.Id, out count) ? count : 0;
		}

		/// <summary>For tests only: completes a purchase of the item as the store would. Nothing in the game or host calls it.</summary>
		public static void CompletePurchaseForTest(PurchasableItem item)
		{
			counts[item.Id] = GetPurchaseCount(item) + 1;
			Action<PurchaseEvent> handler = onPurchaseCompleteEvent;
			if (handler != null)
				handler(new PurchaseEvent(item, "test receipt " + item.Id + " #" + counts[item.Id]));
		}

		/// <summary>Drops the listeners and counts (for a fresh scene).</summary>
		public static void Clear()
		{
			onPurchaseCompleteEvent = null;
			counts.Clear();
		}
	}
}
