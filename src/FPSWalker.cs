/*
 * Moves a CharacterController object from player input on each physics step. Only while grounded
 * do the Horizontal and Vertical axes, turned into world space by the object's facing and scaled
 * by speed, replace the motion; in the air the previous motion carries on while gravity lowers its
 * vertical part.
 */
using System;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.CharacterController))]
public class FPSWalker : UnityEngine.MonoBehaviour
{
	public float speed = 6f;

	public float jumpSpeed = 8f;

	public float gravity = 20f;

	private UnityEngine.Vector3 moveDirection = UnityEngine.Vector3.zero;

	private bool grounded = false;

	public FPSWalker()
	{
	}

	public void FixedUpdate()
	{
		if (grounded)
		{
			moveDirection = new UnityEngine.Vector3(UnityEngine.Input.GetAxis("Horizontal"), 0, UnityEngine.Input.GetAxis("Vertical"));
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= speed;
			if (UnityEngine.Input.GetButton("Jump"))
			{
				moveDirection.y = jumpSpeed;
			}
		}
		moveDirection.y = moveDirection.y - gravity * UnityEngine.Time.deltaTime;
		UnityEngine.CharacterController controller = (UnityEngine.CharacterController)GetComponent(typeof(UnityEngine.CharacterController));
		UnityEngine.CollisionFlags flags = controller.Move(moveDirection * UnityEngine.Time.deltaTime);
		// Grounded is true only when this Move touched something below, and it decides whether
		// input is read on the next step.
		grounded = !((flags & UnityEngine.CollisionFlags.Below) == 0);
	}

	public void Main()
	{
	}
}
