/*
 * Waits three seconds when the system language is Korean, then loads the main scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Default : MonoBehaviour{

	public Default (){
	}
	
	public virtual IEnumerator  Start (){
				if(Application.systemLanguage == SystemLanguage.Korean)
				{
					yield return new WaitForSeconds(3);
				}
	Application.LoadLevel("GroupFight_Scene_Main");
	}

	public virtual void  Main (){
	}
}
