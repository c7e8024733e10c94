/*
 * Manages the game's audio. Start initializes game state, silences the atmosphere sources and
 * schedules their fade-in. Each physics step scales two ambient layers by the creature's distance
 * to the player, replays the chase sound during chases and plays random effects at random
 * intervals.
 */
using UnityEngine;
using System.Collections;

public class soundlogics : MonoBehaviour {
	//sounds
	public float timer;
	public AudioSource ambient;
	public AudioSource ambient2;
	public AudioSource FX;
	public AudioSource FX2;
	public float min_delay = 10;
	public float max_delay = 20;
	float next_fx;
	float sight_fx;
	public AudioClip[] clips;
	float distance;

	public float min_distance = 5;
	public float max_distance = 50;
	public float overall_loudness = 0;
	public AudioSource[] atmosphere;
	public float[] volumes;

	public float last_chase;
	// Use this for initialization
	void Start () {
        game.Init();
        game.sounds = this;
        last_chase = 10;
		// Designed volumes are saved and the sources silenced, so fades scale from 0 back to each
		// saved level.
		volumes = new float[atmosphere.Length];
        for (int i = 0; i < atmosphere.Length;i++)
        {
			volumes[i] = atmosphere[i].volume;
            atmosphere[i].volume = 0;
        }
        Screen.showCursor = false;
        PlayFX(0);
        next_fx = 20;
        // Egg finds play clip 5 or 6 when the creature is within 15 units, and clip 7 or 8
        // otherwise.
        game.playerscript.egg_found +=  delegate()
        {
            if (distance < 15)
            PlayFX(Random.Range(5, 7), 0.3f);
            else PlayFX(Random.Range(7, 9), 0.3f);
        };
		StartCoroutine(play_delayed(8));
    
    }
	void FixedUpdate(){
		last_chase += Time.deltaTime;
		game.last_chase = last_chase;
		if(game.chase){
			last_chase = 0;
			FX2.Play(); 
		}
		if (distance < max_distance){
			// The target volume falls linearly with distance: at 27.5 with limits 5..50 it is 0.5.
			// The result is then clamped to 0.4..1.
			ambient.volume = Mathf.MoveTowards(ambient.volume, (max_distance-distance)/(max_distance-min_distance), Time.deltaTime);
			ambient.volume = Mathf.Clamp(ambient.volume, 0.4f, 1);
            if (game.playerscript.sight || distance < min_distance * 2)
            {
                ambient2.volume = Mathf.MoveTowards(ambient2.volume, (min_distance * 2 - distance) / (min_distance * 3), Time.deltaTime / 3);
                ambient2.volume = Mathf.Clamp(ambient2.volume, 0, 0.8f);
            }
			else{
				ambient2.volume = Mathf.MoveTowards(ambient2.volume, 0, Time.deltaTime);
			}
		}

		// Distance is updated after the volume code runs, so the volumes use the previous step's
		// value.
		distance = (game.mob.position - game.player.position).magnitude;

		timer += Time.deltaTime;
		if(timer > next_fx){
			timer = 0;
			next_fx = Random.Range(min_delay, max_delay);
			PlayFX(Random.Range(1,5),0.3f);
		}
	}

	public IEnumerator play_delayed(float delay){
        yield return new WaitForSeconds(delay);
        
        // Takes 5 seconds to reach full loudness, stepping once per frame.
        while (overall_loudness < 1)
        {
            overall_loudness = Mathf.MoveTowards(overall_loudness, 1, Time.deltaTime/5);
            for(int i = 0; i < atmosphere.Length;i++)
            {
                atmosphere[i].volume = volumes[i] * overall_loudness;
            }
            yield return new WaitForEndOfFrame();
        }
    }
	public void PlayFX(int id, float random = 0){
		FX.pitch = 1 + Random.Range(-random, random);
		FX.PlayOneShot(clips[id]);
	}
    public IEnumerator off(){
        // Fades the atmosphere out over 1 second.
        while (overall_loudness > 0)
        {
            overall_loudness = Mathf.MoveTowards(overall_loudness, 0, Time.deltaTime);
            for (int i = 0; i < atmosphere.Length; i++)
            {
                atmosphere[i].volume = volumes[i] * overall_loudness;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void fade_out()
    {
        StartCoroutine(off());
    }
}
