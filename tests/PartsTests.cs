/*
 * Tests the example scene's event queue, resource loader and inventory, then two driving rules
 * that the job tests depend on. LoadExample sets BUNDLE_URL before loading the Example scene; its
 * default URL points at loopback port 1 for tests that download nothing. Returned records each
 * download result as one line of text. StepUntil steps frames with real-time sleeps so that HTTP
 * downloads from a LoopbackServer can finish. The static pongs counter is reset inside its own
 * test before use.
 */
using System;
using System.Collections.Generic;
using Framework.CarMechanics;
using UnityEngine;
using Xunit;

/// <summary>The example's parts (event queue, resource loader, inventory), then the rules the jobs rest on.</summary>
public class PartsTests : GameTest
{
	/// <summary>
	/// Separate event types keep these subscriptions apart from the Greeting handlers and from each
	/// other.
	/// </summary>
	class Ping : EventBase<Ping> { }
	class Pong : EventBase<Pong> { }

	static int pongs;
	/// <summary>
	/// A static method subscriber that counts each call and then throws. It checks that a failing
	/// static handler is called on every event and can be unsubscribed by method group.
	/// </summary>
	static void StaticThrower(Pong p) { pongs++; throw new InvalidOperationException("static boom"); }

	readonly List<string> returned = new List<string>();

	/// <summary>
	/// The ?. leaves the tail empty when there is no resource, which gives entries such as "lost
	/// Error ".
	/// </summary>
	void Returned(DownloadRequest request) { returned.Add(request.Name + " " + request.Status + " " + request.Resource?.name); }

	void LoadExample(string bundleUrl = "http://127.0.0.1:1/")
	{
		Environment.SetEnvironmentVariable("BUNDLE_URL", bundleUrl);
		Engine.RegisterScene("Example", Example.Build);
		Engine.LoadScene("Example");
	}

	[Fact]
	public void Event_queue_runs_calls_on_the_next_frame_sync_calls_at_once_and_stops_after_unsubscribe()
	{
		LoadExample();
		var seen = new List<string>();
		Events.EventDelegate<Greeting> handler = g => seen.Add(g.text);
		Events.Subscribe(handler);
		// Call only queues the event, so nothing is seen until the next Engine.Step. CallSync
		// delivers at once, and after Unsubscribe nothing more arrives.
		Events.Call(new Greeting { text = "queued" });
		Assert.Empty(seen);
		Engine.Step(1f / 30f);
		Events.CallSync(new Greeting { text = "sync" });
		Events.Unsubscribe(handler);
		Events.CallSync(new Greeting { text = "gone" });
		Assert.Equal(new[] { "queued", "sync" }, seen);
	}

	[Fact]
	public void Event_queue_rules_repeat_subscriptions_calls_from_subscribers_and_failing_subscribers()
	{
		LoadExample();
		int first = 0, second = 0;
		// a queues one more Ping on its first call only; b throws on every call.
		Events.EventDelegate<Ping> a = p => { first++; if (first == 1) Events.Call(new Ping()); };
		Events.EventDelegate<Ping> b = p => { second++; throw new InvalidOperationException("boom"); };
		Events.Subscribe(a);
		Events.Subscribe(b);
		Events.Subscribe(a);
		Events.Call(new Ping());
		Engine.Step(1f / 30f);
		// a was subscribed twice but ran once on this frame, so a repeat subscription does not
		// double the calls.
		Assert.Equal(1, first);
		Assert.Equal(1, second);
		// The exception from b is printed, not thrown out of Step.
		Assert.Contains("boom", output.ToString());
		// The Ping that a queued while handling an event is delivered on the next frame, not the
		// current one.
		Engine.Step(1f / 30f);
		Assert.Equal(2, first);
		Events.Unsubscribe(a);
		Events.Unsubscribe(b);
		pongs = 0;
		Events.Subscribe<Pong>(StaticThrower);
		Events.CallSync(new Pong());
		Events.CallSync(new Pong());
		Events.Unsubscribe<Pong>(StaticThrower);
		// Both sync calls reach the throwing static handler, so each exception is caught and
		// delivery continues.
		Assert.Equal(2, pongs);
		Assert.Contains("static boom", output.ToString());
	}

	[Fact]
	public void Resource_loader_returns_stored_prefabs_downloads_serves_waiters_clears_and_loads_scenes()
	{
		using (var server = new LoopbackServer(new Dictionary<string, string> { { "quests_content.unity3d", "q" }, { "goods_content.unity3d", "g" }, { "town_content.unity3d", "s" } }))
		{
			LoadExample(server.Url);
			// Adding a second Res_Global must not print an exception.
			new GameObject("Copy").AddComponent<Res_Global>();
			Assert.DoesNotContain("Exception", output.ToString());
			// Crate is stored in the scene, so its callback runs at once with Completed status.
			Res_Global.GetPrefab(Returned, "Crate", DownloadType.ContentPack);
			Assert.Equal(new[] { "Crate Completed Crate" }, returned);
			Res_Handler.link.LoadResource(DownloadType.ContentPack, ModuleType.Quests);
			// Both waiters for goods must be answered by a single download. The downloaded prefab
			// takes the bundle's name, goods_content.
			Res_Global.GetPrefab(Returned, "goods", DownloadType.ContentPack);
			Res_Global.GetPrefab(Returned, "goods", DownloadType.ContentPack);
			Assert.True(StepUntil(() => returned.Count == 3 && Res_Global.GetPrefab("quests", DownloadType.ContentPack) != null));
			Assert.Equal("quests_content", Res_Global.GetPrefab("quests", DownloadType.ContentPack).name);
			Assert.Equal("goods Completed goods_content", returned[2]);
			// Once goods is cached, the callback runs immediately without stepping a frame.
			Res_Global.GetPrefab(r => returned.Add("again " + r.Status + " " + r.Resource.name), "goods", DownloadType.ContentPack);
			Assert.Equal(new[] { "again Completed goods_content" }, returned.GetRange(3, returned.Count - 3));
			// Loading a scene requests the bundle named after it with the _content suffix.
			Res_Handler.link.LoadScene("town", DownloadType.ContentPack);
			Assert.True(StepUntil(() => server.Requests.Contains("/town_content.unity3d")));
			Res_Global.ClearAllPrefabs();
			Assert.Null(Res_Global.GetPrefab("quests", DownloadType.ContentPack));
		}
	}

	[Fact]
	public void Resource_loader_gives_the_default_prefab_on_a_failed_download_and_an_error_without_one()
	{
		// The server holds no files, so every download gets a 404.
		using (var server = new LoopbackServer(new Dictionary<string, string>()))
		{
			LoadExample(server.Url);
			Res_Global.GetPrefab(Returned, "Crate", DownloadType.ContentPack);
			Res_Global.GetPrefab(Returned, "Crate", DownloadType.ContentPack);
			Res_Global.GetPrefab(Returned, "missing", DownloadType.ContentPack);
			Res_Global.GetPrefab(Returned, "lost", DownloadType.DataPack);
			Assert.True(StepUntil(() => returned.Count == 4));
			Assert.Equal(new[] { "Crate Completed Crate", "Crate Completed Crate" }, returned.GetRange(0, 2));
			// A failed ContentPack download returns Placeholder with Error status. A DataPack has
			// no fallback, so it returns no resource and logs "Resource Not Found". Its request
			// uses the _data suffix.
			Assert.Contains("missing Error Placeholder", returned);
			Assert.Contains("lost Error ", returned);
			Assert.Null(Res_Global.GetPrefab("lost", DownloadType.DataPack));
			Assert.Contains("lost | Resource Not Found", output.ToString());
			Assert.Contains("/lost_data.unity3d", server.Requests);
			returned.Clear();
			// Failures are remembered, so repeat requests are answered at once, without stepping a
			// frame.
			Res_Global.GetPrefab(Returned, "missing", DownloadType.ContentPack);
			Res_Global.GetPrefab(Returned, "lost", DownloadType.DataPack);
			Assert.Equal(new[] { "missing Error Placeholder", "lost Error " }, returned);
		}
	}

	[Fact]
	public void Inventory_equips_by_id_at_start_a_random_item_on_click_and_slots_swap_items()
	{
		LoadExample();
		// One frame lets the hero equip its starting items by id.
		Engine.Step(1f / 30f);
		InvEquipment hero = GameObject.Find("Hero").GetComponent<InvEquipment>();
		Assert.Equal("Sword", hero.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal("ShieldModel", GameObject.Find("ShieldPoint").transform.GetChild(0).name);
		var slots = new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head };
		var before = Array.ConvertAll(slots, hero.GetItem);
		GameObject.Find("RandomItem").SendMessage("OnClick");
		// A click on RandomItem must change exactly one of the three slots.
		Assert.Single(Array.FindAll(slots, s => hero.GetItem(s) != before[Array.IndexOf(slots, s)]));
		UIItemSlot.heldItem = null;
		hero.Replace(InvBaseItem.Slot.Weapon, before[0]);
		// With nothing held, clicking the weapon slot picks up its item and removes the model from
		// WeaponPoint.
		GameObject.Find("WeaponSlot").SendMessage("OnClick");
		Engine.Step(1f / 30f);
		Assert.Null(hero.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(0, GameObject.Find("WeaponPoint").transform.childCount);
		// The held item is dropped into the bag's first cell, and the slot's label shows its name.
		GameObject.Find("BagSlot").SendMessage("OnClick");
		Engine.Step(1f / 30f);
		Assert.Equal(before[0], GameObject.Find("Bag").GetComponent<UIItemStorage>().GetItem(0));
		Assert.Equal(before[0].name, GameObject.Find("BagSlot").GetComponentsInChildren<UILabel>()[0].text);
	}

	[Fact]
	public void Zone_rules_a_car_passing_through_does_not_load_and_an_empty_car_does_not_win()
	{
		Boot();
		StartLevel1();
		// Holding throttle for 3 s carries the car past z 25, through the load zone without
		// stopping. Backing up afterwards still loads nothing, so the unload zone never counts
		// cargo.
		Run("key UpArrow down", "wait 3", "key UpArrow up");
		Assert.True(CarCotroller.Instance.transform.position.z > 25);
		Run("wait 0.5", "key DownArrow down", "wait 1", "key DownArrow up", "wait 3");
		Assert.Contains("cargo empty", Look());
		Assert.Contains("load zone cargo 1", Look());
		Assert.Contains("unload zone cargo 0", Look());
		Assert.DoesNotContain("screen VictoryGUI", Look());
	}

	[Fact]
	public void Only_a_hit_on_layer_8_ends_the_level()
	{
		Boot();
		StartLevel1();
		// A crate on the default layer, placed at z 8 in the car's path, does not end the level.
		// The car passes z 10 and gameplay continues.
		new GameObject("Crate").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 8);
		Run("key UpArrow down", "wait 2", "key UpArrow up");
		Assert.True(CarCotroller.Instance.transform.position.z > 10);
		Assert.Contains("screen GameplayGUI", Look());
	}
}
