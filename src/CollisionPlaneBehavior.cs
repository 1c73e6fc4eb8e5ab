using UnityEngine;

public class CollisionPlaneBehavior : MonoBehaviour {

	public AudioClip Hitsound;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Each shot reaching the plane costs 5 health and bursts 75 hit particles; needs objects
	/// tagged MainCamera and HitAnimation.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag=="LaserBullet") {
			Destroy(other.gameObject);
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerState>().Health -= 5;
			audio.PlayOneShot(Hitsound, 0.5f);
			GameObject.FindWithTag("HitAnimation").particleEmitter.Emit(75);
		}
	}
}
