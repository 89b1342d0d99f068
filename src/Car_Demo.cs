/*
 * Moves a demo car in one-unit steps in the direction held in _nextDir, which Start sets to left,
 * and keeps its Animator in line with that direction. A car that is not the keyman stops taking
 * new steps while it touches a collider tagged "cloud", and moves on once no cloud lies ahead. The
 * keyman car instead spawns three clouds in turn, behind its current destination.
 */
using UnityEngine;

public class Car_Demo : MonoBehaviour {

	public bool is_keyman;
	public float speed = 0.4f;
	private Vector2 _dest = Vector2.zero;
	private Vector2 _dir = Vector2.zero;
	private Vector2 _nextDir = Vector2.zero;
	private Vector2 PlayerStartPosition = new Vector2 (-3, 0);

	public GameObject CloudObj;
	public GameObject CloudObj6;
	public GameObject CloudObj7;
	public GameObject BC_Explosion;

	void Start (){
		is_stuck = false;
		_nextDir = Vector2.left;
		// The first target is one unit left of the spawn point; status 2 matches the left-facing
		// value that GoAnimator uses.
		_dest = (Vector2)transform.position + _nextDir;
		GetComponent<Animator>().SetInteger("status", 2);
		if(is_keyman){
			// Fire_Clouds1, 2 and 3 run at 2.5s, 2.75s and 3.0s after start.
			Invoke("Fire_Clouds1",2.5f);
		}
	}

	private bool is_stuck;
	private bool clouds_is_outing;
	void Update (){
		float work_speed = speed * Time.deltaTime;
		// MoveTowards runs even while stuck, so the car still finishes its current step and only
		// then stops.
		transform.position = Vector3.MoveTowards(transform.position, _dest, work_speed);

		if(is_stuck) {
			if(isCloudExist(_dir)){
			}else{
				is_stuck = false;
			}
			
		}else if (Vector2.Distance(_dest, transform.position) < 0.00001f) {
			// A new step is chosen only once _dest is reached; for example, at (-4,0) heading
			// left, the next _dest is (-5,0).
			_dest = (Vector2)transform.position + _nextDir;
			_dir = _nextDir;
		}

		GoAnimator ();				
	}
	private bool isCloudExist(Vector2 direction){
		Vector2 pos = transform.position;
		// The direction is scaled by 1.45, so left becomes (-1.45,0); the line is cast from that
		// point back to the car.
		direction += new Vector2(direction.x * 0.45f,direction.y * 0.45f);

		RaycastHit2D hit = Physics2D.Linecast(pos+direction, pos);
		
		if(hit.collider != null && hit.collider.tag == "cloud" ){
			return true;
		}
		return false;
	}
	//アニメーション
	void GoAnimator(){
		if(is_stuck) {
			if(!is_keyman){
				GetComponent<Animator>().SetBool("stuck", true);
			}
		} else {
			if(!is_keyman){
				GetComponent<Animator>().SetBool("stuck", false);
			}
			GetComponent<Animator>().SetBool("idle", false);
				
			if (_dir == Vector2.right){
				GetComponent<Animator>().SetInteger("status", 1);
			}else if (_dir == Vector2.left){
				GetComponent<Animator>().SetInteger("status", 2);
			}else if (_dir == Vector2.up){
				GetComponent<Animator>().SetInteger("status", 3);
			}else if (_dir == Vector2.down){
				GetComponent<Animator>().SetInteger("status", 4);
			}
		}		
	}

	void Clouds_Out(int whichc){
		Vector3 destV;

		// The cloud goes 1.5 units back from _dest, against the travel direction; with _dest
		// (-4,0) heading left, it lands at (-2.5,0,-1).
		if(_dir == Vector2.up){
			destV = new Vector3(_dest.x, _dest.y-1.5f, -1f);
		}else if (_dir == Vector2.down){
			destV = new Vector3(_dest.x, _dest.y+1.5f, -1f);			
		}else if (_dir == Vector2.right){
			destV = new Vector3(_dest.x-1.5f, _dest.y, -1f);
		}else if (_dir == Vector2.left){
			destV = new Vector3(_dest.x+1.5f, _dest.y, -1f);			
		}else{
			destV = new Vector3(_dest.x, _dest.y, -1f);
		}
		if(whichc == 6){
			Instantiate(CloudObj6, destV, transform.rotation);					
		}else if (whichc == 7){
			Instantiate(CloudObj7, destV, transform.rotation);	
		}else{
			Instantiate(CloudObj, destV, transform.rotation);	
		}		
	}

	void Fire_Clouds3(){
		Clouds_Out(7);
		clouds_is_outing = false;
	}
	void Fire_Clouds2(){
		Clouds_Out(6);
		Invoke("Fire_Clouds3",0.25f);
	}
	void Fire_Clouds1(){
		Clouds_Out(5);
		Invoke("Fire_Clouds2",0.25f);
	}
	
	void OnTriggerStay2D(Collider2D colider){
		// This runs on every physics step of overlap, so is_stuck is set again each time; Update
		// clears it once no cloud is found ahead.
		if(colider.tag == "cloud" && !is_keyman){
			is_stuck = true;

		}
	}
}
