// Stand-in for the Unibill store plug-in: the items come from the inventory file that ships with the
// game, and every purchase is refused as unpaid unless a test's own call makes the store answer paid.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public enum UnibillState {
	SUCCESS
}

public class PurchasableItem {
	public readonly string Id;

	public PurchasableItem (string id) {
		Id = id;
	}
}

public static class Unibiller {
	internal static bool paid;
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

	public static void Initialise () {
		var inventory = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "unibillInventory.json")));
		AllPurchasableItems = inventory.RootElement.GetProperty("purchasableItems").EnumerateArray()
			.Select(item => new PurchasableItem(item.GetProperty("id").GetString())).ToArray();
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	public static void initiatePurchase (PurchasableItem purchasable) {
		if (!paid) {
			Debug.Log("Purchase of " + purchasable.Id + " refused: unpaid");
			return;
		}
		onPurchaseComplete?.Invoke(purchasable);
	}

	internal static void Reset () {
		paid = false;
		onBillerReady = null;
		onPurchaseComplete = null;
		AllPurchasableItems = new PurchasableItem[0];
	}
}
