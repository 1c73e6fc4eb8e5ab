/*
 * Orbits the given camera around the target's start position with the left and right arrows and
 * dollies it along its own view with up and down, while showing a hint label.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {
	
	public GameObject camera;
	
	private Transform cameraTransform;
	public GameObject target;
	private Vector3 targetPosition;
	public float speed;

	// Use this for initialization
	void Start () {
		cameraTransform = camera.transform;
		// Cached once, so the orbit centre ignores any later movement of the target.
		targetPosition = target.transform.position;
		cameraTransform.LookAt(target.transform);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			// speed is in degrees per second; the left arrow turns by a positive angle about world
			// up.
			cameraTransform.RotateAround(targetPosition, Vector3.up, speed * Time.deltaTime);
		}
		
		if(Input.GetKey(KeyCode.RightArrow))
		{
			cameraTransform.RotateAround(targetPosition, Vector3.up, -speed * Time.deltaTime);
		}
		
		if(Input.GetKey(KeyCode.UpArrow))
		{
			cameraTransform.Translate(Vector3.forward * Time.deltaTime * 3, Space.Self);
		}
		
		if(Input.GetKey(KeyCode.DownArrow))
		{
			cameraTransform.Translate(Vector3.back * Time.deltaTime * 3, Space.Self);
		}
	}
	
	void OnGUI()
	{
		// Half the leftover width centres the 300-pixel label; at 1280 wide, x = 490.
		GUI.Label(new Rect((Screen.width - 300) / 2, Screen.height - 100, 300, 100), "Use the arrow keys to move the camera");
	}
}
