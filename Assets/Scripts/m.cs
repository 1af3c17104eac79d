/*
 * Swaps this renderer's main texture for one loaded from Resources by name.
 */
using UnityEngine;

[System.Serializable]
public class m : MonoBehaviour{

	public m (){
	}

	public virtual void  Start (){
	
	}
	
	public virtual void ChangeTexture (
		string name
	){
		renderer.material.mainTexture = (Texture)Resources.Load(name);
	}
	
	
	public virtual void Set_ChangeTexture (
		int _num
	){
	  Debug.Log("Set_ChangeTexture ================== " + _num);
		// Indices 0–19 and 20–39 both map to female_v1_1..20, and 40 and above map to female_add_.
		// For example, 25 gives female_v1_6 and 45 gives female_add_6.
		if (_num <= 19)
		this.ChangeTexture("female_v1_" + (_num + 1));
		else if (_num <= 39)
		this.ChangeTexture("female_v1_" + (_num - 20 + 1));
		else
		this.ChangeTexture("female_add_" + (_num - 40 + 1));
	}
	
	public virtual void Main (){
	}
}
