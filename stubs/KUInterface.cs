// Stand-in for the Kinect interface: gesture holds the skeleton's 20 joints in the sensor's space, in
// metres (0 hip centre, 3 head, 7 left hand, 11 right hand; y up, z away from the sensor), written by
// whatever feeds the sensor; each pose is computed from those joints.
using UnityEngine;

public class KUInterface : MonoBehaviour {
	public Vector3[] gesture = new Vector3[20];

	bool BelowHip(Vector3 joint) { return joint.y < gesture[0].y; }
	bool AboveHead(Vector3 joint) { return joint.y > gesture[3].y; }
	bool AtChest(Vector3 joint) { return !BelowHip(joint) && !AboveHead(joint); }

	public bool IsNormalState() { return BelowHip(gesture[7]) && BelowHip(gesture[11]); }
	public bool IsSpellCast() { return gesture[11].z <= gesture[0].z - 0.4f; }
	public bool IsLightningState() { return AboveHead(gesture[11]) && BelowHip(gesture[7]); }
	public bool IsForceThrowState() { return AboveHead(gesture[7]) && BelowHip(gesture[11]); }
	public bool IsForcePushState() { return AboveHead(gesture[7]) && AboveHead(gesture[11]); }
	public bool IsSaberState() { return AtChest(gesture[7]) && AtChest(gesture[11]) && Vector3.Distance(gesture[7], gesture[11]) < 0.2f; }
	public bool IsHealState() { return AtChest(gesture[7]) && AtChest(gesture[11]) && Vector3.Distance(gesture[7], gesture[11]) > 1; }
}
