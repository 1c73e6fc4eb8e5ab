using UnityEngine;

public class LightsaberBehavior : MonoBehaviour {

	//Audio
	public AudioClip Saberoff;
	public AudioClip Saberon;

	//Swings
	public AudioClip Saberswing1;
	public AudioClip Saberswing2;
	public AudioClip Saberswing3;
	public AudioClip Saberswing4;
	public AudioClip Saberswing5;
	
	//To check whether or not its shown (when in pieces)
	private bool isShown;
	private bool bladesShown;
	
	/// <summary>
	/// Sums signed rotation so a swing sound plays only after more than 90 degrees in one
	/// direction; 22.5 per key press means five presses.
	/// </summary>
	private float runningRotation;
	private float rotateThreshold;
	
	//Identifiers for the blades
	private string bladeOneTag = "Blade1";
	private string bladeTwoTag = "Blade2";
	private string hiltTag = "Hilt";
	
	// Use this for initialization
	void Start () {
		//Saber isn't shown in the beginning
		isShown = false;
		bladesShown = false;
		runningRotation = 0;
		rotateThreshold = 90f;
		// isShown starts false so this call really shows the hilt and opens the blades at start.
		ShowSaber();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			On();
		}
		if(Input.GetKeyDown(KeyCode.S)) {
			Off();
		}
		if(Input.GetKeyDown(KeyCode.G)) {
			ShowSaber();
		}
		if(Input.GetKeyDown(KeyCode.H)) {
			HideSaber();
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)) {
			Rotate (22.5f);
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow)) {
			Rotate (-22.5f);
		}
	}
	
	/**
	 * Shows the saber hilt and both blades
	 **/
	public void ShowSaber() {
		if(!isShown) {
			// A hide with the blades on leaves HideHilt pending for a second.
			CancelInvoke("HideHilt");
			isShown = true;
			ShowHilt();
			On();
		}
	}
	
	/**
	 * Turns the blades on. If the blades are off and on is pressed,
	 * they turn on with a sound effect.
	 **/
	public void On() {
		if(isShown && !bladesShown) {
			GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().Open();
			GameObject.FindWithTag(bladeTwoTag).GetComponent<BladeBehavior>().Open();
			audio.clip = Saberon;
			audio.loop = false;
			audio.volume = 1;
			audio.Play ();
			// Only blade one gets PulseOn, so Off must call PulseOff on the same blade.
			GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().PulseOn();
			bladesShown = true;
		}
	}
	
	public void ShowHilt() {
		GameObject.FindWithTag(hiltTag).renderer.enabled = true;
	}
	
	
	//Called when 'H' is pressed. hides the saber if it's shown (turns off renderer
	public void HideSaber() {
		if(isShown) {
			if(!bladesShown) {
				HideHilt();
			} else {
				// With blades on, hiding the hilt waits one second to match the blades' one-second
				// close before their renderers turn off.
				Invoke("HideHilt", 1);
			}
			// Off runs before isShown is cleared because it does nothing when isShown is false.
			Off();
			isShown = false;
		}
	}
	
	//Closes both blades with a sound effect
	public void Off() {
		if(isShown && bladesShown) {
			GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().Close();
			GameObject.FindWithTag(bladeTwoTag).GetComponent<BladeBehavior>().Close();
			
			audio.clip = Saberoff;
			audio.loop = false;
			audio.volume = 1;
			audio.Play ();
			GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().PulseOff();
			bladesShown = false;
		}
	}
	
	//Done from HideSaber, through Invoke after a second when the blades were on
	public void HideHilt() {
		GameObject.FindWithTag(hiltTag).renderer.enabled = false;
	}
	
	//Called from Update and lets the saber rotate by rotating transform
	public void Rotate(float degrees) {
		transform.RotateAround(transform.position, GameObject.FindGameObjectWithTag("MainCamera").transform.forward, degrees);
		runningRotation += degrees;
		if(isShown && bladesShown) {
			if(runningRotation > rotateThreshold || runningRotation < -rotateThreshold) {
				// Random.Range with ints excludes the upper bound, so this yields 1 to 5, one per
				// swing clip.
				int rand = Random.Range(1, 6);
				switch(rand) {
					case 1: audio.clip = Saberswing1;
					break;
					case 2: audio.clip = Saberswing2;
					break;
					case 3: audio.clip = Saberswing3;
					break;
					case 4: audio.clip = Saberswing4;
					break;
					case 5: audio.clip = Saberswing5;
					break;
				}
				audio.loop = false;
				audio.volume = 1;
				audio.Play ();
				runningRotation = 0;
			}
		} else 
		if(runningRotation > rotateThreshold || runningRotation < -rotateThreshold) {
			runningRotation=0;
		}
	}
}
