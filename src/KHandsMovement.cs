/*
 * Places this object from Kinect joints: the midpoint of gesture entries 11 and 7, taken relative
 * to entry 0, sets its offset from where it started, and the height gap between 7 and 11 tilts it
 * about x.
 */
using UnityEngine;

public class KHandsMovement : MonoBehaviour {
	
	public GameObject kui;
	public int scaleFactor = 5;
	bool start = true;
	Vector3 initialPos;
	Vector3 initialRot;
	
	// Use this for initialization
	void Start () {
		kui = GameObject.FindGameObjectWithTag("kinect");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (start)
		{
			initialPos = transform.position;
			initialRot = transform.eulerAngles;
			start = false;
		}
		
		if(!start)
		{
			Vector3 cPos = transform.position;
			Vector3 cRot = transform.eulerAngles;
			
			Vector3 pos1 = kui.GetComponent<KUInterface>().gesture[11];
			Vector3 pos2 = kui.GetComponent<KUInterface>().gesture[7];
			Vector3 pos3 = kui.GetComponent<KUInterface>().gesture[0];
			
			
			Vector3 newPos = (pos1 + pos2) * 0.5f;
			Vector3 diffPos = newPos - pos3;
			
			//X is left and right
			diffPos.x = diffPos.x * (scaleFactor * -1.0f);
			
			//Y is the Up and Down
			diffPos.y = diffPos.y * (scaleFactor * 1.0f);
			
			//Z 
			diffPos.z = diffPos.z * (scaleFactor * 1.0f);

			// Subtracting the offset already moved makes each frame land at initialPos plus
			// diffPos; a midpoint 0.2 right of entry 0 with scaleFactor 5 puts it 1 unit left.
			transform.Translate(diffPos - (cPos - initialPos), Space.World);

			// With scaleFactor 5, a 0.1 height gap between entries 7 and 11 gives a 10-degree tilt
			// about x.
			Vector3 newRot = new Vector3((pos2.y - pos1.y) * scaleFactor * 20, 0, 0);
			
			transform.Rotate(newRot - (cRot - initialRot));
		}
	}
}
