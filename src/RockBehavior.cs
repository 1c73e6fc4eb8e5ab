using UnityEngine;

public class RockBehavior : MonoBehaviour {

	private bool pickingUp;
	private bool throwing;
	private bool fadingOut;
	private bool visible;
	
	public bool available;
	
	private Vector3 startPosition;
	private Vector3 endPosition;
	public Vector3 pickUpPosition;
	
	public AudioClip Rockpickup;
	public AudioClip Rockthrow;

	private float speed = 2000f;
	private Vector3 currentVelocity = Vector3.zero;
	/// <summary>
	/// Seconds after a throw before the rock starts fading and then returns to its start.
	/// </summary>
	private float respawnTimer = 1;
	private float fadeTime = .05f;
	
	// Use this for initialization
	void Start () {
		//Setting values for booleans and positions
		pickingUp = false;
		throwing = false;
		fadingOut = false;
		visible = true;
		available = true;
		
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		
		startPosition = transform.position;
		// Fixed at start 4 up and 3 forward of the camera; a moving camera will not update it.
		pickUpPosition = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y+4, mainCamera.transform.position.z+3);
	}
	
	// Update is called once per frame
	void Update () {
		//If the current rock is being picked up, move the item towards the player until it reaches the pick up position
		if(pickingUp) {
			transform.position = Vector3.SmoothDamp(transform.position, endPosition, ref currentVelocity, .1f);
			//Check to see if rock has reached pickUpPosition
			if(transform.position == pickUpPosition) {
				pickingUp = false;
			}
		}
		
		//When the throw command is called, it makes the rock fade quickly and this part of the function
		//puts the rock in a exploded/invisible state until it re-adds itself after a timer has expired
		if(fadingOut) {
			//First stage is to make the rock fade:
			Color c = renderer.material.color;
			if(c.a < .05f) {
				fadingOut = false;
				visible = false;
				// Once alpha drops under 0.05 the rock is marked invisible, and the next block
				// this same frame resets it.
				SetAlpha(0f);
			}
			// Each frame moves alpha 5% of the way to zero, so fading takes tens of frames.
			SetAlpha(Mathf.Lerp(renderer.material.color.a, 0f, fadeTime));
		}
		
		if(!visible) {
			// Color alpha is clamped to 0..1 when rendered, so 255 reads as fully opaque.
			SetAlpha(255f);
			transform.position = startPosition;
			visible = true;
			ResetVelocityWithoutGravity();
			throwing = false;
			available = true;
		}
		
		// An idle rock is held in place with gravity off and no leftover velocity.
		if(visible && !pickingUp && !throwing && !fadingOut) {
			ResetVelocityWithoutGravity();
		}
	}
	
	//--------------------- Given a pick up position, move the rock towards it--------------------------------
	public void PickUp(Vector3 pickUpPosition) {
		if(!pickingUp && !throwing) {
			// A faint alpha marks the rock as being pulled.
			SetAlpha(.2f);
			pickingUp = true;
			ResetVelocityWithoutGravity();
			endPosition = pickUpPosition;
			audio.clip = Rockpickup;
			audio.loop = true;
			audio.volume = .5f;
			audio.Play();
		}
	}
	//--------------------------------------------------------------------------------------------------------
	
	public void Throw() {
		//Return to original position if there are no attack droids
		if(GetClosestAttackDroidDirection().Equals(Vector3.zero)) {
			pickingUp = false;
			available = true;
			throwing = false;
			fadingOut = false;
			SetAlpha(255);
			audio.Stop();
			transform.position = startPosition;
		}
	
		//else, if the rock is not currently being thrown, set up direction/velocities/alphas/sounds
		//to be thrown at the closest attack droid
		else if(!throwing) {
			pickingUp = false;
			available = false;
			throwing = true;
			SetAlpha(255);
			audio.Stop();
			audio.PlayOneShot(Rockthrow, 1);
			
			Rigidbody rb = GetComponent<Rigidbody>();
			rb.useGravity = false;
			// A normalized direction times 2000 gives a fixed push independent of distance.
			rb.AddForce(GetClosestAttackDroidDirection()*speed);
			Invoke("Replenish", respawnTimer);
		}
	}
	
	public void Replenish() {
		fadingOut = true;
	}
	
	//Sets the transparency of the rock
	private void SetAlpha(float alpha) {
		renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, alpha);
	}
	
	//Sets velocity to 0 so the rock doesn't move without us telling it to
	private void ResetVelocityWithoutGravity() {
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.useGravity = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;	
	}
	
	private void ResetVelocityWithGravity() {
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.useGravity = true;
		rb.velocity = Vector3.zero;
	}
	
	//------------------- Call Explode and then stop the rock ----------------------------------------------
	void OnTriggerEnter(Collider other) {
		// Any trigger contact explodes the rock and drops it under gravity until it fades and
		// respawns.
		Explode();
		ResetVelocityWithGravity();
	}
	public void Explode() {
		GetComponent<Detonator>().Explode();
	}
	//-------------------------------------------------------------------------------------------------------
	
	//------------ Look for the closest attack droid and return the direction towards it ------------------
	public Vector3 GetClosestAttackDroidDirection() {
		Vector3 dir = Vector3.zero;
		GameObject[] attackDroids = GameObject.FindGameObjectsWithTag("AttackDroid");
		
		// Only droids flagged available are targets; returns zero when none exist.
		float shortestDist = Mathf.Infinity;
		foreach(GameObject go in attackDroids) {
			if(go.GetComponent<AttackDroidBehavior>().available && 
			   (Vector3.Distance(go.transform.position, transform.position) < shortestDist)) {
				shortestDist = Vector3.Distance(go.transform.position, transform.position);
				dir = go.transform.position-transform.position;
			}
		}
		return dir.normalized;
	}
	//-------------------------------------------------------------------------------------------------------
	
}
