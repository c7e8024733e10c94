using UnityEngine;
using System.Collections;

/// <summary>
/// The player's side of a round: whether it sees the creature, its pickups, the radio, and being
/// caught. Movement comes from a controller outside these scripts.
/// </summary>
public class player : MonoBehaviour {
    public bool sight;
    public float sight_angle = 60;
    public LayerMask mask;
    public float battery;
    public float charge = 30;
    public event System.Action egg_found;

    void FixedUpdate()
    {
        Vector3 dist = game.mob.position - transform.position;
        sight = Vector3.Angle(transform.forward, dist) < sight_angle && !Physics.Raycast(transform.position, dist, dist.magnitude, mask);
        // The radio plays while its button is held and the battery lasts.
        game.radio = Input.GetButton("Fire1") && battery > 0;
        if (game.radio)
            battery -= Time.deltaTime;
    }

    public void Pickup(int type)
    {
        if (type == 0)
        {
            battery += charge;
        }
        else
        {
            game.eggs++;
            if (egg_found != null)
                egg_found();
            // Taking an egg is heard: the creature comes to where the player stands.
            game.sound_anchor.position = transform.position;
            game.mobscript.UHeard();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform == game.mob && game.alive)
        {
            game.alive = false;
            game.sounds.fade_out();
            StartCoroutine(caught());
        }
    }

    IEnumerator caught()
    {
        // Back to the menu once the atmosphere has faded out.
        yield return new WaitForSeconds(1);
        Application.LoadLevel(0);
    }
}
