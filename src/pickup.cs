/*
 * On player contact, applies its type, spawns a replacement, then destroys itself.
 */
using UnityEngine;

public class pickup : MonoBehaviour {
	// 0, 1
	public int type;
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			game.playerscript.Pickup(type);
			game.spawner.spawn(type);
			Destroy(gameObject);
		}
	}
}
