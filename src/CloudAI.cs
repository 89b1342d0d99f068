using UnityEngine;

public class CloudAI : MonoBehaviour {

	/// <summary>
	/// Seconds until the cloud destroys itself, counted from Start.
	/// </summary>
	public float Lifetime = 5;

	// Use this for initialization
	void Start () {
		//指定時間後に消滅させる
		Destroy (gameObject, Lifetime);
	}
	
}
