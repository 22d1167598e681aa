using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The hero at Home with the PC UI and the 2D camera (lower left corner at the origin, anchor
	/// middle_center), the craft data loaded as at the start of a level; the items the hero holds
	/// are given; helpers open the inventory (the Bag) and drag an item with the mouse.
	/// </summary>
	static class ItemsScene
	{
		internal static Character build(params string[] items)
		{
			Character hero = HeroStateTests.buildHero();
			camera();
			VipUpgradesManager.getI.loadCraftData();
			foreach (string item in items)
				hero.model.addInventoryItem(item, 1);
			return hero;
		}

		internal static void camera()
		{
			GameObject camera = new GameObject("camera");
			camera.AddComponent<tk2dCamera>();
			GameObject anchor = new GameObject("middle_center");
			anchor.transform.parent = camera.transform;
			anchor.transform.localPosition = new Vector3(640, 360, 0);
		}

		internal static Transform ui { get { return GameObject.Find("UI").transform; } }

		internal static Transform openInventory()
		{
			ui.Find("Bag").GetComponent<tk2dUIItem>().SimulateClick();
			Engine.Step(0.1f);
			return ui.Find("Inventory");
		}

		/// <summary>
		/// The icon of an item in the bag.
		/// </summary>
		internal static GameObject icon(string identity)
		{
			foreach (Transform item in ui.Find("Inventory/InventoryList/ScrollableArea/Content/ITEMS"))
			{
				UI_PC_InventoryItem view = item.GetComponent<UI_PC_InventoryItem>();
				if (view != null && view.model.getDataValue("identity") == identity)
					return item.gameObject;
			}
			return null;
		}

		/// <summary>
		/// Presses the item, carries it over the target and lets it go there.
		/// </summary>
		internal static void drag(string identity, Transform target)
		{
			icon(identity).GetComponent<tk2dUIItem>().SimulateClick();
			Engine.SetMouse(target.position, true);
			Engine.Step(0.1f);
			Engine.SetMouse(target.position, false);
			Engine.Step(0.1f);
		}
	}
}
