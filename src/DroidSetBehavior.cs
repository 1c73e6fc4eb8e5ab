/*
 * Spawns eight copies of the attackDroid prefab once the scene starts, each at a random horizontal
 * screen position at mid-screen height and a random depth, and keeps them in an array.
 */
using UnityEngine;

public class DroidSetBehavior : MonoBehaviour {

	private float minSpawnRange;
	private float maxSpawnRange;
	private int numDroids;
	
	private GameObject[] attackDroids;
	
	public GameObject attackDroid;

	// Use this for initialization
	void Start () {
		minSpawnRange = 50;
		maxSpawnRange = 200;
		numDroids = 8;
		attackDroids = new GameObject[numDroids];
		for(int i = 0; i < numDroids; i++) {
			// ScreenToWorldPoint reads z as distance from the camera, so each droid lands 50 to
			// 200 units in front of Camera.main.
			attackDroids[i] = Spawn(Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(0f, Screen.width), Screen.height/2, Random.Range(minSpawnRange, maxSpawnRange))));
		}
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private GameObject Spawn(Vector3 spawnPoint) {
		return Instantiate(attackDroid, spawnPoint, attackDroid.transform.rotation) as GameObject;
	}

}
