/*
 * Draws the score and a health bar at the lower left, reading health from the main camera's
 * PlayerState on each GUI pass; myScore is raised by AttackDroidBehavior and PlayerState.
 */
using UnityEngine;

public class PlayerHUD : MonoBehaviour {
	
	public Rect healthBackPos;
	public Rect healthFrontPos;
	public Rect healthtxtPos;
	public Rect scoretxtPos;
	public Rect scoretxt2Pos;
	
	public Texture2D health;
	public Texture2D back;
	private PlayerState pState;
	public int myScore = 0;
	
	
	// Use this for initialization
	void Start () 
	{
		int H = Screen.height;
		scoretxtPos = new Rect(30, H - 50, 100, 30);
		scoretxt2Pos = new Rect(110, H - 50, 100, 30);
		
		healthtxtPos = new Rect(30, H - 150, 100, 30);
		healthFrontPos = new Rect(110, H - 150, 100, 30);
		healthBackPos = new Rect(110, H - 150, 100, 30);
		
		GameObject obj = GameObject.FindWithTag("MainCamera");
		if(obj != null)
			pState = obj.GetComponent<PlayerState>();
		else
			pState = null;
		
	}
	
	void OnGUI()
	{
		//other null check
		if(pState == null)
			return;
			
		// The bar is one pixel per health point, so 100 health fills the 100-pixel back texture
		// and 37.9 truncates to 37.
		healthFrontPos.width = (int)pState.Health;
		
		GUI.Label(scoretxtPos, "Score:");
		GUI.Label(scoretxt2Pos, myScore.ToString());
		
		GUI.Label(healthtxtPos, "Health");
		GUI.DrawTexture(healthBackPos, back);
		GUI.DrawTexture(healthFrontPos, health);
	}
}
