/*
 * Collects the battery and egg spawn spots by tag and registers itself in game.spawner. spawn
 * places one battery or egg at a random spot, avoiding the spot used last for that kind. Pickups
 * call spawn again when collected, so one of each is kept in the level.
 */
using UnityEngine;

public class spwner : MonoBehaviour {
	public GameObject[] eggs;
	public GameObject[] batteries;
	public GameObject egg;
	public GameObject battery;
	int last_bat;
	int last_egg;
	public TextMesh egg_counter;
	// Use this for initialization
	void Awake () {
		// -1 marks that nothing has spawned yet, so the first pick can use any spot.
		last_bat = last_egg = -1;
		eggs = GameObject.FindGameObjectsWithTag("eggspawn");
		batteries = GameObject.FindGameObjectsWithTag("batteriespawn");
		game.spawner = this;
	}
	void Start () {
		spawn(0);
		spawn(1);
	}

    public void spawn(int type)
    {
        switch (type)
        {
            // Type 0 places a battery and type 1 an egg.
            case 0:
                int rnd = Random.Range(0, batteries.Length);
                // Avoids respawning at the previous index, unless there is only one spot.
                if (rnd == last_bat && batteries.Length > 1)
                {
                    if (rnd == 0)
                        rnd++;
                    else
                        rnd--;
                }
                last_bat = rnd;
                Instantiate(battery, batteries[rnd].transform.position, batteries[rnd].transform.rotation);
                break;
            case 1:
                // The counter text is refreshed from game.eggs each time an egg spawns.
                egg_counter.text = "Eggs found: " + game.eggs + "/8";
                int rnd2 = Random.Range(0, eggs.Length);
                // Same neighbour shift as for batteries: a repeat of index 0 moves to 1, and any
                // other repeat moves down by one.
                if (rnd2 == last_egg && eggs.Length > 1)
                {
                    if (rnd2 == 0)
                        rnd2++;
                    else
                        rnd2--;
                }
                last_egg = rnd2;
                Instantiate(egg, eggs[rnd2].transform.position, eggs[rnd2].transform.rotation);
			break;
        }
	}
}
