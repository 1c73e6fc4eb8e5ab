using UnityEngine;

/// <summary>
/// Both blades carry this component, but only the one the saber calls PulseOn/PulseOff on plays the
/// looping hum.
/// </summary>
public class BladeBehavior : MonoBehaviour {

	public AudioClip Saberpulse;
	public AudioClip Reflect;

	public bool pulsing;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/**
	 * Turns on particle emitter and renderer for current blade.
	 * Number stuff so the laser grows until it's ready to retract and then retract
	 **/
	public void Open () {
		// A close less than a second ago leaves StopParticles pending.
		CancelInvoke("StopParticles");
		if(!particleEmitter.emit) particleEmitter.emit = true;
		if(!renderer.enabled) renderer.enabled = true;
		// The half-second delay lets the blade first grow with the emitter's starting energy
		// before IncreaseEnergy sets both ends to 5.
		Invoke("IncreaseEnergy", 0.5f);
	}
	
	/**
	 * Starts the saber off with low energy and then adds energy  after 0.5 sec to create a growing saber:
	 * <Y axis> ^ __==__ </Y axis> --> <Y axis> ^ __~_o/ --> <Y Axis> __~~~_/ </Y Axis>
	 **/
	void IncreaseEnergy() {
		particleEmitter.minEnergy = 5;   
    	particleEmitter.maxEnergy = 5;
	}
	/**
	 * Emits the blade's particles out, until they remain stationary on the Y axis.
	 * Then after a timer, the particles are killed off.
	 **/
	public void Close() {
		particleEmitter.emit = false;
		// The renderer stays on for one second so already-emitted particles can play out before
		// the blade disappears.
		Invoke("StopParticles", 1f);
	}
	
	public void PulseOn() {
		audio.clip = Saberpulse;
		audio.loop = true;
		audio.volume = 1;
		audio.Play();
		pulsing = true;
	}
	
	public void PulseOff() {
		// The flag is never cleared here, so later calls still stop the audio source.
		if(pulsing) {
			audio.Stop();
		}
	}
	
	//Done from Close method after call to Invoke
	void StopParticles() {
		renderer.enabled = false;
	}
	
	void OnTriggerEnter(Collider other) {
		// Anything the blade touches except a droid is destroyed, but only while the blade
		// renders, so a closed blade deflects nothing.
		if(!(other.gameObject.tag.Contains("AttackDroid")) && renderer.enabled) {
			Destroy (other.gameObject);
			audio.PlayOneShot(Reflect, 1);
		}
	}
}
