/*
 * Runs the game's scripts through the engine's Step loop and checks the shared game state. Load
 * resets input and the exception count, and seeds Random with 3 so spawn spots and scare times
 * repeat. It then builds a level and steps once so that Awake and Start have run. Until steps
 * until its condition holds or its frame cap is reached.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	static void Load(int level) {
		Input.axes.Clear();
		Input.buttons.Clear();
		Random.seed = 3;
		Engine.exceptions = 0;
		Engine.buildLevel = Scenes.Build;
		Engine.Load(level);
		Engine.Step();
	}

	static void Until(System.Func<bool> done, int frames) {
		for (int i = 0; i < frames && !done(); i++) Engine.Step();
	}

	[Fact]
	public void Mouse_turns_the_view_and_pitch_stays_within_limits() {
		Load(1);
		Input.axes["Mouse X"] = 1;
		Input.axes["Mouse Y"] = 1;
		Engine.Step(10);
		// The stub's eulerAngles wraps angles into 0..360, so a pitch of 300 is the same as -60.
		Assert.Equal(150, game.player.localEulerAngles.y, 0.01f);
		Assert.Equal(300, game.player.localEulerAngles.x, 0.01f);
	}

	[Fact]
	public void Creature_walks_to_a_waypoint_waits_there_and_picks_another() {
		Load(1);
		var ai = game.mobscript;
		var first = ai.destination_point;
		Assert.Equal("waypoint", first.tag);
		Until(() => ai.waiting, 1500);
		Assert.True((first.position - ai.transform.position).magnitude < 3.5f);
		Until(() => !ai.waiting, 400);
		Engine.Step();
		Assert.Equal("waypoint", ai.destination_point.tag);
		Assert.Equal(0, Engine.exceptions);
	}

	[Fact]
	public void Creature_and_player_see_each_other_in_view_but_not_through_the_wall() {
		Load(1);
		var ai = game.mobscript;
		// The wall (z -0.25..0.25) lies between this spot and the creature at z 5, so sight rays
		// hit it; at z 1 below, the player is on the creature's side. The player faces +z, toward
		// the creature, until it is turned to 180, which puts the creature behind it, beyond the
		// 60-degree sight angle.
		game.player.position = new Vector3(0, 1, -3);
		Engine.Step(10);
		Assert.False(ai.see_player);
		Assert.False(game.playerscript.sight);
		Assert.False(game.chase);
		game.player.position = new Vector3(0, 1, 1);
		Engine.Step(10);
		Assert.True(ai.see_player);
		Assert.True(game.playerscript.sight);
		Assert.True(game.chase);
		Assert.Same(game.sight_anchor, ai.destination_point);
		Assert.Equal(game.player.position, game.sight_anchor.position);
		game.player.rotation = Quaternion.Euler(0, 180, 0);
		Engine.Step();
		Assert.False(game.playerscript.sight);
	}

	[Fact]
	public void Taking_an_egg_sends_the_creature_to_the_sound_anchor() {
		Load(1);
		game.playerscript.Pickup(1);
		Assert.Equal(game.player.position, game.sound_anchor.position);
		Assert.Same(game.sound_anchor, game.mobscript.destination_point);
		float far = (game.sound_anchor.position - game.mob.position).magnitude;
		Engine.Step(100);
		Assert.True((game.sound_anchor.position - game.mob.position).magnitude < far - 1);
	}

	[Fact]
	public void Radio_with_battery_frightens_the_creature_out_of_its_chase() {
		Load(1);
		var ai = game.mobscript;
		// This spot is past the wall's end at x 8, so nothing blocks the view of the creature.
		game.player.position = new Vector3(12, 1, 2);
		Until(() => game.chase, 50);
		Input.buttons.Add("Fire1");
		Engine.Step(50);
		// Fire1 alone does not turn the radio on: player.FixedUpdate needs a battery above 0, and
		// Pickup(0) below adds its charge of 30.
		Assert.False(game.radio);
		Assert.Equal(3, ai.fear);
		game.playerscript.Pickup(0);
		Until(() => game.cantreach, 100);
		Engine.Step();
		Assert.True(ai.fear > 3);
		Assert.False(game.chase);
		Assert.Equal(2.5f, ai.minanger, 0.001f);
	}

	[Fact]
	public void Footsteps_sound_louder_on_rock() {
		float Steps(bool rock) {
			Load(1);
			// Load seeds Random the same way both times, so the two runs differ only in the rocks'
			// tag.
			if (!rock) GameObject.FindGameObjectWithTag("rock").tag = "Untagged";
			var feet = game.mobscript.audo;
			float sum = 0;
			for (int i = 0, n = 0; i < 300; i++) {
				Engine.Step();
				if (feet.plays > n) sum += feet.lastVolumeScale;
				n = feet.plays;
			}
			Assert.True(feet.plays > 3);
			return sum;
		}
		Assert.True(Steps(true) > Steps(false));
	}

	[Fact]
	public void Menu_shows_the_ad_on_rounds_0_and_2_and_the_joystick_starts_level_1() {
		menu m = null;
		int Ads(int rounds) {
			int before = RevMob.shown;
			game.rounds = rounds;
			// Builds only the menu and keeps it in m, so each call starts the menu once with the
			// given round count.
			Engine.buildLevel = level => m = Scenes.Menu();
			Engine.Load(0);
			Engine.Step();
			return RevMob.shown - before;
		}
		Assert.Equal(new[] { 1, 0, 1 }, new[] { Ads(0), Ads(1), Ads(2) });
		// The engine performs a requested load at the end of the same Step, so level 1 is in place
		// after one frame. Build is restored first so that this load builds the game.
		Engine.buildLevel = Scenes.Build;
		Input.released = 0;
		Engine.Step();
		Assert.False(m.swich[0].activeSelf);
		Assert.True(m.swich[1].activeSelf);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void Touching_an_egg_counts_it_and_a_battery_powers_the_radio() {
		Load(1);
		var egg = GameObject.FindGameObjectWithTag("egg");
		game.player.position = egg.transform.position;
		Engine.Step();
		Assert.Equal(1, game.eggs);
		// The stub's == counts a destroyed object as null, while egg still holds the old object,
		// whose transform can still be read.
		Assert.True(egg == null);
		Assert.NotEqual(egg.transform.position, GameObject.FindGameObjectWithTag("egg").transform.position);
		Input.buttons.Add("Fire1");
		Engine.Step();
		Assert.False(game.radio);
		game.player.position = GameObject.FindGameObjectWithTag("battery").transform.position;
		// In the first frame, FixedUpdate runs before the trigger check, so the radio stays off
		// and the battery reaches 30. In the second frame the radio plays and drains one 0.02 s
		// frame, leaving 29.98.
		Engine.Step(2);
		Assert.True(game.radio);
		Assert.Equal(30 - Time.deltaTime, game.playerscript.battery, 0.001f);
	}

	[Fact]
	public void Spawner_puts_pickups_on_tagged_spots_never_twice_in_a_row() {
		Vector3 Newest(string tag) {
			var all = GameObject.FindGameObjectsWithTag(tag);
			return all[all.Length - 1].transform.position;
		}
		Load(1);
		Assert.Single(GameObject.FindGameObjectsWithTag("egg"));
		Assert.Single(GameObject.FindGameObjectsWithTag("battery"));
		Assert.Equal("Eggs found: 0/8", game.spawner.egg_counter.text);
		var spots = new List<Vector3>();
		foreach (var spot in GameObject.FindGameObjectsWithTag("batteriespawn")) spots.Add(spot.transform.position);
		var last = GameObject.FindGameObjectWithTag("battery").transform.position;
		for (int i = 0; i < 6; i++) {
			// Type 0 makes a battery and 1 an egg, the same types the pickup templates carry.
			game.spawner.spawn(0);
			var now = Newest("battery");
			Assert.Contains(now, spots);
			Assert.NotEqual(last, now);
			last = now;
		}
		game.eggs = 5;
		game.spawner.spawn(1);
		Assert.Equal("Eggs found: 5/8", game.spawner.egg_counter.text);
		// With a single spot, each pickup comes back to it.
		game.spawner.batteries = new[] { game.spawner.batteries[0] };
		game.spawner.eggs = new[] { game.spawner.eggs[0] };
		for (int i = 0; i < 2; i++) { game.spawner.spawn(0); game.spawner.spawn(1); }
		Assert.Equal(game.spawner.batteries[0].transform.position, Newest("battery"));
		Assert.Equal(game.spawner.eggs[0].transform.position, Newest("egg"));
	}

	[Fact]
	public void Ambience_follows_the_creature_fades_in_and_out_and_scares_come_at_random() {
		Load(1);
		var s = game.sounds;
		float start = Time.time;
		var scares = new List<float>();
		int plays = s.FX.plays;
		// Steps until the elapsed time reaches the target, noting the time of each new FX play as
		// a scare.
		void RunTo(float seconds) {
			while (Time.time - start < seconds) {
				Engine.Step();
				if (s.FX.plays > plays) scares.Add(Time.time - start);
				plays = s.FX.plays;
			}
		}
		game.mobscript.enabled = false;
		// With the creature's script off, it stays where it is placed: first 45 and then 3 units
		// from the player.
		game.mob.position = game.player.position + new Vector3(0, 0, 45);
		RunTo(1.5f);
		Assert.Equal(0.4f, s.ambient.volume, 0.001f);
		game.mob.position = game.player.position + new Vector3(0, 0, 3);
		RunTo(3);
		Assert.Equal(1, s.ambient.volume, 0.001f);
		RunTo(7.9f);
		Assert.Equal(0, s.atmosphere[1].volume);
		RunTo(13.5f);
		Assert.Equal(0.5f, s.atmosphere[1].volume, 0.001f);
		s.fade_out();
		RunTo(14.6f);
		Assert.Equal(0, s.atmosphere[0].volume);
		RunTo(80);
		Assert.True(scares.Count >= 4);
		Assert.InRange(scares[0], 19.9f, 20.1f);
		for (int i = 1; i < scares.Count; i++) Assert.InRange(scares[i] - scares[i - 1], 9.9f, 20.1f);
	}

	[Fact]
	public void A_round_starts_fresh_and_ends_when_the_creature_reaches_the_player() {
		game.eggs = 5;
		game.alive = false;
		int rounds = game.rounds;
		Load(1);
		Assert.True(game.alive);
		Assert.Equal(0, game.eggs);
		Assert.Equal(rounds + 1, game.rounds);
		var ai = game.mobscript;
		// 600 frames are 12 s of game time before the player is put 5 units ahead of the creature
		// and 1 up.
		Engine.Step(600);
		game.player.position = game.mob.position + game.mob.forward * 5 + Vector3.up;
		Until(() => !game.alive, 500);
		Engine.Step(2);
		Assert.False(ai.enabled);
		float loudness = game.sounds.overall_loudness;
		Engine.Step();
		Assert.True(game.sounds.overall_loudness < loudness);
		// 60 frames are 1.2 s, enough for the 1 s wait in player.caught before it asks for level
		// 0.
		Until(() => Application.loadedLevel == 0, 60);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void Creature_gives_up_without_error_where_no_path_leads() {
		// A sound off the ground gives no path: the creature goes back to patrol.
		Load(1);
		var ai = game.mobscript;
		// Beyond the ground's edge at x 30 no box lies below this point, so no path to the sound
		// anchor placed here can be calculated.
		game.player.position = new Vector3(100, 1, 0);
		game.playerscript.Pickup(1);
		Engine.Step(2);
		Assert.Equal("waypoint", ai.destination_point.tag);
		// A player who leaps toward the chasing creature leaves it out of path corners: it waits.
		game.player.position = new Vector3(12, 1, 2);
		Until(() => game.chase, 50);
		game.player.position += (game.mob.position - game.player.position).normalized * 4;
		Engine.Step();
		Assert.True(ai.waiting);
		Assert.Equal(0, Engine.exceptions);
	}
}
