/*
 * Draws a small health bar under this object's on-screen position with the immediate-mode GUI. It
 * only draws when the tagged player exists, the object is roughly in front of the camera, and it
 * is near the player unless AlwayShow is set. The bar takes its health values from the first
 * assigned character field. onOff_Flag can hide it, and CharacterHUD_SetOnOff or
 * CharacterHUD_OnOff set that flag.
 */
using UnityEngine;

[System.Serializable]
public class CharacterHUD : MonoBehaviour{

	public GUISkin Skin;
	
	public bool AlwayShow;
	public float DistanceShow = 10;
	
	public Texture2D Bar_hp;
	public Texture2D Bar_sp;
	public Texture2D Bar_st;
		
	/// <summary>
	/// Only the first non-null field in this order is read, so assigning more than one has no
	/// effect on the bar.
	/// </summary>
	public Weak_Animal_AI character;
	public Attack_Animal_AI character2;
	public ThirdPersonController character3;
	public AiBehaviorsGetHit character4;
	public ThirdPersonController2 character5;
	public Characters_Status character6;
	
	private Transform target;
	
	public bool onOff_Flag = true;
	
	public CharacterHUD (){
	}

	public virtual void  Start (){
		
		GameObject player_ = GameObject.FindGameObjectWithTag("Player");
		if(player_) 
		target = player_.GetComponent (typeof(Transform)) as Transform;
	}
	
	public virtual void  Update (){

	}


	public virtual void  OnGUI (){

		// The player may spawn after Start, so the lookup is retried every GUI call while no
		// target is found.
		if(target==null)
		{
			GameObject player_ = GameObject.FindGameObjectWithTag("Player");
			if(player_) 
			target = player_.GetComponent (typeof(Transform)) as Transform;
		}
		if (target == null || onOff_Flag == false)
			return;

		if (Skin != null)
			GUI.skin = Skin;

		var pos = Camera.main.WorldToScreenPoint (gameObject.transform.position);
		
		// vec points from the object to the camera, so the dot with camera forward is near -1 for
		// objects in front and near +1 for objects behind.
		Vector3 vec = (Camera.main.transform.position - gameObject.transform.position).normalized;
		float check = Vector3.Dot(vec, Camera.main.transform.forward);
		
		// The 0.6 threshold skips objects mostly behind the camera, whose projected screen point
		// would otherwise land in a mirrored spot.
		if(check < 0.6f)
		{
			var target_distance = gameObject.transform.position - target.position;
						
			if (AlwayShow || target_distance.magnitude <= DistanceShow)
			{			
				// Screen points start at the bottom-left and GUI rects at the top-left, hence
				// Screen.height - pos.y. The 42-pixel group is centred on pos.x and sits 20 pixels
				// below the point.
				GUI.BeginGroup (new Rect (pos.x - 21, Screen.height - pos.y + 20, 42, 28));

				// The width is 40 pixels scaled by health over maximum. For example, 40.0f / 100 *
				// 50 gives a 20-pixel bar.
				if(character)
					GUI.DrawTexture (new Rect (0, 0, 40 / character.HPmax * character.health, 5), Bar_hp);
				else if(character2)
					GUI.DrawTexture (new Rect (0, 0, 40.0f / character2.HPmax * character2.health, 5), Bar_hp);
				else if(character3)
					GUI.DrawTexture (new Rect (0, 0, 40 / character3.hpmax * character3.hp, 5), Bar_hp);
				else if(character4)
					GUI.DrawTexture (new Rect (0, 0, 40 / character4.HPmax * character4.health, 5), Bar_hp);
				else if(character5)
					GUI.DrawTexture (new Rect (0, 0, 40 / character5.hpmax * character5.hp, 5), Bar_hp);
				else if(character6)
					GUI.DrawTexture (new Rect (0, 0, 40 / character6.hpmax * character6.hp, 5), Bar_hp);
				
				GUI.EndGroup ();
			}
		}
	}
	
	public virtual void  CharacterHUD_SetOnOff ( bool flag  ){
		onOff_Flag = flag;
	}
	
	public virtual void Main (){
	}
	
}
