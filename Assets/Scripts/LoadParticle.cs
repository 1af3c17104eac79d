/*
 * Two seconds after Start, spawns a copy of particle at this object's pose every 1.3 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadParticle : MonoBehaviour{

		public GameObject particle;

		private bool load_flag;
		
		private float load_time;
		private float create_time;
		
		public LoadParticle (){
		load_time = 1.3f;
	}

	public virtual IEnumerator  Start (){
		
		create_time = Time.time;
		
		yield return new WaitForSeconds (2);
		load_flag = true;
	}
	
	public virtual void  Update (){

		if(load_flag == false)
			return;
		
		// create_time still holds the Start time when load_flag turns on, so 2 >= 1.3 and the
		// first spawn happens immediately. After that, spawns come every load_time.
		if (Time.time >= create_time + load_time) {
			Instantiate (particle, transform.position, transform.rotation);
			create_time = Time.time;
		}
		
	}
	
	public virtual void Main (){
	}
}
