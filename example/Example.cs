/*
 * Builds one scene through Build, then Main runs three demonstrations in a fixed order: events,
 * resource requests, and clicks on inventory slots, printing after each step. The scene must be
 * loaded first. The later steps find objects by the names Build gives them (Hero, RandomItem,
 * WeaponSlot, BagSlot) and reach the resource components through their static links. Frames are
 * advanced by hand with Engine.Step, so the output shows what each frame changes.
 */
using System;
using System.Threading;
using UnityEngine;

/// <summary>An event of the example: the queue hands it to each subscriber.</summary>
public class Greeting : EventBase<Greeting>
{
	public string text;
}

/// <summary>
/// Shows the parts no game screen calls: the event queue, the resource loader and NGUI's
/// inventory scripts, in one scene run by the engine stand-in.
/// </summary>
public static class Example
{
	/// <summary>
	/// One frame of game time, about 0.0333 s; the loops below count time in these frames.
	/// </summary>
	public const float Frame = 1f / 30f;

	public static void Main()
	{
		Engine.RegisterScene("Example", Build);
		Engine.LoadScene("Example");

		Console.WriteLine("== events");
		Events.Subscribe<Greeting>(OnGreeting);
		Events.Call(new Greeting { text = "queued for the next frame" });
		Console.WriteLine("called");
		// The frame stepped after the printed "called" line lets the output show whether the
		// queued greeting is handed out before or during that step, unlike the direct CallSync
		// that follows.
		Engine.Step(Frame);
		Events.CallSync(new Greeting { text = "run at once" });
		Events.Unsubscribe<Greeting>(OnGreeting);
		Events.CallSync(new Greeting { text = "after unsubscribing: not shown" });

		Console.WriteLine("== resources from " + Res_Global.link.downloadPath);
		Res_Global.GetPrefab(Returned, "Crate", DownloadType.ContentPack);
		Res_Handler.link.LoadResource(DownloadType.ContentPack, ModuleType.Quests);
		Res_Global.GetPrefab(Returned, "goods", DownloadType.ContentPack);
		Res_Global.GetPrefab(Returned, "goods", DownloadType.ContentPack);
		Res_Global.GetPrefab(Returned, "missing", DownloadType.ContentPack);
		// Polls for the stored quests prefab for up to 300 steps, which is 10 s of game time plus
		// 10 ms of sleep each; the 30 extra steps on the next line add one more second of game
		// time.
		for (int i = 0; i < 300 && Res_Global.GetPrefab("quests", DownloadType.ContentPack) == null; i++) Step();
		for (int i = 0; i < 30; i++) Step();
		Console.WriteLine("stored quests: " + Res_Global.GetPrefab("quests", DownloadType.ContentPack));

		Console.WriteLine("== inventory");
		Engine.Step(Frame);
		ShowInventory("after start");
		GameObject.Find("RandomItem").SendMessage("OnClick");
		Engine.Step(Frame);
		ShowInventory("after a click on RandomItem");
		GameObject.Find("WeaponSlot").SendMessage("OnClick");
		Engine.Step(Frame);
		ShowInventory("after a click on WeaponSlot");
		GameObject.Find("BagSlot").SendMessage("OnClick");
		Engine.Step(Frame);
		ShowInventory("after a click on BagSlot");
	}

	/// <summary>
	/// Each step also sleeps 10 ms, so wall-clock time passes between frames as well as game time.
	/// </summary>
	static void Step()
	{
		Engine.Step(Frame);
		Thread.Sleep(10);
	}

	static void OnGreeting(Greeting greeting) { Console.WriteLine("event: " + greeting.text); }

	static void Returned(DownloadRequest request)
	{
		Console.WriteLine("returned " + request.Name + ": " + request.Status + " " + request.Resource);
	}

	/// <summary>
	/// For each attachment point under Hero, prints the item held in its slot and the name of the
	/// point's first child, then the text of the first label under each slot object.
	/// </summary>
	static void ShowInventory(string when)
	{
		var equipment = GameObject.Find("Hero").GetComponent<InvEquipment>();
		Console.WriteLine(when + ":");
		foreach (InvAttachmentPoint point in equipment.GetComponentsInChildren<InvAttachmentPoint>())
		{
			InvGameItem item = equipment.GetItem(point.slot);
			string attached = point.transform.childCount > 0 ? point.transform.GetChild(0).name : "nothing";
			Console.WriteLine("  " + point.slot + ": " + (item != null ? item.name + " level " + item.itemLevel : "empty") + ", attached " + attached);
		}
		Console.WriteLine("  weapon slot label: " + GameObject.Find("WeaponSlot").GetComponentsInChildren<UILabel>()[0].text);
		Console.WriteLine("  bag slot label: " + GameObject.Find("BagSlot").GetComponentsInChildren<UILabel>()[0].text);
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		return g.AddComponent<T>();
	}

	public static void Build()
	{
		new GameObject("EventsUpdater").AddComponent<EventsUpdater>();

		Res_Global res = Add<Res_Global>("Resources");
		// The BUNDLE_URL environment variable, when set, replaces the default download root.
		res.downloadPath = Environment.GetEnvironmentVariable("BUNDLE_URL") ?? "http://127.0.0.1:8000/";
		res.dataContainer = new[] { new Res_Global.DataContainer {
			type = DownloadType.ContentPack, container = new[] { Engine.Prefab("Crate") }, defaultPrefab = Engine.Prefab("Placeholder") } };
		res.gameObject.AddComponent<Res_Handler>();

		InvDatabase db = Add<InvDatabase>("Database");
		string[] names = { "Sword", "Shield", "Helmet", "Axe" };
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Weapon };
		// Item ids start at 1, so Sword is 1, Shield 2, Helmet 3 and Axe 4; Sword and Axe share
		// the Weapon slot.
		for (int i = 0; i < names.Length; i++)
			db.items.Add(new InvBaseItem { id = i + 1, name = names[i], slot = slots[i], minItemLevel = 1, maxItemLevel = 10,
				attachment = Engine.Prefab(names[i] + "Model") });

		InvEquipment hero = Add<InvEquipment>("Hero");
		// Ids 1 and 2 are the Sword and the Shield; attachment points are made for Weapon, Shield
		// and Head only, so ShowInventory lists just those three slots.
		hero.gameObject.AddComponent<EquipItems>().itemIDs = new[] { 1, 2 };
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head })
			Add<InvAttachmentPoint>(slot + "Point", hero.transform).slot = slot;
		Add<EquipRandomItem>("RandomItem").equipment = hero;

		UIEquipmentSlot weapon = Add<UIEquipmentSlot>("WeaponSlot");
		weapon.equipment = hero;
		weapon.slot = InvBaseItem.Slot.Weapon;
		weapon.label = Add<UILabel>("Label", weapon.transform);
		UIStorageSlot bag = Add<UIStorageSlot>("BagSlot");
		bag.storage = Add<UIItemStorage>("Bag");
		// UIItemStorage.Replace hands back any item aimed at place 4 or beyond, so the bag holds
		// places 0 to 3.
		bag.storage.maxItemCount = 4;
		bag.label = Add<UILabel>("Label", bag.transform);
	}
}
