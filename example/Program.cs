/*
 * Plays a scripted session. Main seeds Random so each run repeats, then sets Input fields and
 * calls Frames or WalkTo in a fixed order. Frames steps the engine one frame at a time and, while
 * level 1 runs, reports game state through Show. Show prints a label only when its text differs
 * from the last one kept in seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part: it loads the levels the scripts ask for, plays one fixed run of input over two
/// rounds, steps the frames and prints what happens.
/// </summary>
static class Program {
	static readonly Dictionary<string, string> seen = new Dictionary<string, string>();

	static void Main() {
		Random.seed = 7;
		Engine.buildLevel = Scenes.Build;
		Engine.Load(0);
		for (int round = 1; round <= 2; round++) {
			Frames(10);
			// This counts as a release of mouse button 0 for the next frame only, since
			// Engine.Step sets released back to -1 at the end of each frame.
			Input.released = 0;
			Frames(2);
			Input.axes["Mouse X"] = 3;
			Input.axes["Mouse Y"] = 1;
			Frames(25);
			Input.axes.Clear();
			WalkTo("egg", () => game.eggs > 0);
			if (round == 1) {
				WalkTo("battery", () => game.playerscript.battery > 0);
				WalkTo("lizard", () => game.chase);
				Input.buttons.Add("Fire1");
				for (int i = 0; i < 150 && game.chase; i++) Frames(1);
				Input.buttons.Clear();
			}
			WalkTo("lizard", () => !game.alive);
			while (Application.loadedLevel != 0) Frames(1);
		}
		Frames(5);
	}

	// The player's controller: walks 5 units a second toward the named object.
	static void WalkTo(string name, System.Func<bool> done) {
		for (int i = 0; i < 3000 && !done(); i++) {
			var target = name == "lizard" ? game.mob : GameObject.FindGameObjectWithTag(name).transform;
			var way = target.position - game.player.position;
			way.y = 0;
			// Height is dropped so the player stays level, and within 0.1 the rest of the way is
			// taken at once, so the player lands on the target.
			game.player.position += way.magnitude > 0.1f ? way.normalized * 0.1f : way;
			Frames(1);
		}
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.Step();
			if (Application.loadedLevel != 1 || !game.mobscript) continue;
			var ai = game.mobscript;
			Show("counter", game.spawner.egg_counter.text);
			Show("creature heads to", ai.destination_point ? ai.destination_point.name : "nothing (waiting)");
			Show("chase", game.chase ? "on" : game.cantreach ? "given up" : "off", $", fear {ai.fear:F1}, anger {ai.anger:F1}");
			Show("radio", game.radio ? "on" : "off", $", battery {game.playerscript.battery:F1}");
			Show("player", game.alive ? "alive" : "caught");
		}
	}

	static void Show(string what, string state, string detail = "") {
		if (seen.TryGetValue(what, out var old) && old == state) return;
		seen[what] = state;
		System.Console.WriteLine($"{Time.time,7:F2}s {what}: {state}{detail}");
	}
}
