/*
 * Places one round's flags and stones as children of this object, reading their positions from
 * fixed coordinate tables picked by the game manager's Game_Round. Nothing is spawned in Start.
 * Placement happens only when Re_Gnenerator_Flags is called, and each call fetches the manager
 * anew. Rounds 11 to 20 reuse the layouts of rounds 1 to 10. Any other round falls back to the
 * first flag layout and gets no stones.
 */
using UnityEngine;

public class FlagGenerator : MonoBehaviour {
	public GameObject Flag;
	public GameObject FlagS;
	public GameObject Stone;
	private Game_Manager gameManager;	
	/// <summary>
	/// Each flagXn/flagYn pair is one flag layout, where entry i of X pairs with entry i of Y. The
	/// loop bound comes from flagX1.Length, which is ten, so every flag array must hold at least
	/// ten entries.
	/// </summary>
	float[] flagX1 = {-17, -5, 10,15,12,8,7,-22,-16,-14};
	float[] flagY1 = {60, 18, -7,-8,6,11,45,43, -7, 22};
	float[] flagX2 = {-18, -19, 12,4,0,8,11,-18,-26,-10};
	float[] flagY2 = {16, 8, 12,-11,8,20,53,49, -4, 0};
	float[] flagX3 = {14, -10, 14,18,1,11,20,-15,-12,-26};
	float[] flagY3 = {20, 22, 3,-11,34,45,50,43,-2,58};
	float[] flagX4 = {6, -12, 6,-23,0,-25,-15,13,-23,-9};
	float[] flagY4 = {20, -5, -9,32,49,46,50,62,7,59};
	float[] flagX5 = {-12, 20, 10,-18,7,-22,0,-26,-9,-12};
	float[] flagY5 = {55, -7, 44,13,58,36,49,-6,58,27};
	float[] flagX6 = {-6, -19, 10,0,6,18,7,-19,-26,-2};
	float[] flagY6 = {40, 16, 0,-8,22,28,51,48,7,33};
	float[] flagX7 = {-17, 0, 10,12,3,20,7,-22,-15,-6};
	float[] flagY7 = {39, 30, 0,22,5,30,62,61, 2, 30};
	float[] flagX8 = {15, 14, 10,-12,14,-20,-3,-18,-15,-2};
	float[] flagY8 = {17, -4, 41,13,57,49,46,-3,57,37};
	float[] flagX9 = {9, 20, -20,-23,8,-13,-3,-18,-17,3};
	float[] flagY9 = {-11,-4, 29,13,44,49,62,-8,37,33};
	float[] flagX10 = {10, 14, 10,-12,14,-20,-3,-3,-15,-2};
	float[] flagY10 = {10,-4, 41,13,57,25,46,40,57,37};
	/// <summary>
	/// Stone layouts differ in length, and each loop is bounded by its own X array, so the matching
	/// Y array must be at least as long. There are no stone arrays for layout 1.
	/// </summary>
	float[] stoneX2 = {-22};
	float[] stoneY2 = {40};
	float[] stoneX3 = {20, 6, -13,6,-25};
	float[] stoneY3 = {-2, 7, 11,36,43};
	float[] stoneX4 = {-23, 4};
	float[] stoneY4 = {22, 40};
	float[] stoneX5 = {20, 20};
	float[] stoneY5 = {9, 40};
	float[] stoneX6 = {3, 17};
	float[] stoneY6 = {18, 44};
	float[] stoneX7 = {3, 10, -15,20,-25};
	float[] stoneY7 = {22, 30, 13,9,51};
	float[] stoneX8 = {20, 8};
	float[] stoneY8 = {10, 62};
	float[] stoneX9 = {-2, -6};
	float[] stoneY9 = {27, 54};
	float[] stoneX10 = {20, -8,-8};
	float[] stoneY10 = {10, 57, 29};

	void Start () {
		
	}	

	/// <summary>
	/// Finds the manager first, because the round number decides every position below. Each spawned
	/// object takes this generator's rotation and becomes its child.
	/// </summary>
	public void Re_Gnenerator_Flags(){
		//GameManger取得
		gameManager = (GameObject.FindObjectOfType(typeof(Game_Manager))) as Game_Manager;


		for (int i = 0; i < flagX1.Length; i++) {
			Vector3 Vect;
			// Round r and round r+10 share one layout. For example, round 13 reads flagX3/flagY3,
			// so its first flag lands at (14, 20, -1).
			if(gameManager.Game_Round == 1 || gameManager.Game_Round == 11){
				Vect = new Vector3 (flagX1 [i], flagY1 [i], -1f);
			}else if(gameManager.Game_Round == 2 || gameManager.Game_Round == 12){
				Vect = new Vector3 (flagX2 [i], flagY2 [i], -1f);
			}else if(gameManager.Game_Round == 3 || gameManager.Game_Round == 13){
				Vect = new Vector3 (flagX3 [i], flagY3 [i], -1f);
			}else if(gameManager.Game_Round == 4 || gameManager.Game_Round == 14){
				Vect = new Vector3 (flagX4 [i], flagY4 [i], -1f);
			}else if(gameManager.Game_Round == 5 || gameManager.Game_Round == 15){
				Vect = new Vector3 (flagX5 [i], flagY5 [i], -1f);
			}else if(gameManager.Game_Round == 6 || gameManager.Game_Round == 16){
				Vect = new Vector3 (flagX6 [i], flagY6 [i], -1f);
			}else if(gameManager.Game_Round == 7 || gameManager.Game_Round == 17){
				Vect = new Vector3 (flagX7 [i], flagY7 [i], -1f);
			}else if(gameManager.Game_Round == 8 || gameManager.Game_Round == 18){
				Vect = new Vector3 (flagX8 [i], flagY8 [i], -1f);
			}else if(gameManager.Game_Round == 9 || gameManager.Game_Round == 19){
				Vect = new Vector3 (flagX9 [i], flagY9 [i], -1f);
			}else if(gameManager.Game_Round == 10 || gameManager.Game_Round == 20){
				Vect = new Vector3 (flagX10 [i], flagY10 [i], -1f);
			}else{
				Vect = new Vector3 (flagX1 [i], flagY1 [i], -1f);				
			}
			// Index 0 of each layout spawns the FlagS prefab and the other nine spawn Flag, so
			// every round gets one FlagS and nine Flag.
			if (i == 0) {
				GameObject fl = Instantiate (FlagS, Vect, transform.rotation);
				fl.transform.parent = gameObject.transform;
			} else {
				 GameObject fl = Instantiate (Flag, Vect, transform.rotation);
				fl.transform.parent = gameObject.transform;
			}
		}

		// Only rounds 2 to 10 and 12 to 20 match a branch here, so rounds 1 and 11 and
		// out-of-range rounds spawn no stones. Round 7 spawns five, the first at (3, 22, -1).
		if(gameManager.Game_Round == 2 || gameManager.Game_Round == 12){
			for (int i = 0; i < stoneX2.Length; i++) {
						Vector3 Vect = new Vector3 (stoneX2 [i], stoneY2 [i], -1f);
						GameObject st = Instantiate (Stone, Vect, transform.rotation);
						st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 3 || gameManager.Game_Round == 13){
			for (int i = 0; i < stoneX3.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX3 [i], stoneY3 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 4 || gameManager.Game_Round == 14){
			for (int i = 0; i < stoneX4.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX4 [i], stoneY4 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 5 || gameManager.Game_Round == 15){
			for (int i = 0; i < stoneX5.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX5 [i], stoneY5 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 6 || gameManager.Game_Round == 16){
			for (int i = 0; i < stoneX6.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX6 [i], stoneY6 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 7 || gameManager.Game_Round == 17){
			for (int i = 0; i < stoneX7.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX7 [i], stoneY7 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 8 || gameManager.Game_Round == 18){
			for (int i = 0; i < stoneX8.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX8 [i], stoneY8 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 9 || gameManager.Game_Round == 19){
			for (int i = 0; i < stoneX9.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX9 [i], stoneY9 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}else if(gameManager.Game_Round == 10 || gameManager.Game_Round == 20){
			for (int i = 0; i < stoneX10.Length; i++) {
				Vector3 Vect = new Vector3 (stoneX10 [i], stoneY10 [i], -1f);
				GameObject st = Instantiate (Stone, Vect, transform.rotation);
				st.transform.parent = gameObject.transform;
			}
		}
	}
	
}
