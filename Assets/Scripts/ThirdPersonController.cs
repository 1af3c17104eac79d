/*
 * Drives the player animal and runs fully only on the client that owns its PhotonView. Awake loads
 * saved settings through EncryptedPlayerPrefs, and SetStatus then scales damage, attack speed and
 * maximum hp by the stored levels. Each frame Update reads joystick or keyboard input through
 * UpdateSmoothedMovementDirection, adds gravity, moves the CharacterController and picks an
 * animation from _characterState. AttackON starts an attack, Update sends the hit partway through
 * the clip, and AttackOFF ends it. Trigger callbacks keep the target animal, while Damage,
 * Hunting, Set_HP and Set_AutoHP change hp, and other components are reached only through
 * SendMessage.
 */
using System;
using UnityEngine;

/// <summary>
/// Update plays the clip that matches the state. Eating survives the per-frame resets to Idle and
/// holds the speed at 0 while it lasts.
/// </summary>
[System.Serializable]
public enum CharacterState {
	Idle,
	Running,
	Attack,
	Death,
	Walking,
	Eating,
	howl
}

[System.Serializable]
public class ThirdPersonController : MonoBehaviour {
	public bool tutorial_flag;
	public string wolf_Texture;
	public float damage;
	public float hp;
	public float hpmax;
	public float hungry;
	public float eat;
	public float eatmax;
	public float eat_spped;
	private GameObject eat_blood;
	private Collider eat_animal;
	public float stamina;
	public float staminaMax;
	public float staminaTime;
	private float staminaStart;
	private float staminaEnd;
	private bool staminaStartFlag;
	private bool staminaEndFlag;
	private float staminaEndDelay;
	private GUIText day;
	private GUITexture life_bar;
	private GUITexture hungry_bar;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip jumpPoseAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip attackAnimation;
	public AnimationClip attackAnimation_2;
	/// <summary>
	/// AttackON picks one clip at random for each attack, and Update indexes the array with
	/// attack_animation_cur, so it needs at least one entry.
	/// </summary>
	public AnimationClip[] attackAnimation_a;
	public AnimationClip eatAnimation;
	public AnimationClip howlAnimation;
	public float walkMaxAnimationSpeed;
	public float runMaxAnimationSpeed;
	public float attackAnimationSpeed;
	private Animation _animation;
	public GameObject ragdoll;
	public GameObject attackEffect;
	public GameObject attackEffect2;
	/// <summary>
	/// Divides the attack clip length to set when the hit lands; with 2, the hit is sent once the
	/// clip is halfway played.
	/// </summary>
	public float attack_time;
	public float attack_time_2;
	public Transform attack_position;
	private bool attackEffect_flag;
	/// <summary>
	/// Only the first animal collider to arrive becomes the target (attackAnimal_flag set), and it
	/// is replaced only after it leaves or is cleared.
	/// </summary>
	private Collider attackAnimal;
	private bool attackAnimal_flag;
	/// <summary>
	/// Root objects of animals seen in the trigger, without duplicates; OnTriggerStay adds them and
	/// OnTriggerExit removes them.
	/// </summary>
	private System.Collections.ArrayList attackAnimals;
	private bool attack_flag;
	public GameObject BloodEffect;
	public GameObject BloodEffect2;
	public GameObject FloatingText;
	public GameObject HealEffect;
	public CharacterState _characterState;
	public float walkSpeed;
	public float runSpeed;
	public float inAirControlAcceleration;
	public float jumpHeight;
	public float gravity;
	public float speedSmoothing;
	public float rotateSpeed;
	public bool canJump;
	private float jumpRepeatTime;
	private float jumpTimeout;
	private float groundedTimeout;
	private Vector3 moveDirection;
	private float verticalSpeed;
	private float moveSpeed;
	private CollisionFlags collisionFlags;
	private bool jumping;
	private bool jumpingReachedApex;
	private float lastJumpButtonTime;
	private float lastJumpTime;
	private float lastJumpStartHeight;
	private Vector3 inAirVelocity;
	private float lastGroundedTime;
	public bool isControllable;
	private UIJoystick NGUI_Joystic;
	private bool eat_enable;
	private float v;
	private float h;
	private int animal;
	private int level_attack;
	private int level_defence;
	private int level_attack_speed;
	private int level_strength;
	private Transform cameraTransform;
	private bool run_walk_flag;
	private PlayerSound sound;
	public int attack_animation_cur;
	private bool catch_animal_flag;
	public GameObject catch_animal;
	public float water_splash_speed;
	private bool water_splash_flag;
	private int mission;
	private bool network_flag;
	private int select_animal;
	private float autoHP_deltaTime;
	private float autoHp_Time;
	private float autoHP;
	private int game_type;
	
	private PhotonView _PhotonView;
	
	/// <summary>
	/// Unity overwrites these defaults with any values serialized on the prefab or in the scene.
	/// </summary>
	public ThirdPersonController () {
		damage = 3f;
		hp = 100f;
		hpmax = 100f;
		// Hunger tops out at 1000 in Hunting, and lower values cut the run speed in
		// UpdateSmoothedMovementDirection.
		hungry = 1000f;
		eatmax = 100f;
		eat_spped = 10f;
		stamina = 100f;
		staminaMax = 100f;
		staminaEndDelay = 3f;
		walkMaxAnimationSpeed = 0.75f;
		runMaxAnimationSpeed = 1f;
		attackAnimationSpeed = 1f;
		attack_time = 2f;
		attack_time_2 = 2f;
		attackAnimals = new System.Collections.ArrayList();
		walkSpeed = 2f;
		runSpeed = 6f;
		inAirControlAcceleration = 3f;
		jumpHeight = 0.5f;
		gravity = 20f;
		speedSmoothing = 10f;
		rotateSpeed = 500f;
		canJump = true;
		jumpRepeatTime = 0.05f;
		jumpTimeout = 0.15f;
		groundedTimeout = 0.25f;
		moveDirection = Vector3.zero;
		lastJumpButtonTime = -10f;
		lastJumpTime = -1f;
		inAirVelocity = Vector3.zero;
		isControllable = true;
		autoHp_Time = 3f;
		autoHP = 5f;
	}

	public virtual void Awake () {
		float volume = 0.8f;
		// The key list has to be set before the EncryptedPlayerPrefs reads below.
		EncryptedPlayerPrefs.keys = new string[] {
			"ENCRYPTION_KEY_PLACEHOLDER_0",
			"ENCRYPTION_KEY_PLACEHOLDER_1",
			"ENCRYPTION_KEY_PLACEHOLDER_2",
			"ENCRYPTION_KEY_PLACEHOLDER_3",
			"ENCRYPTION_KEY_PLACEHOLDER_4",
			"ENCRYPTION_KEY_PLACEHOLDER_5",
			"ENCRYPTION_KEY_PLACEHOLDER_6",
			"ENCRYPTION_KEY_PLACEHOLDER_7",
			"ENCRYPTION_KEY_PLACEHOLDER_8",
			"ENCRYPTION_KEY_PLACEHOLDER_9",
			"ENCRYPTION_KEY_PLACEHOLDER_10"
		};
		_PhotonView = (PhotonView)GetComponent(typeof(PhotonView));
		// In this scene the component removes itself and the rest of the setup is skipped; every
		// other scene runs the full setup.
		if(Application.loadedLevelName == "Life Of Black Tiger Scene Animals") {
			Destroy (this);
		} else {
			network_flag = true;
			if(Application.loadedLevelName == "Life Of Black Tiger Scene Water")
				water_splash_flag = true;
			mission = EncryptedPlayerPrefs.GetInt("MISSION");
			game_type = EncryptedPlayerPrefs.GetInt("GAME_TYPE");
			// Game type 1 takes its mission number from OPEN_MISSION instead of MISSION.
			if(game_type == 1)
				mission = EncryptedPlayerPrefs.GetInt("OPEN_MISSION");
			select_animal = EncryptedPlayerPrefs.GetInt("SELECT_ANIMAL_CUR");
			sound = (PlayerSound)GetComponent(typeof(PlayerSound));
			Debug.Log("network_flag: " + network_flag);
			Debug.Log("GAME_TYPE: " + EncryptedPlayerPrefs.GetInt("GAME_TYPE"));
			moveDirection = transform.TransformDirection(Vector3.forward);
			_animation = (Animation)GetComponent(typeof(Animation));
			// Outside the macOS editor the owner looks up the tagged on-screen joystick.
			// UpdateSmoothedMovementDirection reads it on those same platforms, so the joystick
			// must exist there.
			if(Application.platform != RuntimePlatform.OSXEditor) {
				Debug.Log("ThirdPersonController ==============");
				if(_PhotonView.isMine) {
					NGUI_Joystic = (UIJoystick)GameObject.FindWithTag("NGUI_JOYSTICK").GetComponent("UIJoystick");
					GameObject.Find("Button Attack").SendMessageUpwards("SetTarget", gameObject, SendMessageOptions.DontRequireReceiver);
				}
			}
			// Other rigidbodies and controllers then stop colliding with this controller, while
			// its own Move calls still collide.
			if(GetComponent(typeof(CharacterController))) {
				((CharacterController)GetComponent(typeof(CharacterController))).detectCollisions = false;
			}
			animal = EncryptedPlayerPrefs.GetInt("PLAYER_ANIMAL");
			// Also sets hp to the new maximum, so it must run before hp is first used.
			SetStatus();
			cameraTransform = Camera.main.transform;
			if(_PhotonView.isMine) {
				sound.SetAudioPlay2(7, false, (int)volume);
			}
			Debug.Log("===================attackAnimation_a: " + attackAnimation_a.Length);
		}
	}

	public virtual void Set_attackAnimationSpeed (float speed) {
		attackAnimationSpeed = speed;
	}

	/// <summary>
	/// Worked example with levels attack 10, attack speed 5 and strength 10: damage goes from 3 to
	/// 3 + 3*0.1 = 3.3, attack speed from 1 to 1.5, and hpmax from 100 to 100 + 100*10*0.02 = 120.
	/// </summary>
	public virtual void SetStatus () {
		if(isControllable == false)
			return;
		level_attack = EncryptedPlayerPrefs.GetInt ("STATUS_LEVEL_0");
		level_defence = EncryptedPlayerPrefs.GetInt ("STATUS_LEVEL_1");
		level_attack_speed = EncryptedPlayerPrefs.GetInt ("STATUS_LEVEL_2");
		level_strength = EncryptedPlayerPrefs.GetInt ("STATUS_LEVEL_3");
		Debug.Log("level_attack: " + level_attack);
		Debug.Log("level_defence: " + level_defence);
		damage += damage * (level_attack * 0.01f);
		gameObject.SendMessage("Set_Damage", damage, SendMessageOptions.DontRequireReceiver);
		Debug.Log("damage: " + damage);
		attackAnimationSpeed += level_attack_speed * 0.1f;
		PlayerControll_Send_AttackAnimationSpeed();
		hpmax += hpmax * level_strength * 0.02f;
		// If any level is negative, hpmax drops to 1, and hp then starts at 1.
		if(level_attack < 0 || level_defence < 0 || level_attack_speed < 0 || level_strength < 0)
			hpmax = 1;
		hp = hpmax;
	}

	public virtual void PlayerControll_Send_AttackAnimationSpeed () {
		gameObject.SendMessage("Set_Send_AttackAnimationSpeed", attackAnimationSpeed, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void UpdateSmoothedMovementDirection () {
		bool grounded = IsGrounded();
		// The camera's forward is flattened onto the ground plane, so the stick moves the animal
		// relative to the view however far the camera tilts.
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		forward.y = 0;
		forward = forward.normalized;
		// Turns the flat forward 90° clockwise. A forward of (0,0,1) gives a right of (1,0,0), and
		// a forward of (1,0,0) gives (0,0,-1).
		Vector3 right = new Vector3(forward.z, 0, -forward.x);
		v = Input.GetAxisRaw("Vertical");
		h = Input.GetAxisRaw("Horizontal");
		// The joystick replaces the axis values, and each axis falls back to the keyboard only
		// while the joystick reads exactly 0.
		if(Application.platform != RuntimePlatform.OSXEditor) {
			v = NGUI_Joystic.position.y;
			h = NGUI_Joystic.position.x;
		}
		if(v == 0)
			v = Input.GetAxisRaw("Vertical");
		if(h == 0)
			h = Input.GetAxisRaw("Horizontal");
		Vector3 targetDirection = h * right + v * forward;
		if(grounded) {
			if(targetDirection != Vector3.zero) {
				// At rotateSpeed 500 and 60 fps the step is about 8.3 radians, more than half a
				// turn, so the heading snaps to the input almost at once.
				moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Time.deltaTime, 0f);
				moveDirection = moveDirection.normalized;
				if(_characterState != CharacterState.Eating)
					_characterState = CharacterState.Idle;
			}
			float curSmooth = speedSmoothing * Time.deltaTime;
			// The cap at 1 keeps diagonal keyboard input no faster than straight input, since its
			// magnitude is about 1.41.
			float targetSpeed = Mathf.Min(targetDirection.magnitude, 1f);
			if(water_splash_flag) {
				water_splash_speed = targetSpeed;
				// The splash speed follows the move speed only at a height of 0.8 or below in the
				// water scene and is 0 everywhere else.
				if(!(transform.position.y <= 0.8f)) {
					water_splash_speed = 0;
				}
			} else {
				water_splash_speed = 0;
			}
			if(_characterState != CharacterState.Eating) {
				_characterState = CharacterState.Idle;
			}
			// An attack freezes movement and overrides the walk and run choice for this frame.
			if(attack_flag) {
				targetSpeed = 0;
				_characterState = CharacterState.Attack;
			} else {
				// Running (not while eating) needs stamina left plus shift, a second touch, or |v|+|h|
				// above 1.
				if(_characterState != CharacterState.Eating && stamina > 0 && (Input.GetKey("left shift") || Input.GetKey("right shift") || Input.touchCount > 1 || (Mathf.Abs(v) + Mathf.Abs(h) > 1))) {
					// The run speed falls with hunger. At hungry 500 it is 6 - (1 - 0.5)*2 = 5, at
					// 1000 it is the full 6, and at 0 it is 4.
					targetSpeed = targetSpeed * (runSpeed - (1 - (hungry / 1000)) * 2);
					_characterState = CharacterState.Running;
					if(tutorial_flag)
						Camera.mainCamera.SendMessage("Enabled_Run", SendMessageOptions.DontRequireReceiver);
				} else if(_characterState != CharacterState.Eating) {
					targetSpeed = targetSpeed * walkSpeed;
					_characterState = CharacterState.Walking;
				}
			}
			if(_characterState == CharacterState.Eating)
				targetSpeed = 0;
			// Eases moveSpeed toward the target. At speedSmoothing 10 and a 0.02 s frame it covers
			// 20% of the gap each frame.
			moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);
		}
	}

	public virtual void ApplyGravity () {
		if(isControllable) {
			// Sends DidJumpReachApex once per jump, on the first frame the vertical speed stops
			// rising.
			if(jumping && !jumpingReachedApex && verticalSpeed <= 0.0f) {
				jumpingReachedApex = true;
				SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
			}
			// Reads the collision flags from the previous frame's Move, because this frame's Move
			// has not run yet.
			if(IsGrounded()) {
				verticalSpeed = 0.0f;
			} else {
				verticalSpeed -= gravity * Time.deltaTime;
			}
		}
	}

	public virtual float CalculateJumpVerticalSpeed (float targetJumpHeight) {
		// Starting speed that reaches the given height under gravity. With a height of 0.5 and
		// gravity 20 it is √20 ≈ 4.47.
		return Mathf.Sqrt(2f * targetJumpHeight * gravity);
	}

	public virtual void DidJump () {
	}

	public virtual void Update () {
		if(isControllable == false)
			return;
		// Copies owned by other clients skip all input and movement here.
		if(_PhotonView.isMine == false)
			return;
		if(Input.GetButtonDown("Fire3")) {
			AttackON();
		}
		UpdateSmoothedMovementDirection();
		ApplyGravity();
		// Joins the horizontal heading, the vertical speed and any in-air drift, then scales the
		// sum to this frame's distance.
		Vector3 movement = moveDirection * moveSpeed + new Vector3(0, verticalSpeed, 0) + inAirVelocity;
		movement *= Time.deltaTime;
		CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
		if(controller) {
			// The returned flags drive IsGrounded on the next frame.
			collisionFlags = controller.Move(movement);
		}
		if(_animation) {
			if(_characterState == CharacterState.Attack) {
				_animation[attackAnimation_a[attack_animation_cur].name].speed = attackAnimationSpeed;
				// Runs once per attack because attackEffect_flag is cleared here. It turns the
				// animal toward the target and sends Send_Damage once the clip passes length /
				// attack_time.
				if(attackEffect_flag && animation[attackAnimation_a[attack_animation_cur].name].time >= animation[attackAnimation_a[attack_animation_cur].name].length / attack_time) {
					if(attackAnimal) {
						moveDirection = attackAnimal.transform.position - transform.position;
						moveDirection.y = 0;
					}
					attackEffect_flag = false;
					if(attackAnimal_flag && attackAnimal)
						gameObject.SendMessage("Send_Damage", attackAnimal.gameObject);
				}
				// The attack ends when the clip reaches its end or stops playing, and state then
				// returns to Idle.
				if(animation[attackAnimation_a[attack_animation_cur].name].time >= animation[attackAnimation_a[attack_animation_cur].name].length || !_animation.isPlaying)
					AttackOFF();
			} else {
				// A squared speed of 0.1 means about 0.32 units per second; anything slower counts
				// as standing and plays idle.
				if(controller.velocity.sqrMagnitude >= 0.1f) {
					if(_characterState == CharacterState.Running) {
						// The playback rate follows the real controller speed and is capped at
						// runMaxAnimationSpeed, or walkMaxAnimationSpeed for walking.
						_animation[runAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0f, runMaxAnimationSpeed);
						_animation.CrossFade(runAnimation.name);
					} else if(_characterState == CharacterState.Walking) {
						_animation[walkAnimation.name].speed = Mathf.Clamp(controller.velocity.magnitude, 0f, walkMaxAnimationSpeed);
						_animation.CrossFade(walkAnimation.name);
					}
				} else {
					_animation.CrossFade(idleAnimation.name);
					_characterState = CharacterState.Idle;
				}
			}
		}
		if(IsGrounded()) {
			// Facing follows moveDirection only on the ground, so the heading stays fixed while
			// airborne.
			transform.rotation = Quaternion.LookRotation(moveDirection);
		}
		Set_AutoHP();
	}

	public virtual void Attack_Effect (int attack) {
	}

	public virtual void OnControllerColliderHit (ControllerColliderHit hit) {
	}

	public virtual float GetSpeed () {
		return moveSpeed;
	}

	public virtual bool IsGrounded () {
		// Grounded means that the last Move reported contact below.
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}

	public virtual Vector3 GetDirection () {
		return moveDirection;
	}

	public virtual bool IsGroundedWithTimeout () {
		return lastGroundedTime + groundedTimeout > Time.time;
	}

	public virtual void Reset () {
		// Unity calls Reset when the component is added or reset in the editor, which tags the
		// object so others can find it as the player.
		gameObject.tag = "Player";
	}

	public virtual void Blood () {
		// Both blood effects spawn 1.5 units above the pivot.
		Instantiate(BloodEffect, transform.position + Vector3.up * 1.5f, transform.rotation);
		Instantiate(BloodEffect2, transform.position + Vector3.up * 1.5f, transform.rotation);
	}

	/// <summary>
	/// Ignored while uncontrollable or dead. Defence takes a percentage off, so a hit of 20 at
	/// level_defence 25 costs 20 - 5 = 15 hp. Reaching 0 hp disables control, adds one to
	/// DEATH_COUNT and sends Set_Death.
	/// </summary>
	public virtual void Damage (float damage) {
		Debug.Log("isControllable: " + isControllable);
		if(isControllable == false)
			return;
		if(_characterState == CharacterState.Death)
			return;
		Debug.Log("Damage: " + damage);
		if(Application.platform == RuntimePlatform.Android)
			gameObject.SendMessage("Vibator", 80, SendMessageOptions.DontRequireReceiver);
		Blood();
		damage -= damage * (level_defence * 0.01f);
		if(damage <= 0)
			damage = damage * 0.1f;
		hp -= damage;
		if(hp > hpmax)
			hp = 0;
		if(hp <= 0)
			hp = 0;
		if(hp <= 0) {
			Debug.Log("Death========================================");
			isControllable = false;
			EncryptedPlayerPrefs.SetInt("DEATH_COUNT", (EncryptedPlayerPrefs.GetInt("DEATH_COUNT") + 1));
			_characterState = CharacterState.Death;
			gameObject.SendMessage("Set_Death", SendMessageOptions.DontRequireReceiver);
			sound.SetAudioPlay2(6, false, 0);
		}
	}

	public virtual void CheckTime () {
	}

	public virtual void Hunting (Collider other) {
		// Hunger gain depends on the prey's root object name, from 15 for chickens up to 90 for
		// horses and cows. Any other name adds no hunger, but every call still heals 10 hp, capped
		// at hpmax.
		string name = other.transform.root.name;
		if(name == "Chicken" || name == "Chicken_Black" || name == "Chicken_BW" || name == "Chicken_TwoTone" || name == "Chicken_WHITE") {
			hungry += 15;
		} else if(name == "Rabbit_Brown" || name == "Rabbit_White") {
			hungry += 30;
		} else if(name == "Boar") {
			hungry += 45;
		} else if(name == "Sheep") {
			hungry += 60;
		} else if(name == "Stag") {
			hungry += 75;
		} else if(name == "Horse") {
			hungry += 90;
		} else if(name == "Cow") {
			hungry += 90;
		}
		if(hungry > 1000)
			hungry = 1000;
		hp += 10;
		if(hp > hpmax)
			hp = hpmax;
	}

	public virtual void Set_GameUI () {
	}

	public virtual void OnTriggerEnter (Collider other) {
		// Takes a first target only when none is held, skipping roots tagged OurWolf.
		if(LayerMask.LayerToName(other.gameObject.layer) == "Animal" && other.transform.root.tag != "OurWolf" && !attackAnimal_flag && attackAnimal == null) {
			attackAnimal_flag = true;
			attackAnimal = other;
		}
	}

	public virtual void OnTriggerStay (Collider other) {
		if(LayerMask.LayerToName(other.gameObject.layer) == "Animal" && other.transform.root.tag != "OurWolf") {
			Add_AttackAnimals(other.transform.root.gameObject);
			// Picks up a target if none is held. With a target already held, active eating is
			// ended through TriggerExit. A destroyed target compares equal to null, and
			// _TriggerExit then frees the slot.
			if(!attackAnimal_flag && attackAnimal == null) {
				attackAnimal_flag = true;
				attackAnimal = other;
			} else {
				if(attackAnimal_flag && eat_enable)
					TriggerExit();
				if(attackAnimal_flag && attackAnimal == null)
					_TriggerExit();
			}
		}
	}

	public virtual void Remove_AttackAnimals (GameObject obj) {
		if(attackAnimals.Contains(obj))
			attackAnimals.Remove(obj);
	}

	public virtual void Add_AttackAnimals (GameObject obj) {
		if(attackAnimals.Contains(obj))
			return;
		attackAnimals.Add(obj);
	}

	/// <summary>
	/// Any animal that leaves clears the current target, even when the one leaving is a different
	/// animal.
	/// </summary>
	public virtual void OnTriggerExit (Collider other) {
		if(LayerMask.LayerToName(other.gameObject.layer) == "Animal") {
			Remove_AttackAnimals(other.transform.root.gameObject);
			attackAnimal_flag = false;
			attackAnimal = null;
		}
	}

	/// <summary>
	/// Resets every piece of eating state together: the flag, the prey, the progress, the sound,
	/// the camera zoom and the second blood effect.
	/// </summary>
	public virtual void TriggerExit () {
		if(eat_enable) {
			eat_enable = false;
			eat_animal = null;
			eat = 0;
			if(sound) {
				sound.AudioStop();
			}
			Camera.main.SendMessage("EndZoom", SendMessageOptions.DontRequireReceiver);
			if(BloodEffect2)
				BloodEffect2.SetActive(false);
		}
	}

	public virtual void _TriggerExit () {
		attackAnimal_flag = false;
		attackAnimal = null;
	}

	/// <summary>
	/// Succeeds only while eating, when no animal is already held and the prey has a CatchPoint.
	/// The prey's rigidbodies move to the Ragdoll_No_Eat layer, and the object tagged Mouse gets
	/// its hinge connected to the catch point, so the carcass hangs from it. Eating then ends.
	/// </summary>
	public virtual bool Check_Catch_Animal () {
		if(catch_animal_flag) {
			return false;
		}
		if(eat_enable) {
			CatchPoint catchPoint = (CatchPoint)eat_animal.transform.root.gameObject.GetComponentInChildren(typeof(CatchPoint));
			if(!catchPoint) {
				return false;
			}
			Component[] rigidbodies = eat_animal.transform.root.gameObject.GetComponentsInChildren(typeof(Rigidbody));
			foreach(Rigidbody rig in rigidbodies) {
				rig.gameObject.layer = LayerMask.NameToLayer("Ragdoll_No_Eat");
			}
			HingeJoint _target = (HingeJoint)GameObject.FindWithTag("Mouse").GetComponent(typeof(HingeJoint));
			_target.connectedBody = (Rigidbody)catchPoint.gameObject.GetComponent(typeof(Rigidbody));
			catch_animal = eat_animal.transform.root.gameObject;
			catch_animal_flag = true;
			TriggerExit();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignored while an attack is playing or the animal is dead, so inputs repeated mid-attack do
	/// not restart the clip.
	/// </summary>
	public virtual void AttackON () {
		float volume = 0.8f;
		Debug.Log("AttackON: " + attack_flag);
		Debug.Log("_characterState: " + _characterState);
		if(attack_flag)
			return;
		if(_characterState == CharacterState.Death)
			return;
		attack_flag = true;
		attackEffect_flag = true;
		_characterState = CharacterState.Attack;
		// The integer maximum is exclusive, so the index runs from 0 to Length - 1.
		attack_animation_cur = UnityEngine.Random.RandomRange(0, attackAnimation_a.Length);
		Debug.Log("attack_animation_cur: " + attack_animation_cur);
		Debug.Log(attackAnimation_a[0].name);
		_animation.CrossFade(attackAnimation_a[attack_animation_cur].name);
		int attack_sound_cur = UnityEngine.Random.Range(0, 4);
		if(attack_sound_cur >= 4)
			attack_sound_cur = 3;
		sound.SetAudioPlay2(attack_sound_cur, false, (int)volume);
	}

	/// <summary>
	/// Any playing sound stops, which cuts the attack cry short.
	/// </summary>
	public virtual void AttackOFF () {
		attack_flag = false;
		_characterState = CharacterState.Idle;
		if(sound) {
			sound.AudioStop();
		}
	}

	/// <summary>
	/// Any positive value refills hp completely, whatever its size. A negative value passes through
	/// Damage, so defence and death rules apply, and zero does nothing.
	/// </summary>
	public virtual void Set_HP (float heal) {
		Debug.Log("heal: " + heal);
		if(heal > 0)
			hp = hpmax;
		else if(heal < 0)
			Damage(-heal);
		if(heal > 0) {
			Camera.mainCamera.SendMessage("Enabled_Eat", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Outside attack and death, 5 hp are restored every 3 seconds until hp reaches hpmax. The
	/// timer keeps its progress between blocked frames.
	/// </summary>
	public virtual void Set_AutoHP () {
		if(isControllable == false)
			return;
		if(_characterState == CharacterState.Death || _characterState == CharacterState.Attack)
			return;
		if(hp >= hpmax)
			return;
		autoHP_deltaTime += Time.deltaTime;
		if(autoHP_deltaTime >= autoHp_Time) {
			autoHP_deltaTime = 0;
			hp += autoHP;
			if(hp > hpmax)
				hp = hpmax;
		}
	}

	/// <summary>
	/// Restores control, clears the attack and the target and refills hp, while the hpmax set by
	/// SetStatus stays as it is.
	/// </summary>
	public virtual void Set_Init () {
		Debug.Log("Set_Init===================");
		_characterState = CharacterState.Idle;
		attack_flag = false;
		isControllable = true;
		_TriggerExit();
		hp = hpmax;
	}

	public virtual void Set_StateIDLE () {
	}

	public virtual void PlayHowl () {
	}

	/// <summary>
	/// Gives the yaw toward targetPos in degrees without turning the animal. A target at local (1,
	/// 0, 1) gives 45.
	/// </summary>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed) {
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// Signed yaw to targetPos in degrees; positive means the target is to the right.
		return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	}

	public virtual void SetRun_Walk () {
		if(run_walk_flag)
			run_walk_flag = false;
		else
			run_walk_flag = true;
	}

	/// <summary>
	/// With the flag off, Update, Damage, SetStatus and the automatic healing all do nothing.
	/// </summary>
	public virtual void Set_isControllable (bool flag) {
		Debug.Log("Set_isControllable: " + flag);
		isControllable = flag;
	}

	public virtual void Set_tutorial_flag (bool flag) {
		tutorial_flag = flag;
	}

	public virtual void Set_Texture (string name) {
	}

	public virtual void Main () {
	}
}
