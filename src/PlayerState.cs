/*
 * Runs the player's spell state machine from Kinect gestures read through KUInterface, one branch
 * per State each frame, and holds the health that droids lower and healing restores. From Normal a
 * gesture picks lightning, push, throw, saber or heal, and each state returns to Normal on the
 * normal gesture. Lightning and push explode droids found by GetClosestAttackDroid, throw drives
 * the rock set, and heal enables regeneration in FixedUpdate.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour {
	enum State
	{
		Normal, Lightning, Push, Throw, Heal, Saber
	}
	
	public float Health = 100.0f;
	public float HealthRegen = 5.0f;
	private GameObject kui;
	public GameObject LightningPrefab;
	public GameObject ForcePushPrefab;
	public GameObject LightSaberPrefab;
	
	
	private bool healing = false;
	private bool fpushed = false;
	private bool shocked = false;
	private bool thrown = false;
	
	
	/// <summary>
	/// Set on every state entry; Normal, Lightning and Saber spend the first frame after it
	/// clearing it, and Throw uses that frame to fetch a rock.
	/// </summary>
	private bool stateJustChanged = true;
	private bool rotatingNow = false;
	private bool saberStart = false;
	public int currentState = (int)State.Normal;
	
	// Use this for initialization
	void Start () {
		kui = GameObject.FindGameObjectWithTag("kinect");
	}
	
	// Update is called once per frame - Main Game Loop
	void Update ()
	{
		if(currentState == (int)State.Normal)
		{
			// The frame after entering Normal ignores gestures, so no new state is chosen until
			// the following frame.
			if(stateJustChanged) 
			{
				stateJustChanged = false;
			}
			else if(kui.GetComponent<KUInterface>().IsLightningState())
			{
				stateJustChanged = true;
				currentState = (int)State.Lightning;
			}
			else if(kui.GetComponent<KUInterface>().IsForcePushState())
			{
				stateJustChanged = true;
				currentState = (int)State.Push;
			}
			else if(kui.GetComponent<KUInterface>().IsForceThrowState())
			{
				stateJustChanged = true;
				currentState = (int)State.Throw;	
			}
			else if (kui.GetComponent<KUInterface>().IsSaberState())
			{
				stateJustChanged = true;
				currentState = (int)State.Saber;
			}
			else if(kui.GetComponent<KUInterface>().IsHealState())
			{
				stateJustChanged = true;
				currentState = (int)State.Heal;	
			}
		}
		
		if(currentState == (int)State.Lightning)
		{
			if(stateJustChanged) 
			{
				stateJustChanged = false;
			}
			else
			{
				// One bolt per cast. Releasing the cast destroys the bolt and explodes the bolt's
				// target, unless that droid already exploded.
				if(!shocked && kui.GetComponent<KUInterface>().IsSpellCast() && GetClosestAttackDroid() != null)
				{
					startLightning(GetClosestAttackDroid());
					shocked = true;
				}
				else if(shocked && !kui.GetComponent<KUInterface>().IsSpellCast())
				{
					Destroy(GameObject.FindGameObjectWithTag("lightning"));
					
					// startLightning stored the target on the prefab itself, so it can still be
					// read here after the bolt clone is destroyed.
					GameObject shockedDroid = LightningPrefab.GetComponent<LightningBolt>().target.gameObject;
					if(shockedDroid.GetComponent<AttackDroidBehavior>().available)
					{
						shockedDroid.GetComponent<AttackDroidBehavior>().Explode();
						GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerHUD>().myScore++;
					}
					shocked = false;
				}
			
				if(kui.GetComponent<KUInterface>().IsNormalState())
				{
					currentState = (int)State.Normal;
					stateJustChanged = true;
				}
			}
		}
		
		if(currentState == (int)State.Push)
		{
			if(!fpushed && kui.GetComponent<KUInterface>().IsSpellCast())
			{
				startForcePush();
				fpushed = true;
				
				// Explode clears available and GetClosestAttackDroid skips droids that are not
				// available, so each pass removes one droid and the loop ends once none remain;
				// one push hits every available droid.
				while(GetClosestAttackDroid() != null)
				{
					GameObject myPushed = GetClosestAttackDroid();
					myPushed.GetComponent<AttackDroidBehavior>().Explode();
				}
			}
			
			if(fpushed && !kui.GetComponent<KUInterface>().IsSpellCast())
			{
				fpushed = false;
			}
			
			
			if(kui.GetComponent<KUInterface>().IsNormalState())
			{
				currentState = (int)State.Normal;
				stateJustChanged = true;
			}
		}
		
		if(currentState == (int)State.Throw)
		{
			if(stateJustChanged) 
			{
				stateJustChanged = false;
				// Each entry into Throw fetches a rock and re-arms a single throw for this stay in
				// the state.
				GameObject.FindGameObjectWithTag("rockset").GetComponent<RockSetBehavior>().doGetRock();
				thrown = false;
			}
			else
			{
				if(!thrown && kui.GetComponent<KUInterface>().IsSpellCast()){
					GameObject.FindGameObjectWithTag("rockset").GetComponent<RockSetBehavior>().doThrowRock();
					thrown = true;
				}
			
				if(kui.GetComponent<KUInterface>().IsNormalState())
				{
					currentState = (int)State.Normal;
					stateJustChanged = true;
				}
			}
		}
		
		
		if(currentState == (int)State.Heal)
		{
			healing = true;
			// HealthRegen is 5 per second while the heal gesture is held and 0 otherwise, so
			// healing pauses without leaving the state.
			if(kui.GetComponent<KUInterface>().IsHealState())
			{
				HealthRegen = 5.0f;
			}
			else
			{
				HealthRegen = 0.0f;
			}
			if(kui.GetComponent<KUInterface>().IsNormalState())
			{
				currentState = (int)State.Normal;
				stateJustChanged = true;
				healing = false;
			}
		}
		
		if(currentState == (int)State.Saber)
		{
			// Looked up before the entry frame spawns a saber, so on that frame it is null and
			// steering starts on the next frame.
			GameObject tempSaber = GameObject.FindGameObjectWithTag("Lightsaber");
			float znew = 0.0f;
			if(stateJustChanged)
			{
				stateJustChanged = false;
				Vector3 cp = Camera.main.transform.position;
				Instantiate(LightSaberPrefab, new Vector3(cp.x,cp.y, cp.z + 5), Quaternion.identity);
			}
			
			if(tempSaber != null && saberStart)
			{
				saberStart = false;
				Vector3 rot = tempSaber.transform.eulerAngles;
				znew = rot.z;
			}
			else if(tempSaber != null)
			{
				
				
				
				// The throw gesture switches the blade off and stops steering; a cast switches it
				// on and starts steering.
				if(kui.GetComponent<KUInterface>().IsForceThrowState())
				{
					rotatingNow = false;
					tempSaber.GetComponent<LightsaberBehavior>().Off();
				}
				
				if(kui.GetComponent<KUInterface>().IsSpellCast())
				{
					tempSaber.GetComponent<LightsaberBehavior>().On();
					rotatingNow = true;
				}
				
				if(rotatingNow)
				{
					float cRot = tempSaber.transform.eulerAngles.z;
					
					Vector3 pos1 = kui.GetComponent<KUInterface>().gesture[11];
					Vector3 pos2 = kui.GetComponent<KUInterface>().gesture[7];
					
					// The target z angle comes from the height gap of entries 7 and 11, so a gap
					// of 0.5 gives -10 degrees; Rotate receives its difference from the current z
					// angle less znew.
					float newRot = (pos2.y - pos1.y) * -20;
					
					tempSaber.GetComponent<LightsaberBehavior>().Rotate(newRot - (cRot - znew));
				}
				
				if(kui.GetComponent<KUInterface>().IsNormalState())
				{
					rotatingNow = false;
					currentState = (int)State.Normal;
					stateJustChanged = true;
					
					Destroy(GameObject.FindGameObjectWithTag("Lightsaber"));
				}
			}
		}
		
	}
	
	void FixedUpdate()
	{
		if ( Input.GetKey("escape") ) 
		{
 			   Application.Quit();
		}
		
		if(healing){
			// Regeneration runs only strictly between 0 and 100, so a player at 0 health never
			// heals; at 5 per second, going from 50 to 100 takes 10 seconds.
			if(Health < 100 && Health > 0)
			{
				Health = Mathf.Clamp(Health + HealthRegen * Time.deltaTime, 0, 100); 
			}
		}
	}
	
	void startLightning(GameObject target)
	{
		Camera myCam = Camera.mainCamera;
		Vector3 point = new Vector3(myCam.pixelWidth/2, myCam.pixelHeight/2, myCam.nearClipPlane);
		Ray ray = myCam.ScreenPointToRay(point);

		// Spawns 3 units out along the ray through the screen centre, just in front of the camera.
		Vector3 startPos = ray.origin + ray.direction * 3; 
		LightningPrefab.GetComponent<LightningBolt>().target = target.transform;
		Instantiate(LightningPrefab, startPos, myCam.transform.rotation);
	}
	
	void startForcePush()
	{
		Camera myCam = Camera.mainCamera;
		Vector3 point = new Vector3(myCam.pixelWidth/2, myCam.pixelHeight/2, myCam.nearClipPlane);
		Ray ray = myCam.ScreenPointToRay(point);

		Vector3 startPos = ray.origin + ray.direction * 3; 
		Instantiate(ForcePushPrefab, startPos, myCam.transform.rotation);
	}
	
	public GameObject GetClosestAttackDroid()
	{
		// Linear scan for the nearest droid, measured from this object, whose available flag is
		// set; returns null when none qualify.
		GameObject[] attackDroids = GameObject.FindGameObjectsWithTag("AttackDroid");
		
		GameObject newClosest = null;
		
		float distance = Mathf.Infinity;
			foreach(GameObject droid in attackDroids)
			{
				AttackDroidBehavior att = droid.GetComponent<AttackDroidBehavior>();
				if(att.available)
				{
					if(Vector3.Distance(droid.transform.position, this.transform.position) < distance)
					{
						distance = Vector3.Distance(droid.transform.position, this.transform.position);
						newClosest = droid;
					}
				}
			}
				
		return newClosest;
	}
	
}
