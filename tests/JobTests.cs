/*
 * Drives the whole game through Player commands (clicks, key presses, touches, sends and waits)
 * and checks both the scene text that Look returns and the console output that GameTest captures.
 * Each test boots from a reset engine and usually reaches level 1 through StartLevel1. Waits then
 * move time forward so that timers, sounds and screen changes advance. Deliver and Crash chain
 * commands into a full cargo run and a wall hit, and several tests depend on their exact timings
 * to stop the car inside the zones. Progress is saved to the temporary directory that GameTest
 * sets, so a test can read it back after Engine.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Framework.CarMechanics;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, through the player's scenes and commands.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// The car stops in the load zone, then in the unload zone, then 2.5 s pass. The cargo test
	/// shows that VictoryGUI appears only after that last wait, so the caller is left on the end
	/// screen.
	/// </summary>
	void Deliver()
	{
		StopInLoadZone();
		StopInUnloadZone();
		Run("wait 2.5");
	}

	/// <summary>
	/// Throttle and right steering are held together for four seconds, which in level 1 ends in a
	/// wall hit. Both keys are released afterwards so that later commands start with no input held.
	/// </summary>
	void Crash() { Run("key UpArrow down", "key RightArrow down", "wait 4", "key UpArrow up", "key RightArrow up"); }

	/// <summary>
	/// Escaping the part makes characters such as '.' or '(' match literally. Counting star sprites
	/// depends on this.
	/// </summary>
	static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

	[Fact]
	public void Splash_shows_for_about_two_seconds_then_the_start_screen()
	{
		// Player.Start is called directly, not through Boot, so the splash can still be seen. At
		// 1.5 s the splash is showing; by 2.5 s the start screen has replaced it.
		Player.Start();
		Run("wait 1.5");
		Assert.Contains("screen Splash", Look());
		Run("wait 1");
		Assert.DoesNotContain("screen Splash", Look());
		Assert.Contains("screen StartGameGUI", Look());
	}

	[Fact]
	public void Start_screen_plays_the_start_sound_then_shows_the_level_list_and_links_more_games()
	{
		Boot();
		// OpenURL calls are printed to the console, so the link is checked in the captured output
		// rather than in Look.
		Run("click MoreGamesButtonPressed");
		Assert.Contains("OpenURL: market://search?q=pub:WelbeVel", output.ToString());
		// Half a second after Play, the start sound is playing and the start screen is still up.
		// The level list replaces it only after one more second.
		Run("click PlayButtonPressed", "wait 0.5");
		Assert.Contains("sound_StartGame", Look());
		Assert.Contains("screen StartGameGUI", Look());
		Run("wait 1");
		Assert.Contains("screen LevelSelectionGUI", Look());
		Assert.DoesNotContain("screen StartGameGUI", Look());
	}

	[Fact]
	public void Level_list_shows_locks_and_stars_and_only_an_open_cell_loads_its_level()
	{
		Boot();
		Run("click PlayButtonPressed", "wait 1.5", "click AdvertisementButtonPressed", "click MoreGamesButtonPressed");
		Assert.Contains("AdvertisementButtonPressed", output.ToString());
		Assert.Contains("OpenURL: market://", output.ToString());
		string look = Look();
		Assert.Contains("label 01/Number: 1", look);
		Assert.DoesNotContain("01/Lock", look);
		Assert.Contains("sprite 02/Lock: lock", look);
		// On a fresh save no star is lit, and the test expects exactly nine unlit star sprites.
		Assert.Equal(9, Count(look, ": star_off"));
		// Cell 02 is locked, so clicking it must leave the level list showing, even after a wait
		// long enough for a level to load.
		Run("click 02", "wait 0.5");
		Assert.Contains("screen LevelSelectionGUI", Look());
		Run("click BackButtonPressed");
		Assert.Contains("screen StartGameGUI", Look());
		Run("click PlayButtonPressed", "wait 1.5", "click 01", "wait 0.5");
		Assert.Equal(1, LevelManager.instance.currentLevel.levelNumber);
		Assert.DoesNotContain("screen LevelSelectionGUI", Look());
	}

	[Fact]
	public void Level_starts_with_the_car_at_its_start_the_obstacles_the_timer_the_ad_panel_and_the_gameplay_screen()
	{
		Boot();
		Run("click PlayButtonPressed", "wait 1.5", "click 01", "wait 1");
		string look = Look();
		Assert.Contains("screen GameplayGUI", look);
		Assert.Contains("screen FullScreenADGUI", look);
		// Before any input the car sits at the origin with zero speed and no cargo. One second
		// after the click, the timer label reads 59s.
		Assert.Contains("car position (0.0, 0.0, 0.0) speed 0.0 gear forward cargo empty", look);
		Assert.Contains("label Timer: time: 59s.", look);
		// Obstacles must sit on layer 8, the layer that Only_a_hit_on_layer_8_ends_the_level
		// relies on.
		Assert.Equal(8, GameObject.Find("ObstacleRoot").GetComponentsInChildren<BoxCollider>()[0].gameObject.layer);
	}

	[Fact]
	public void Ad_panel_shows_when_the_network_is_reachable_and_close_hides_it()
	{
		Boot();
		Run("click PlayButtonPressed", "wait 1.5", "click 01", "wait 0.5");
		Assert.Contains("screen FullScreenADGUI", Look());
		Run("click CloseButtonPressed");
		Assert.DoesNotContain("screen FullScreenADGUI", Look());
		// Reachability is cut only after the level is running, so it is the restart that must skip
		// the ad panel.
		Engine.Reachability = NetworkReachability.NotReachable;
		Run("click PauseButtonPressed", "click RestartButtonPressed", "wait 0.5");
		Assert.Contains("screen GameplayGUI", Look());
		Assert.DoesNotContain("screen FullScreenADGUI", Look());
	}

	[Fact]
	public void Driving_with_pedals_keys_gear_and_wheel()
	{
		Boot();
		StartLevel1();
		Transform car = CarCotroller.Instance.transform;
		Run("click AcceleratePressed", "wait 1", "click AccelerateReleased");
		Assert.True(car.position.z > 2);
		Run("click BrakePressed", "wait 1", "click BrakeReleased");
		// One second of braking from that speed brings the car to a full stop while still in
		// forward gear.
		Assert.Contains("speed 0.0 gear forward", Look());
		float z = car.position.z;
		// After SwitchGear the up key drives backwards, so z must fall below the point where
		// braking left the car.
		Run("click SwitchGear", "key UpArrow down", "wait 1", "key UpArrow up");
		Assert.Contains("sprite GearBackward: gear_reverse", Look());
		Assert.Contains("gear reverse", Look());
		Assert.True(car.position.z < z);
		Run("key DownArrow down", "wait 1", "key DownArrow up", "key RightControl down", "wait 0.1", "key RightControl up");
		Assert.Contains("sprite GearForward: gear_forward", Look());
		// A touch that begins at (0, 50) and moves to (50, 0) turns the on-screen wheel to -90.
		// Driving while it is held moves the car to positive x.
		Run("touch 1 0 50 Began", "wait 0.1", "touch 1 50 0 Moved", "wait 0.1");
		Assert.Contains("Wheel: wheel turned -90", Look());
		Run("key UpArrow down", "wait 0.5", "key UpArrow up", "key DownArrow down", "wait 1");
		Assert.True(car.position.x > 0.1f);
		// Once the touch ends, within a second the wheel label no longer shows a turn. Holding
		// LeftArrow for 0.2 s then reads 60.
		Run("touch none", "wait 1");
		Assert.Contains("Wheel: wheel\n", Look());
		Run("key LeftArrow down", "wait 0.2");
		Assert.Contains("Wheel: wheel turned 60", Look());
	}

	[Fact]
	public void Camera_switch_cycles_cameras_and_shows_the_mirror_of_the_one_that_has_it()
	{
		Boot();
		StartLevel1();
		Assert.Contains("camera ChaseCamera", Look());
		Assert.DoesNotContain("Mirror", Look());
		Run("click SwitchCamera");
		Assert.Contains("camera CabinCamera", Look());
		Assert.Contains("sprite Mirror: mirror", Look());
		Run("click SwitchCamera");
		Assert.Contains("camera ChaseCamera", Look());
		Assert.DoesNotContain("Mirror", Look());
	}

	[Fact]
	public void Timer_counts_down_and_at_zero_the_game_is_over()
	{
		Boot();
		StartLevel1();
		Run("wait 10");
		// 10.5 s after the level's click, which includes StartLevel1's 0.5 s wait, the label reads
		// 50s. A further 60 s is enough to end the level.
		Assert.Contains("label Timer: time: 50s.", Look());
		Run("wait 60");
		Assert.Contains("screen GameoverGUI", Look());
		Assert.DoesNotContain("screen GameplayGUI", Look());
	}

	[Fact]
	public void Cargo_loaded_and_delivered_wins_the_level_saves_stars_and_unlocks_the_next()
	{
		Boot();
		StartLevel1();
		int raised = 0;
		// Counts zone events from CollisionDetector. The car stops in both zones, yet exactly one
		// raise is expected.
		CollisionDetector.instance.carStoppedInZone += () => raised++;
		StopInLoadZone();
		Assert.Contains("cargo loaded", Look());
		// Loading moves the cargo from the load zone to the car, and unloading moves it to the
		// unload zone. Each zone reports its own count.
		Assert.Contains("load zone cargo 0", Look());
		StopInUnloadZone();
		Assert.Contains("cargo empty", Look());
		Assert.Contains("unload zone cargo 1", Look());
		Assert.DoesNotContain("screen VictoryGUI", Look());
		Run("wait 2.5");
		Assert.Contains("screen VictoryGUI", Look());
		Run("wait 2.5");
		Assert.Equal(1, raised);
		// The save file must list level 2 as unlocked. Carriage returns are stripped so the
		// expected newline and indent match on any platform.
		Assert.Contains("<levelNumber>2</levelNumber>\n    <isLoked>false</isLoked>", File.ReadAllText(Path.Combine(saveDir, "PlayerLevelData")).Replace("\r", ""));
		Assert.Equal(3, LevelManager.instance.GetLevelData(1).starsCount);
	}

	[Fact]
	public void Hitting_a_wall_ends_the_level()
	{
		Boot();
		StartLevel1();
		Crash();
		Assert.Contains("screen GameoverGUI", Look());
		// The advertisement after a crash can only be seen in the console output.
		Assert.Contains("Advertisement shown", output.ToString());
	}

	[Fact]
	public void Pause_freezes_time_and_each_button_leaves_it()
	{
		Boot();
		StartLevel1();
		Run("click PauseButtonPressed");
		float time = Time.time;
		Run("wait 2");
		// Time.time must not advance during the two paused seconds. After Continue it must advance
		// again.
		Assert.Equal(time, Time.time);
		Assert.Contains("screen PauseGUI", Look());
		Assert.DoesNotContain("screen GameplayGUI", Look());
		Run("click ContinueButtonPressed", "wait 1");
		Assert.True(Time.time > time);
		Assert.Contains("screen GameplayGUI", Look());
		// Losing window focus opens the pause screen, just as the pause button does.
		Run("focus false");
		Assert.Contains("screen PauseGUI", Look());
		Run("click RestartButtonPressed", "wait 0.5");
		Assert.Contains("screen GameplayGUI", Look());
		Run("click PauseButtonPressed", "click LevelSelectButtonPressed");
		Assert.Contains("screen LevelSelectionGUI", Look());
		Run("click 01", "wait 0.5", "click PauseButtonPressed", "click MenuButtonPressed", "wait 0.1");
		Assert.Contains("screen StartGameGUI", Look());
		// Leaving a paused level for the menu must put timeScale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Victory_screen_shows_stars_and_its_buttons_restart_go_on_and_leave()
	{
		Boot();
		StartLevel1();
		Deliver();
		Assert.Equal(3, Count(Look(), "sprite Star"));
		// Restart reloads the level and its ad panel, which must be closed again before driving.
		// This second delivery shows two star sprites instead of three.
		Run("click RestartButtonPressed", "wait 0.5", "click CloseButtonPressed");
		Deliver();
		Assert.Equal(2, Count(Look(), "sprite Star"));
		Run("click NextLevelButtonPressed", "wait 0.5", "click CloseButtonPressed");
		Assert.Equal(2, LevelManager.instance.currentLevel.levelNumber);
		Deliver();
		Run("click LevelSelectButtonPressed");
		Assert.Contains("screen LevelSelectionGUI", Look());
		// Level 2 has now been delivered, so its third star is lit in the list.
		Assert.Contains("sprite 02/Star3: star_on", Look());
		Run("click 02", "wait 0.5", "click CloseButtonPressed");
		Deliver();
		Run("click MenuButtonPressed");
		Assert.Contains("screen StartGameGUI", Look());
	}

	[Fact]
	public void Game_over_screen_restarts_goes_to_the_level_list_and_links_more_games()
	{
		Boot();
		StartLevel1();
		Crash();
		Assert.Contains("label Window/Title: Game over", Look());
		Run("click MoreGamesButtonPressed");
		Assert.Contains("OpenURL: market://search?q=pub:WelbeVel", output.ToString());
		Run("click RestartButtonPressed", "wait 0.5");
		Assert.Contains("screen GameplayGUI", Look());
		Assert.Contains("car position (0.0, 0.0, 0.0)", Look());
		Crash();
		Run("click LevelSelectButtonPressed");
		Assert.Contains("screen LevelSelectionGUI", Look());
	}

	[Fact]
	public void Last_level_delivered_shows_game_won_whose_main_menu_goes_to_the_level_list()
	{
		Boot();
		// LoadLevel 3 is sent straight to LevelManager, bypassing the list. Level 3 is the last
		// level, so its delivery leads to GameWinGUI rather than VictoryGUI.
		Run("send LevelManager LoadLevel 3", "wait 0.5", "click CloseButtonPressed");
		Deliver();
		Assert.Contains("screen GameWinGUI", Look());
		Assert.DoesNotContain("screen VictoryGUI", Look());
		Run("click MainMenuButtonPressed");
		Assert.Contains("screen LevelSelectionGUI", Look());
		Assert.DoesNotContain("screen GameWinGUI", Look());
	}

	[Fact]
	public void Progress_is_loaded_back_at_the_next_start()
	{
		Boot();
		StartLevel1();
		Deliver();
		// Engine.Reset leaves the save directory in place, so the second boot reads back the stars
		// and unlocks saved by the first run.
		Engine.Reset();
		Boot();
		Run("click PlayButtonPressed", "wait 1.5");
		Assert.Contains("sprite 01/Star3: star_on", Look());
		Assert.DoesNotContain("02/Lock", Look());
		Assert.Contains("sprite 03/Lock: lock", Look());
	}

	[Fact]
	public void Sounds_play_and_stop_with_end_callbacks_and_music_and_sound_switch_on_and_off()
	{
		Boot();
		SoundFactory sound = SoundFactory.instance;
		int ended = 0;
		sound.PlaySound("sound_Victory", () => ended++);
		Run("wait 1");
		Assert.Equal(0, ended);
		Assert.Contains("sound_Victory", Look());
		Run("wait 1.1");
		// sound_Victory ends between 1 and 2.1 s after it starts, and its end callback runs
		// exactly once.
		Assert.Equal(1, ended);
		Assert.DoesNotContain("sound_Victory", Look());
		sound.PlaySound("sound_GameOver", () => ended++);
		// Stopping a sound by name runs its end callback immediately, without waiting for a frame.
		Run("send SoundFactory StopSound sound_GameOver");
		Assert.Equal(2, ended);
		sound.PLayMusic("music_Menu");
		// set_MusicEnabled is the property setter, reached through send. The music keeps its entry
		// but is marked muted.
		Run("send SoundFactory set_MusicEnabled false");
		Assert.Contains("music_Menu(muted)", Look());
		sound.MusicEnabled = true;
		Assert.Contains("playing music_Menu\n", Look());
		sound.SoundEnabled = false;
		// Turning sound off mutes the engine sound's AudioSource. It does not stop it.
		Assert.True(GameObject.Find("sound_Engine").GetComponent<AudioSource>().mute);
		sound.StopMusic();
		Assert.DoesNotContain("music_Menu", Look());
	}

	[Fact]
	public void Escape_quits()
	{
		Boot();
		Run("key Escape down", "wait 0.1");
		Assert.True(Engine.QuitRequested);
		// After Escape the engine records a quit request, and Player.Run returns false for any
		// further command.
		Assert.False(Player.Run("look"));
	}

	[Fact]
	public void Push_registration_reaches_the_house_ads_server_and_tapped_notifications_open_links()
	{
		using (var server = new LoopbackServer(new Dictionary<string, string>()))
		{
			// Pointing houseadslink at the loopback server means the push registration made during
			// boot is recorded there. StepUntil waits in real time because the request goes over
			// HTTP.
			vg_interstitial.houseadslink = server.Url.TrimEnd('/');
			Boot();
			Assert.True(StepUntil(() => { lock (server.Requests) return server.Requests.Count > 0; }));
			Assert.Equal("/androidpush.php?savedevicecode=push-sender-" + SystemInfo.deviceUniqueIdentifier + "&bid=com.example.cargotruck&deviceid="
				+ SystemInfo.deviceUniqueIdentifier, server.Requests[0]);
		}
		// The notification commands run after the server has been disposed. Their results are read
		// only from the console.
		Run("push title=hello", "tap action=opengame actioninfo=com.example.other", "tap action=openurl actioninfo=https://example.org/a",
			"tap action=openurl actioninfo=file:///etc/passwd");
		string text = output.ToString();
		Assert.Contains("notification[\"title\"] -> hello", text);
		Assert.Contains("OpenURL: market://details?id=com.example.other", text);
		Assert.Contains("OpenURL: https://example.org/a", text);
		// Nothing after the https link mentions the file path, so tapping a link with the file
		// scheme produces no OpenURL.
		Assert.DoesNotContain("passwd", text.Substring(text.IndexOf("example.org/a")));
	}
}
