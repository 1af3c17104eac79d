/*
 * Shows or hides every CharacterHUD in the scene at once, and enables or disables a RadarArrows
 * component on this object to match.
 */
using UnityEngine;

[System.Serializable]
public class CharacterHUD_OnOff : MonoBehaviour{
	
	public CharacterHUD_OnOff (){
	}
	
	public virtual void CharacterHUD_SetOnOff ( bool flag  ){
	
		CharacterHUD[] chud_array = FindObjectsOfType(typeof(CharacterHUD)) as CharacterHUD[];
		
		foreach(CharacterHUD h in chud_array)
		h.onOff_Flag = flag;
	
		RadarArrows ra = GetComponent(typeof(RadarArrows)) as RadarArrows;
		if(ra)
		ra.enabled = flag;
	}
	
	public virtual void Main (){
	}
}
