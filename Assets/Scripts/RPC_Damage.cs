/*
 * Handles a player's side of networked combat over Photon: hits are sent to the victim's owner as
 * Net_Damage, death hides the body and spawns a ragdoll, and the dying owner reports the kill back
 * to the recorded dealer through Net_KillCount. That RPC updates the killer's saved kill count,
 * level points, level and kill points, then shows the gain on the HUD. Most calls arrive through
 * SendMessage to the object tagged "Player", so method names must stay as they are. Only the
 * owning client reads and writes the saved level, so the level and HUD fields are set up only
 * there.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using System.Text;

public class RPC_Damage : MonoBehaviour {
	// PhotonView
	public PhotonView ScenePhotonView;
	/// <summary>
	/// Player who last damaged this one, stored by Set_Damage_Dealer and targeted by Net_KillCount
	/// on death.
	/// </summary>
	private PhotonPlayer damage_dealer;

	// Network
	private int death_player_level;
	public float player_damage;
	/// <summary>
	/// All skinned renderers under this object, switched off on death and back on when respawning.
	/// </summary>
	private SkinnedMeshRenderer[] dissolve;

	private bool destroy_flag;

	public ChatParticipant chatParticipant;

	private int player_level;
	private int gain_kill_pont;

	private HUDText_Point _HUDText_Point;
	private Master_Join _Master_Join;

	void Start() {

		// The keys must be assigned before the saved level is read below.
		EncryptedPlayerPrefs.keys = new string[] {"KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5","KEY_PLACEHOLDER_6","KEY_PLACEHOLDER_7","KEY_PLACEHOLDER_8","KEY_PLACEHOLDER_9","KEY_PLACEHOLDER_10","KEY_PLACEHOLDER_11"};
		// PhotonView 캐시
		ScenePhotonView = gameObject.GetComponent<PhotonView>();

		// “Dissolve” fx 에 사용될 object 배열
		dissolve = GetComponentsInChildren<SkinnedMeshRenderer>();
		Set_ExtraShaders_Dissolve(true);

		chatParticipant = this.GetComponentInChildren<ChatParticipant>();

		if(ScenePhotonView.isMine) {
			player_level = EncryptedPlayerPrefs.GetInt("PLAYER_LEVEL");
			// HUDText_Point
			_HUDText_Point = this.GetComponentInChildren<HUDText_Point>();
			// Cached only for the owner; Set_Death calls it on every client.
			_Master_Join = GameObject.Find("Master_Join").GetComponent<Master_Join>();
		}

	}

	void Set_Death () {

		destroy_flag = true;

		// “Dissolve” fx 를 위한 셰이더 체크 + 활성화
		Set_ExtraShaders_Dissolve(false);
		_Master_Join.Create_Player_Ragdoll(transform);

		// 데미지 가한 쪽만
		if(ScenePhotonView.isMine) {
			// 카메라 그레이 스케일 on
			Camera.main.GetComponent<GrayscaleEffect>().enabled = true;
			// Any exception here, such as no dealer having been recorded, is caught so that the
			// death count, shadow, chat and destroy steps still run.
			try {
				Debug.Log("damage_dealer: " + damage_dealer.ID);
				// Sends this player's level to the killer only, so the killer can award a bonus
				// for beating a higher-level player.
				ScenePhotonView.RPC("Net_KillCount", damage_dealer, player_level);
			} catch(Exception) {
			}
			EncryptedPlayerPrefs.SetInt("TOTAL_DEATHCOUNT", (EncryptedPlayerPrefs.GetInt("TOTAL_DEATHCOUNT") + 1));
		}
		// 그림자 off
		GetComponent<SwiftShadow>().enabled = false;
		chatParticipant.Set_OnOff(false);
		// 파괴
		PhotonNetwork.Destroy(gameObject);


	}

	void Set_ExtraShaders_Dissolve ( bool flag ) {
		Debug.Log("Set_ExtraShaders_Dissolve: " + flag);
		for(  int i = 0; i < dissolve.Length; i ++) {
			Debug.Log("Set_ExtraShaders_Dissolve num: " + i);
			dissolve[i].enabled = flag;
		}

	}

	bool Get_ExtraShaders_Dissolve () {
		return false;
	}

	void Set_Damage ( float _player_damage ) {
		player_damage = _player_damage;
	}
	
	/// <summary>
	/// Sends Net_Damage to the owner of the hit object, passing this view's owner as the dealer and
	/// the damage set earlier by Set_Damage; objects without a PhotonView are ignored.
	/// </summary>
	void Send_Damage ( GameObject obj ) {

		if(obj) {
			PhotonView _photonView = obj.GetComponent<PhotonView>();
			Debug.Log("ScenePhotonView.owner: " + ScenePhotonView.owner.ID);
			if(_photonView) {
				Debug.Log("_photonView.owner: " + _photonView.owner.ID);
				ScenePhotonView.RPC("Net_Damage", _photonView.owner, ScenePhotonView.owner, player_damage);
			}

		}
	}
	
	void Set_Live () {
		Debug.Log("Set_Live ScenePhotonView.isMine: " + ScenePhotonView.isMine);
		if(ScenePhotonView.isMine) {
			Master_Join master_script = GameObject.Find("Master_Join").GetComponent<Master_Join>(); 
			// Spawn point is chosen by Master_Join from the saved terrain index.
			Transform _tran = master_script.Create_Position(EncryptedPlayerPrefs.GetInt("TERRAIN"));
			// (잔상 지우기)
			gameObject.SendMessage("Set_Init",SendMessageOptions.DontRequireReceiver);
			// 곧바로 이동
			gameObject.transform.position = _tran.position;
		}
		
		StartCoroutine(Respawn_Player());
	}

	/// <summary>
	/// The 0.8 second wait lets the teleport settle before the body is shown again and control is
	/// returned.
	/// </summary>
	IEnumerator Respawn_Player () {

		Debug.Log("Respawn_Player============0");
		yield return new WaitForSeconds(0.8f);

		Set_ExtraShaders_Dissolve(true);

		// 조작
		if(ScenePhotonView.isMine) {
			Debug.Log("Respawn_Player============1");
			// 카메라 그레이 스케일 off
			Camera.main.GetComponent<GrayscaleEffect>().enabled = false;
			gameObject.SendMessage("Set_isControllable", true, SendMessageOptions.DontRequireReceiver);
		}
		// “Dissolve_Reset” fx 를 각 자식에게 적용
		gameObject.BroadcastMessage("Dissolve_Reset",SendMessageOptions.DontRequireReceiver);
		// 그림자 On
		GetComponent<SwiftShadow>().enabled = true;
		chatParticipant.Set_OnOff(true);
	}



	void Set_Damage_Dealer ( PhotonPlayer _dealer ) {
		damage_dealer = _dealer;
		Debug.Log("Set_Damage_Dealer : " + gameObject.name);
	}

	// 죽은자 레벨
	void Set_death_player_Level ( int _death_player_level ) {
		death_player_level = _death_player_level;
	}

	public string Send_Data ( ) {
		string _country = EncryptedPlayerPrefs.GetString ("PLAYER_COUNTRY");
		if (string.IsNullOrEmpty (_country)) {
			_country = "Fight_Country_Korea";
		}
		string _data = _country + Set_LevelUP_Text ();

		Debug.Log("Send_Data text: " + _data);

		return _data;
		
	}


	//----------------------------------------------------------
	// 게임 중에 실행되는 함수
	//----------------------------------------------------------
	void Send_Player_Data () {

		ChatParticipant _script = gameObject.GetComponentInChildren<ChatParticipant>();
		_script.Set_Send_Set_User_DATA(Send_Data());
	}

	// 업 체크
	void Check_LevelUP () {

		// Caps the level at 149.
		if(player_level >= 149) {
			return;
		}

		int _point = EncryptedPlayerPrefs.GetInt("PLAYER_LEVEL_POINT");
		int _need_point = GetNeedEx (player_level + 1);

		Debug.Log("level_point: " + _point);
		Debug.Log("need_levelUP_point: " + _need_point);

		// Raises at most one level per call and carries the leftover points, e.g. level 9 with 140
		// points needs 130 for level 10 and keeps 10.
		if(_point >= _need_point) {
			EncryptedPlayerPrefs.SetInt("PLAYER_LEVEL", (player_level + 1) );
			player_level = EncryptedPlayerPrefs.GetInt("PLAYER_LEVEL");

			EncryptedPlayerPrefs.SetInt("PLAYER_LEVEL_POINT", _point - _need_point );

			Send_Player_Data();

		}

	}

	/// <summary>
	/// Repeats "Lv" plus the two-digit level/6+1 as many times as level%6, but at least once. For
	/// example, level 5 gives "Lv01" five times, level 14 gives "Lv03Lv03", level 12 gives "Lv03",
	/// and level 0 gives an empty string.
	/// </summary>
	string Set_LevelUP_Text () {
		Debug.Log("Set_LevelUP_Text =======================================================" );
		string _level_text = string.Empty;
		if(player_level > 0) {
			int x = player_level / 6;
			string level_header = "Lv" + string.Format("{0:00}", (x + 1));
			_level_text = level_header;
			for(  int i = player_level % 6; i > (0 + 1); i --) {
				_level_text = _level_text + level_header;
			}
		}
		Debug.Log("Set_LevelUP_Text: " + _level_text );
		return _level_text;
	}


	int GetNeedEx(int level) {

		// The int is promoted to double and then truncated, so level 10 needs 100+30 = 130 and
		// level 3 needs 9+2.7, which gives 11.
		return (int)((level * level) + (level * level * 0.3));
	}

	void Show_Kill_Point () {
		_HUDText_Point.Set_hudText_Point_ADD("+POINT " + gain_kill_pont.ToString());
	}
	void Save_Kill_Point () {
		gain_kill_pont = Check_Kill_Point();
		if(gain_kill_pont <= 0) {
			gain_kill_pont = 100;
		}
		Debug.Log("Save_Kill_Point: " + gain_kill_pont );
		EncryptedPlayerPrefs.SetInt("GAIN_KILL_POINT", (gain_kill_pont + EncryptedPlayerPrefs.GetInt("GAIN_KILL_POINT")) );
	}

	int Check_Kill_Point () {

		// Bonus of 10 per level the victim was above the killer. Victim 20 and killer 15 gives
		// 150, and a lower-level victim gives 100.
		int _gap_level = death_player_level - player_level;

		Debug.Log("Check_Kill_Point_death_player_level: " + death_player_level);
		Debug.Log("Check_Kill_Point_player_level: " + player_level);
		Debug.Log("Check_Kill_Point: " + _gap_level );

		if(_gap_level <= 0) {
			_gap_level = 0;
		}

		return 100 + (_gap_level * 10);
	}
	///----------------------------------------------------------
	// RPC	
	///----------------------------------------------------------
	[RPC]
	void Net_Damage (PhotonPlayer _damage_dealer, float damage) {
		// Runs on the victim owner's client and forwards to that client's local "Player" object,
		// which need not be the object this RPC arrived on.
		GameObject player_controller = GameObject.FindWithTag("Player");
		if(player_controller) {
			player_controller.SendMessage("Set_Damage_Dealer", _damage_dealer, SendMessageOptions.DontRequireReceiver);
			// 데미지
			player_controller.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
		}
		
	}

	[RPC]
	void Net_KillCount (int _death_player_level) {
		Debug.Log("Net_KillCount=========================================== :" + gameObject.name);
		int total_killcount = EncryptedPlayerPrefs.GetInt("TOTAL_KILLCOUNT");
		EncryptedPlayerPrefs.SetInt("TOTAL_KILLCOUNT", (total_killcount + 1));
		Debug.Log("Net_KillCount: " + (total_killcount + 1));

		// Each kill adds one level point before the level check runs.
		int player_point = EncryptedPlayerPrefs.GetInt("PLAYER_LEVEL_POINT");
		EncryptedPlayerPrefs.SetInt("PLAYER_LEVEL_POINT", (player_point + 1));

		GameObject player_controller = GameObject.FindWithTag("Player");
		if(player_controller) {
			// LEVEL_UP 체크
			player_controller.SendMessage("Check_LevelUP", SendMessageOptions.DontRequireReceiver);
			// SendMessage runs each receiver at once, so the death level is stored before
			// Save_Kill_Point reads it, and Show_Kill_Point shows the value that Save_Kill_Point
			// just computed.
			player_controller.SendMessage("Set_death_player_Level", _death_player_level, SendMessageOptions.DontRequireReceiver);
			// KillPoint
			player_controller.SendMessage("Save_Kill_Point", SendMessageOptions.DontRequireReceiver);
			// Show_Kill_Point
			player_controller.SendMessage("Show_Kill_Point", SendMessageOptions.DontRequireReceiver);
		}
	}

	
	[RPC]
	void Set_User_ID_Search (PhotonPlayer player ) {



	}


}
