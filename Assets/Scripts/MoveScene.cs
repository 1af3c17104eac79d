/*
 * Coroutine that fades out, waits two seconds, spawns an optional loading prefab, then loads the
 * named scene asynchronously. It must be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MoveScene : MonoBehaviour{

		public GameObject loading_process;
		
		private bool key_flag;

		public MoveScene (){
		}

		public virtual IEnumerator  Move_Scene ( string scene  ){

		// key_flag is never reset, so each instance changes scene at most once and ignores later
		// calls.
		if(key_flag)
			yield break;
		
		key_flag = true;
		
		GameObject loading = GameObject.FindWithTag("FadeInOut");
		if(loading)
		loading.SendMessage("fadeOut");
		yield return new WaitForSeconds (2);
		if(loading_process)
		{
			Instantiate(loading_process,Vector3.zero,transform.rotation);

		}
		AsyncOperation async = Application.LoadLevelAsync(scene);
		yield return async;
		
	}

	public virtual void Main (){
		
	}
}
