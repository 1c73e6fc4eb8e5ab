// Stand-in for the LightningBolt effect: when it starts it writes a bolt from its position to its
// target's to the engine's log.
using UnityEngine;

public class LightningBolt : MonoBehaviour {
	public Transform target;

	void Start() {
		Engine.log.Add("bolt from " + transform.position + " to " + target.position);
	}
}
