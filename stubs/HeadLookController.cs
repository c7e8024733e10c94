// Stand-in for HeadLookController, the script that turns the creature's head bones toward a point:
// animation work, not rebuilt. It only keeps the target that lizard_AI sets.
using UnityEngine;

public class HeadLookController : MonoBehaviour {
	public Vector3 target;
}
