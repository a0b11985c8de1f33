/*
 * Steers this object toward a target using a child sonar object that casts rays to find a free
 * heading. Every castIntervall seconds Update aims the sonar level at the target; if a surface
 * steeper than slopeAngle blocks it, headings on both sides, widened by castAngleDif plus a
 * RandomInt amount each time, are tried until one is clear or maxAltAngle is passed. Every frame
 * the body turns toward the chosen heading and moves forward, through a CharacterController with a
 * steady fall or by moving its position. Run, Idle and Collide are sent with BroadcastMessage as
 * movement starts, stops or is blocked.
 */
using System;

[System.Serializable]
public class SonarMovement : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;

	public float rayCastLen = 15f;

	public bool followIfInvisible = true;

	public float moveSpeed = 5f;

	public float reachedDist = 1f;

	public float castIntervall = 0.1f;

	public float sonarYoffset = 0.3f;

	public float maxAltAngle = 160f;

	public float slopeAngle = 45f;

	private float fallSpeed = 9.81f;

	public bool useCharController = true;

	private float castAngleDif = 10f;

	private float maxInvisibleTime = 5f;

	private float curInvisibleTime = 0f;

	private float eyesYOffset = 1.7f;

	private bool targetInvisibleTrigger = false;

	private float curRayCastLen;

	/// <summary>
	/// Starting below any game time makes the first Update cast at once.
	/// </summary>
	private float nextUpdate = -1;

	private float curAngle = 0f;

	/// <summary>
	/// Layers 0, 10 and 15 block the sonar and line-of-sight rays.
	/// </summary>
	private UnityEngine.LayerMask lMask = (UnityEngine.LayerMask)(1 | 1 << 10 | 1 << 15);

	/// <summary>
	/// Adds layer 9 and is used only for the short forward probe when no CharacterController is in
	/// use.
	/// </summary>
	private UnityEngine.LayerMask lMask2 = (UnityEngine.LayerMask)(1 | 1 << 10 | 1 << 15 | 1 << 9);

	private bool targetReached = false;

	private bool run = true;

	private UnityEngine.RaycastHit hit;

	private bool runStopFlag = true;

	private UnityEngine.Quaternion targetRot;

	private float rotSpeed = 360f;

	private UnityEngine.CharacterController charCon;

	private UnityEngine.Transform sonar;

	public SonarMovement()
	{
	}

	public void Start()
	{
		// The sonar is a new empty child at sonarYoffset, so its rays start above the object's
		// pivot.
		UnityEngine.GameObject sonarObject = new UnityEngine.GameObject();
		sonar = sonarObject.transform;
		sonar.parent = transform;
		sonar.localPosition = new UnityEngine.Vector3(0, sonarYoffset, 0);
		// Keeps only one way of moving: with the controller the CapsuleCollider and Gravity
		// components are removed, otherwise the controller itself is removed.
		if (useCharController)
		{
			charCon = (UnityEngine.CharacterController)GetComponent(typeof(UnityEngine.CharacterController));
			UnityEngine.Object.Destroy(GetComponent(typeof(UnityEngine.CapsuleCollider)));
			UnityEngine.Object.Destroy(GetComponent(typeof(Gravity)));
		}
		else
		{
			UnityEngine.Object.Destroy(GetComponent(typeof(UnityEngine.CharacterController)));
		}
		curRayCastLen = rayCastLen;
	}

	public void SetTarget(UnityEngine.Transform t)
	{
		// Only when switching to a different target with followIfInvisible off does the hidden
		// timer start over.
		if (!followIfInvisible && target != t)
		{
			curInvisibleTime = 0f;
			targetInvisibleTrigger = false;
		}
		target = t;
	}

    public void Update()
    {
        if (target == null)
        {
            return;
        }

        UnityEngine.Debug.DrawRay(sonar.position, sonar.forward * curRayCastLen, UnityEngine.Color.green);

        // Casting stops while the target is reached and otherwise runs once per castIntervall, not
        // every frame.
        if (!targetReached && UnityEngine.Time.time > nextUpdate)
        {
            AdjustSonar();
            run = true;
            // A zero angle means the last heading was clear or the search restarted, so the ray
            // goes straight at the target.
            if (curAngle == 0)
            {
                if (UnityEngine.Physics.Raycast(sonar.position, sonar.forward, out hit, curRayCastLen, (int)lMask) && UnityEngine.Vector3.Angle(hit.normal, UnityEngine.Vector3.up) > slopeAngle)
                {
                    curAngle += castAngleDif + RandomInt.Range(1, 4);
                }
                else
                {
                    targetRot = sonar.rotation;
                }
            }
            else
            {
                if (curAngle < maxAltAngle)
                {
                    UnityEngine.Quaternion startRot = sonar.rotation;
                    UnityEngine.Quaternion leftRot = startRot;
                    UnityEngine.Quaternion rightRot = startRot;

                    // Example: sonar yaw 350 and curAngle 20 give a left yaw of 330 and a right
                    // yaw of 370, which ToDeg wraps to 10.
                    float leftY = ToDeg(leftRot.eulerAngles.y - curAngle);
                    UnityEngine.Vector3 leftEuler = leftRot.eulerAngles;
                    leftEuler.y = leftY;
                    leftRot.eulerAngles = leftEuler;

                    float rightY = ToDeg(rightRot.eulerAngles.y + curAngle);
                    UnityEngine.Vector3 rightEuler = rightRot.eulerAngles;
                    rightEuler.y = rightY;
                    rightRot.eulerAngles = rightEuler;

                    // The left side is tried first and the right only if left is blocked; when
                    // both are blocked the angle widens and the sonar returns to its start
                    // rotation.
                    sonar.rotation = leftRot;
                    if (UnityEngine.Physics.Raycast(sonar.position, sonar.forward, out hit, curRayCastLen, (int)lMask) && UnityEngine.Vector3.Angle(hit.normal, UnityEngine.Vector3.up) > slopeAngle)
                    {
                        sonar.rotation = rightRot;
                        if (UnityEngine.Physics.Raycast(sonar.position, sonar.forward, out hit, curRayCastLen, (int)lMask) && UnityEngine.Vector3.Angle(hit.normal, UnityEngine.Vector3.up) > slopeAngle)
                        {
                            curAngle += castAngleDif + RandomInt.Range(1, 4);
                            sonar.rotation = startRot;
                        }
                        else
                        {
                            targetRot = sonar.rotation;
                        }
                    }
                    else
                    {
                        targetRot = sonar.rotation;
                    }
                }
                else
                {
                    // Once the search passes maxAltAngle, movement stops for this interval and the
                    // search restarts straight ahead with the cast length at half of rayCastLen.
                    curRayCastLen = rayCastLen;
                    run = false;
                    curAngle = 0;
                    curRayCastLen *= 0.5f;
                    if (curRayCastLen < rayCastLen * 0.1f)
                    {
                        BroadcastMessage("Idle", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
                        UnityEngine.Debug.Log("no path found, cancel pathfinding");
                    }
                }
            }

            if (run)
            {
                // Without a controller, a one-unit probe at sonar height stops movement against
                // steep surfaces and sends Collide.
                if (charCon == null && UnityEngine.Physics.Raycast(transform.position + UnityEngine.Vector3.up * sonarYoffset, transform.forward, out hit, 1f, (int)lMask2) && UnityEngine.Vector3.Angle(hit.normal, UnityEngine.Vector3.up) > slopeAngle)
                {
                    BroadcastMessage("Collide", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    run = false;
                }

                if (!followIfInvisible)
                {
                    // Line of sight runs from eye height toward a point one unit above the target;
                    // any hit on lMask counts as hidden.
                    UnityEngine.Vector3 toTarget = target.position + UnityEngine.Vector3.up - transform.position;
                    if (UnityEngine.Physics.Raycast(transform.position + UnityEngine.Vector3.up * eyesYOffset, toTarget, out hit, toTarget.magnitude, (int)lMask))
                    {
                        // Hidden time grows by castIntervall per cast, so with the defaults
                        // movement stops after about 50 hidden casts, and Idle with false is sent
                        // only once per hidden stretch.
                        curInvisibleTime += castIntervall;
                        if (curInvisibleTime > maxInvisibleTime)
                        {
                            run = false;
                            if (!targetInvisibleTrigger)
                            {
                                BroadcastMessage("Idle", false, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                targetInvisibleTrigger = true;
                            }
                        }
                    }
                    else
                    {
                        curInvisibleTime = 0;
                        targetInvisibleTrigger = false;
                    }
                }
            }
            nextUpdate = UnityEngine.Time.time + castIntervall;
        }

        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(targetRot, transform.position))
        {
            // Turning toward the chosen yaw with rotSpeed happens every frame, so the body keeps
            // rotating between casts.
            Util.YSmoothRotate(rotSpeed, transform, targetRot.eulerAngles.y);
        }

        if (run)
        {
            // runStopFlag makes Run broadcast once per start of movement; it is set again whenever
            // movement stops.
            if (runStopFlag)
            {
                BroadcastMessage("Run", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
                runStopFlag = false;
            }
            UnityEngine.Vector3 movement = transform.forward * moveSpeed * UnityEngine.Time.deltaTime;

            if (charCon != null)
            {
                // The fall is a constant 9.81 units per second, not an accelerating one.
                UnityEngine.Vector3 gravity = -fallSpeed * UnityEngine.Vector3.up * UnityEngine.Time.deltaTime;

                // When the controller reports no side contact, the angle resets so the next cast
                // aims straight at the target again.
                if ((charCon.Move(movement + gravity) & UnityEngine.CollisionFlags.Sides) == 0)
                {
                    curAngle = 0;
                }
            }
            else
            {
                curAngle = 0f;
                transform.position = transform.position + movement;
            }
        }
        else
        {
            runStopFlag = true;
        }

        // Uses squared 3D distance; with reachedDist 1 the target counts as reached below a
        // squared distance of 1, and Idle with true is sent only if the object was running.
        UnityEngine.Vector3 offset = transform.position - target.position;

        if (offset.sqrMagnitude < reachedDist * reachedDist)
        {
            if (run)
            {
                BroadcastMessage("Idle", true, UnityEngine.SendMessageOptions.DontRequireReceiver);
                run = false;
            }
            targetReached = true;
        }
        else
        {
            targetReached = false;
        }
    }

    public void AdjustSonar()
	{
		// A zero direction would give LookRotation nothing to face, so the sonar keeps its
		// rotation.
		if (target.position == transform.position)
		{
			return;
		}
		// The target's height is set to this object's height only while the direction is taken, so
		// the sonar looks level, and then it is restored.
		float tempTargetY = target.position.y;
		float ownY = transform.position.y;
		UnityEngine.Vector3 flatTarget = target.position;
		flatTarget.y = ownY;
		target.position = flatTarget;
		UnityEngine.Vector3 direction = target.position - transform.position;
		direction = direction.normalized;
		UnityEngine.Quaternion lookRotation = UnityEngine.Quaternion.LookRotation(direction);
		sonar.rotation = lookRotation;
		UnityEngine.Vector3 restoredTarget = target.position;
		restoredTarget.y = tempTargetY;
		target.position = restoredTarget;
	}

	/// <summary>
	/// Wraps by a single 360, so only inputs from -360 to 720 end in 0 to 360; for example -20
	/// becomes 340.
	/// </summary>
	public float ToDeg(float deg)
	{
		if (deg < 0)
		{
			return deg + 360;
		}
		if (deg > 360)
		{
			return deg - 360;
		}
		return deg;
	}

	public void Main()
	{
	}
}
