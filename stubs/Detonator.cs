// Stand-in for the Detonator explosion effect: Explode() writes the explosion to the engine's log.
using UnityEngine;

public class Detonator : MonoBehaviour {
	public void Explode() {
		Engine.log.Add(gameObject.name + " explodes at " + transform.position);
	}
}
