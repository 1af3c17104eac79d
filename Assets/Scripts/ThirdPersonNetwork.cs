/*
 * Keeps a networked player creature in sync over Photon: the owning client streams its character
 * state, attack clip index and speed, health, position and rotation, and every other client reads
 * them into its copy. Awake splits objects into local ones, which stay uncontrollable until
 * CheckTerrain finds a terrain, and remote ones, which lose their CharacterController and become
 * targets. On remote copies Update eases toward the last received pose and plays the animation,
 * death message, attack sound and attack effect for the received state. OnPhotonSerializeView
 * sends Blood when received health falls.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThirdPersonNetwork : Photon.MonoBehaviour
{

    public ThirdPersonController controllerScript;
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
	/// <summary>
	/// Attack clip index and playback speed as received from the owner; remote copies use these
	/// rather than the controller's own fields.
	/// </summary>
	private int attack_animation_cur;
	private float attackAnimationSpeed;
	/// <summary>
	/// Last health seen, compared against each received value to detect damage; starts at hpmax
	/// until the first packet replaces it.
	/// </summary>
	private float temp_hp;
	private bool attackEffect_flag;
	private PlayerSound playerSound;
	/// <summary>
	/// Set while the remote copy is in Death so the death animation and Set_Death fire once per
	/// death; cleared as soon as the state changes.
	/// </summary>
	private bool death_flag;
	private bool first_flag;
	/// <summary>
	/// Interpolation progress toward correctPlayerPos, reset to zero by each received packet and
	/// advanced in Update.
	/// </summary>
	private float fraction;


    public override void Awake()
    {
		
		Debug.Log ( "Create Player "  );
        controllerScript = (ThirdPersonController)GetComponent(typeof(ThirdPersonController));
		playerSound = (PlayerSound)GetComponent(typeof(PlayerSound));
		temp_hp = controllerScript.hpmax;
        // Both local and remote copies start without input; only the local one is made
        // controllable later, by CheckTerrain.
        controllerScript.isControllable = false;
		gameObject.layer = LayerMask.NameToLayer("Animal");
		// Appending the view ID gives each networked copy a distinct object name.
		gameObject.name += photonView.viewID;
		
        if (photonView.isMine) //if this is YOUR object then:
        {
            controllerScript.enabled = true; //enable control script
			GameObject.Find("Button Attack").SendMessage("Player_AttackOnOff_SetTarget",gameObject ,SendMessageOptions.DontRequireReceiver);
			StartCoroutine(CheckTerrain());
        
        }
        else //if it's someone else's do this stuff
        {
            controllerScript.enabled = true; //enable CONTROL script
			this.gameObject.tag = "Target";
            CharacterController cc = (CharacterController)GetComponent(typeof(CharacterController)); //get character controller
            // Without the CharacterController the remote transform is moved only by the
            // interpolation in Update.
            if (cc) DestroyImmediate(cc); //destroy it
        }
    }
    

	public IEnumerator CheckTerrain()
	{
		// Polls once per second and ends on the first find; if no Terrain-tagged object ever
		// appears, the player never becomes controllable.
		for(;;)
		{
			yield return new WaitForSeconds(1);
			GameObject terrain = GameObject.FindWithTag("Terrain");
			Debug.Log ( "terrain: " + terrain );
			if(terrain)
			{
				//터레인 위치가 나왔으면
				controllerScript.isControllable = true; //나의 플레이어만 조종 가능하게 변경해준다
				GameObject panel_progress = GameObject.Find("Panel_Progress"); //전체 이동을 막아놨던 패널을 제거
				if(panel_progress )panel_progress.SetActive(false);
				GameObject uniweb = GameObject.FindWithTag("WebView"); //유니웹뷰를 닫아준다
				if(uniweb)uniweb.SendMessage("Close",SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
           
            // The reader below must take these six values in exactly this order and with these
            // types, or the casts fail.
            stream.SendNext(controllerScript._characterState);
			stream.SendNext(controllerScript.attack_animation_cur);
			stream.SendNext(controllerScript.hp);
			stream.SendNext(controllerScript.attackAnimationSpeed);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        {
            controllerScript._characterState = (CharacterState)stream.ReceiveNext();
			attack_animation_cur = (int)stream.ReceiveNext();
			controllerScript.hp = (float)stream.ReceiveNext();
			attackAnimationSpeed = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
			// The first packet only records the owner's health, so a copy joining an already
			// damaged player does not show blood straight away.
			if(!first_flag)
			{
				temp_hp = controllerScript.hp;
				first_flag =true;
			}
			
			if(temp_hp> controllerScript.hp) //체력이 감소되었을 경우
			{
				
				Debug.Log("temp_hp: "+ temp_hp);
				Debug.Log("controllerScript.hp: "+ controllerScript.hp);
				temp_hp = controllerScript.hp;
				this.gameObject.SendMessage("Blood",SendMessageOptions.DontRequireReceiver);
			}
			fraction =0;
        }
    }

    public override void Update()
    {
        if (!photonView.isMine)
        {
			 // Lerp clamps its factor at 1, so at 60 frames per second (about 0.15 added per
			 // frame) the copy reaches the received position after about seven frames and holds
			 // there until the next packet.
			 fraction = fraction +   Time.deltaTime*9;
			
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, fraction);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);

			if(controllerScript._characterState != CharacterState.Death) death_flag = false;
            if (controllerScript._characterState == CharacterState.Idle)
            {
                animation.CrossFade(controllerScript.idleAnimation.name);
            }
            else if (controllerScript._characterState == CharacterState.Walking)
            {
                animation.CrossFade(controllerScript.walkAnimation.name);
            }
            else if (controllerScript._characterState == CharacterState.Running)
            {
                animation.CrossFade(controllerScript.runAnimation.name);
            }
			
			else if (controllerScript._characterState == CharacterState.Death)
			{
				
				if(death_flag==false)
				{
					animation.CrossFade(controllerScript.deathAnimation.name);
					gameObject.SendMessage("Set_Death",SendMessageOptions.DontRequireReceiver);
					// Health tracking restarts from full, so the next drop below hpmax is again
					// reported as damage.
					temp_hp = controllerScript.hpmax;
				}
				death_flag = true;
				
			}
			else if (controllerScript._characterState == CharacterState.Attack)
			{
				animation[controllerScript.attackAnimation_a[attack_animation_cur].name].speed = attackAnimationSpeed;
				// A clip time of zero marks the start of an attack, which arms the effect flag and
				// plays one of four hit sounds, index 0 to 3.
				if(animation[controllerScript.attackAnimation_a[attack_animation_cur].name].time==0) 
				{
					attackEffect_flag = true; //이펙트 처리가 가능하도록 플래그 변경
					int random = Random.Range(0,4);
					if(random>=4)random=3;
					playerSound.SetAudioPlay2(random,false,1); //타격사운드 넣어줌
				}
				animation.CrossFade(controllerScript.attackAnimation_a[attack_animation_cur].name);
				
				// The effect fires once per attack, when playback passes length divided by
				// attack_time; for a 1.2 s clip with attack_time 3 that is after 0.4 s.
				if(attackEffect_flag&&animation[controllerScript.attackAnimation_a[attack_animation_cur].name].time > animation[controllerScript.attackAnimation_a[attack_animation_cur].name].length / controllerScript.attack_time)
				{
					controllerScript.Attack_Effect(attack_animation_cur); //공격 이펙트 및 사운드 함수
					attackEffect_flag = false; //한차례만 들어가기 위해서
				}
			}
            else if (controllerScript._characterState == CharacterState.Eating)
            {
                animation.CrossFade(controllerScript.eatAnimation.name);
            }
			
			else if (controllerScript._characterState == CharacterState.howl)
			{
				animation.CrossFade(controllerScript.howlAnimation.name);
			}
			
			// Every frame in any state other than Attack stops the player sound.
			if(controllerScript._characterState != CharacterState.Attack)playerSound.AudioStop(); //공격중이 아니라면 
			
        }
    }
}
