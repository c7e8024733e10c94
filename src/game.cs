using UnityEngine;

/// <summary>
/// Shared state of a round. soundlogics.Start calls Init at the start of each round; lizard_AI and
/// spwner register themselves here.
/// </summary>
public static class game {
    public static Transform player, mob, sight_anchor, sound_anchor;
    public static player playerscript;
    public static lizard_AI mobscript;
    public static spwner spawner;
    public static soundlogics sounds;
    public static bool alive, chase, cantreach, head_blocked, radio;
    public static float last_chase;
    public static int eggs, rounds;

    public static void Init()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerscript = player.GetComponent<player>();
        sight_anchor = new GameObject("sight_anchor").transform;
        sound_anchor = new GameObject("sound_anchor").transform;
        alive = true;
        chase = cantreach = radio = false;
        eggs = 0;
        rounds++;
    }
}
