/*
 * A collectible flag that adds score through the game manager and removes itself when the player
 * touches it, and also vanishes once the stage is passed. A special flag blinks its mark.
 */
using UnityEngine;

public class FlagAI : MonoBehaviour {
	public int flag_bouns = 100;
	public bool flag_special;
	public GameObject flagMark;
	private Game_Manager gameManager;	// ゲーム制御

	
	// Use this for initialization
	public void Start () {
		//GameManger取得
		gameManager = (GameObject.FindObjectOfType(typeof(Game_Manager))) as Game_Manager;


		if(flag_special){
			Invoke ("Flag_Dispay_Off", 0.5f);
		}
	}


	// Update is called once per frame
	void Update () {
		//ステージをクリアしたので旗を消す
		if(gameManager.Game_Status == Game_Manager.GAME_PASSED){
			Destroy (gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D colider) {
		if (colider.tag == "Player"){
			gameManager.AddScore (flag_special);
			Destroy (gameObject);
		}
	}
	/// <summary>
	/// Hide and show schedule each other after 0.5 seconds, so a special flag's mark stays off for
	/// half a second, then on for half a second, for as long as the flag exists.
	/// </summary>
	void Flag_Dispay_Off(){
		flagMark.gameObject.SetActive(false);
		Invoke ("Flag_Dispay_On", 0.5f);
	}
	void Flag_Dispay_On(){
		flagMark.gameObject.SetActive(true);
		Invoke ("Flag_Dispay_Off", 0.5f);
		
	}
}
