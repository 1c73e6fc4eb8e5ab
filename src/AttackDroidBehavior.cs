/*
 * Moves one attack droid from its spawn point toward the main camera, where it costs the player 10
 * health and explodes, and on a timer may fire a laser bullet at the screen centre. Explode clears
 * available so PlayerState stops targeting it, floats the wreck skyward, then Respawn restores the
 * start state after respawnTimer seconds.
 */
using UnityEngine;

public class AttackDroidBehavior : MonoBehaviour {
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 endPositionSky;
	bool moving;
	bool exploding;
	public bool available;
	bool dead;
	float bulletSpeed = 100f;
	float droidSpeed = 0.002f;
	float waitTime = 5f;
	float respawnTimer = 10f;
	public GameObject laserBullet;
	
	public AudioClip Droidmove;
	public AudioClip Bulletfire;
	
	
	
	// Use this for initialization
	void Start () {
	
		moving = true;
		exploding = false;
		dead = false;
		available = true;
		startPosition = transform.position;
		GameObject go = GameObject.FindWithTag("MainCamera");
		endPosition = go.transform.position;
		// Point 100 units above the camera that a dead droid drifts toward.
		endPositionSky = new Vector3(go.transform.position.x, go.transform.position.y + 100.0f, go.transform.position.z);
		// First roll comes after 5 seconds, then one every waitTime seconds.
		InvokeRepeating("ChanceFire", 5f, waitTime);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!exploding && !dead){
			// Only the z gap is compared, so a droid within 4 units of the camera on z hits even
			// if it is offset sideways.
			if(Mathf.Abs(transform.position.z - endPosition.z) < 4){
				
				//Change Camera's Health
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerState>().Health -= 10.0f;
				Explode();
				return;
			}
		}
		if(moving && !exploding && !dead){
			// A Lerp factor of 0.002 covers 0.2% of the remaining gap per frame, so the approach
			// slows near the camera and depends on frame rate.
			transform.position = Vector3.Lerp(transform.position, endPosition, droidSpeed);
		}else if(dead){
			transform.position = Vector3.Lerp(transform.position, endPositionSky, droidSpeed);
		
		}
	}
	
	void StopDeadLerp(){
		dead = false;
	}
	
	public void ChanceFire()
	{
		// Integer Random.Range excludes the max, giving 0 to 8, so one roll in nine fires.
		int RandomInt = Random.Range(0, 9);
		if (RandomInt == 0)
		{
			Fire();
		}
	}
	
	public void Fire()
	{
		if(!exploding && !dead){
			GameObject greenSphere = GameObject.FindWithTag("GreenSphere");
			
			//get the direction from the start of the raycast to the desired point in space
			Vector3 direction = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0)) - greenSphere.transform.position;
		
			GameObject bullet = Instantiate(laserBullet, greenSphere.transform.position, laserBullet.transform.rotation) as GameObject;
			
			audio.PlayOneShot(Bulletfire, 0.6f);
			
			Rigidbody rb = bullet.GetComponent<Rigidbody>();                                  
			rb.velocity = Vector3.zero;                                                    
			rb.angularVelocity = Vector3.zero;                                           
			rb.useGravity = false;                                                       
			rb.AddForce(direction * bulletSpeed); 
		}
	}
	
	public void Respawn(){
		transform.position = startPosition;
		moving = true;
		exploding = false;
		dead = false;
		available = true;
	}
	
	void OnTriggerEnter (Collider other) 
	{
		// A droid that already exploded scores and explodes no more until it respawns.
		if(!exploding && (other.tag.Contains("Rock") || other.tag.Contains("Blade")))
		{
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerHUD>().myScore++;
			
			
			Explode();
		}
	}
	
	public void Explode()
	{
		available = false;
		moving = false;
		exploding = true;
		GetComponent<Detonator>().Explode();
		dead = true;
		// Clearing dead after 5 seconds ends the sky drift; with moving false the wreck then holds
		// still until Respawn.
		Invoke("StopDeadLerp", 5);
		Invoke("Respawn",respawnTimer);
	}
}
