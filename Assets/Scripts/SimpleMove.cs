using UnityEngine;

[System.Serializable]
public class SimpleMove : MonoBehaviour {
	public float speed;
	public float jumpSpeed;
	public float gravity;
	private Vector3 moveDirection;

	public SimpleMove () {
		speed = 6f;
		jumpSpeed = 8f;
		gravity = 20f;
		moveDirection = Vector3.zero;
	}

	/// <summary>
	/// Input is turned into world space, so movement follows the object's facing. Input and jump are
	/// read only while grounded; gravity pulls every frame.
	/// </summary>
	public virtual void Update () {
		CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
		if(controller.isGrounded) {
			moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed;
			if(Input.GetButton("Jump"))
				moveDirection.y = jumpSpeed;
		}
		moveDirection.y -= gravity * Time.deltaTime;
		controller.Move(moveDirection * Time.deltaTime);
	}

	public virtual void Main () {
	}
}
