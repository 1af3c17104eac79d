/*
 * Applies the same Photon sync to the second controller type, streaming only character state,
 * health, position and rotation. In the scene named in Awake, the PhotonView and this component
 * are destroyed and nothing else is set up. Elsewhere local copies remove the attack button and
 * wait in CheckTerrain for a terrain before allowing control, while remote copies lose their
 * CharacterController, are tagged as targets, ease toward received poses and play idle, walk or
 * run animations.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThirdPersonNetwork2 : Photon.MonoBehaviour
{

    public ThirdPersonController2 controllerScript;
    private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
	private int attack_animation_cur;
	/// <summary>
	/// Starts from the controller's current health, not hpmax, and is compared with every received
	/// value, including the first.
	/// </summary>
	private float temp_hp;
	private bool attackEffect_flag;


    public override void Awake()
    {
		
		Debug.Log ( "Create Player "  );
		if(Application.loadedLevelName=="Life Of Black Tiger Scene Animals") //이 씬에서는 일단 만들지 않도록 함
		{
			Destroy(this.GetComponent<PhotonView>());
			// Destroy takes effect only at the end of the frame, so the else branch is what keeps
			// the rest of Awake from running here.
			Destroy(this);
			
		}
		else
		{
			 controllerScript = (ThirdPersonController2)GetComponent(typeof(ThirdPersonController2));
			 temp_hp = controllerScript.hp;
       		controllerScript.isControllable = false;
			if (photonView.isMine) //if this is YOUR object then:
       		 {
            controllerScript.enabled = true; //enable control script
			GameObject button = GameObject.Find("Button Attack");
			if(button)Destroy(button);
			StartCoroutine(CheckTerrain());
        
       		 }
        	else //if it's someone else's do this stuff
       		 {
            controllerScript.enabled = true; //enable CONTROL script
			this.gameObject.tag = "Target"; //타겟을 잡아준다
            CharacterController cc = (CharacterController)GetComponent(typeof(CharacterController)); //get character controller
            if (cc) DestroyImmediate(cc); //destroy it
       		 }
			 gameObject.layer = LayerMask.NameToLayer("Animal");
			gameObject.name += photonView.viewID;
		}
    }
    
	public IEnumerator CheckTerrain()
	{
		// Polls once per second until a Terrain-tagged object exists, then enables control, hides
		// the progress panel, closes the web view and stops.
		for(;;)
		{
			yield return new WaitForSeconds(1);
			GameObject terrain = GameObject.FindWithTag("Terrain");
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
           
            // The reader must receive these four values in this order and with these types.
            stream.SendNext(controllerScript._characterState);
			stream.SendNext(controllerScript.hp);
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        {
            controllerScript._characterState = (CharacterState)stream.ReceiveNext();
			controllerScript.hp = (float)stream.ReceiveNext();
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			// A drop sends Blood once and lowers the stored value, so later packets carrying the
			// same health send nothing more.
			if(temp_hp> controllerScript.hp) //체력이 감소되었을 경우
			{
				temp_hp = controllerScript.hp;
				this.gameObject.SendMessage("Blood",SendMessageOptions.DontRequireReceiver);
			}
        }
    }

    public override void Update()
    {
        if (!photonView.isMine)
        {
            // Moves a fixed share of the remaining distance each frame (about 8% at 60 frames per
            // second), so the copy approaches but keeps trailing the received position.
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
            
            // Only these three states select an animation; in any other state the clip already
            // playing continues.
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
			
			
        }
    }
}
