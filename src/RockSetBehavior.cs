using UnityEngine;

public class RockSetBehavior : MonoBehaviour {

	private GameObject rock1;
	private GameObject rock2;
	private GameObject rock3;
	private GameObject currentRock;

	private bool getRock;
	private bool throwRock;

	// Use this for initialization
	void Start () {
		rock1 = GameObject.FindWithTag("Rock1");
		rock2 = GameObject.FindWithTag("Rock2");
		rock3 = GameObject.FindWithTag("Rock3");
		// Selection always starts at Rock1 and cycles 1, 2, 3.
		currentRock = GameObject.FindWithTag ("Rock1");
	}
	
	// Update is called once per frame
	void Update () {
		// Requests stay pending while no rock is available and run once one becomes free.
		if(GetAvailableRock() != null) {
			//Get the rock if Grab is fine and the current rock is available
			if(getRock) {
				GameObject rockToPickUp = GetAvailableRock();
				rockToPickUp.GetComponent<RockBehavior>().PickUp(rockToPickUp.GetComponent<RockBehavior>().pickUpPosition);
				getRock = false;
			}
			if(throwRock) {
				GameObject rockToThrow = GetAvailableRock();
				rockToThrow.GetComponent<RockBehavior>().Throw();
				throwRock = false;
			}
		}
	}
	
	//---------- Find the next available rock in order ------------------------------------------------------------
	private GameObject GetAvailableRock() {
		if(currentRock.GetComponent<RockBehavior>().available) {
			return currentRock;
		} else if(currentRock.tag == "Rock1" && rock2.GetComponent<RockBehavior>().available) {
			currentRock = rock2;
			return currentRock;
		} else if(currentRock.tag == "Rock2" && rock3.GetComponent<RockBehavior>().available) {
			currentRock = rock3;
			return currentRock;
		} else if(currentRock.tag == "Rock3" && rock1.GetComponent<RockBehavior>().available) {
			currentRock = rock1;
			return currentRock;
		}
		// The current rock and the next are both taken, so the third is the next in order.
		foreach(GameObject rock in new GameObject[] {rock1, rock2, rock3}) {
			if(rock.GetComponent<RockBehavior>().available) {
				currentRock = rock;
				return currentRock;
			}
		}
		return null;
	}
	//---------------------------------------------------------------------------------------------------------------
	
	
	public void doGetRock() {
		// Requests are stored as flags and handled in the next Update.
		getRock = true;
	}
	
	public void doThrowRock() {
		throwRock = true;
	}
	
}
