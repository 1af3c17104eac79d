/*
 * Pushes a newly created ragdoll with one of three random forces. After 7 seconds the owning
 * client creates a fresh player through Master_Join, turns off the grayscale death effect and
 * removes the ragdoll from the network.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Ragdoll_Force : MonoBehaviour {

	PhotonView ScenePhotonView;

	void Start () {
		ScenePhotonView = gameObject.GetComponent<PhotonView>();

		// The integer Range excludes its maximum, so the type is 0, 1 or 2.
		Set_Force(UnityEngine.Random.Range(0,3));

		if(ScenePhotonView.isMine) {
			StartCoroutine(Create_Player());
		}
	}

	IEnumerator Create_Player () {

		Debug.Log("0 Create_Player: " + Time.time);
		yield return new WaitForSeconds(7);
		Debug.Log("1 Create_Player: " + Time.time);

		Master_Join _Master_Join = FindObjectOfType(typeof(Master_Join)) as Master_Join;
		_Master_Join.Create_Player();

		// death image 끄기
		Camera.main.GetComponent<GrayscaleEffect>().enabled = false;

		PhotonNetwork.Destroy(gameObject); 

	}

	void Set_Force ( int _force_type ) {

		Rigidbody _rigidbody = GetComponentInChildren<Rigidbody>();
		Vector3 vec;

		if(_force_type == 0 ) {
			// Types: 0 throws the body backwards, 1 throws it straight up, and 2 throws it up and
			// forwards.
			vec = transform.TransformDirection(Vector3.forward) * -8000;
		} else if(_force_type == 1) {
			vec = transform.TransformDirection(Vector3.up) * 15000;
		} else {
			vec = transform.TransformDirection(Vector3.up) * 10000 + transform.TransformDirection(Vector3.forward) * 5000;
		}
		
		_rigidbody.AddForce(vec);

	}

}
