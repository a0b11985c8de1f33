/*
 * Walks a target object through the child transforms named Waypoint0, Waypoint1 and so on, in
 * index order. Start builds the waypoint array, sets the walk and idle animation states to loop
 * and can place the target at the first point; LateUpdate then calls PathFinderRun each frame
 * while run is set. Each step turns the target toward the current waypoint, moves it along its
 * facing and switches to the next waypoint once it is within wayPointMinDistance. On a non-looping
 * path, reaching the last point switches to idle and destroys this object, and the target too if
 * delPathFinderOnEnd is set.
 */
using System;

[System.Serializable]
public class PathManager : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject target;

	public UnityEngine.Animation targetAnimation;

	public string walkAniName = "walk";

	public string idleAniName = "idle";

	public float walkAniSpeed = 1f;

	public float idleAniSpeed = 1f;

	public float wayPointMinDistance = 0.3f;

	public float speed = 0.6f;

	public float rotateDeltaAngle = 180f;

	public bool loopPath = true;

	public bool ignoreY = true;

	public bool noXRotation = true;

	public bool run = true;

	public bool delPathFinderOnEnd = false;

	public bool beamToFirstPoint = true;

	private UnityEngine.Transform[] children;

	private int curWP;

	private float distToNextWP = 0f;

	private float yOnLastWP = 0f;

	public PathManager()
	{
	}

	public void Start()
	{
		if (UnityEngine.Application.isPlaying)
		{
			InitChildren();
		}
		// Without waypoints or a target there is nothing to walk; LateUpdate checks the same
		// condition every frame.
		if (children.Length == 0 || target == null)
		{
			return;
		}
		InitAnimation();
		curWP = 0;
		// Without beaming, the start height and distance come from where the target already
		// stands, so height interpolation starts there.
		if (!beamToFirstPoint)
		{
			yOnLastWP = target.transform.position.y;
			distToNextWP = UnityEngine.Vector3.Distance(target.transform.position, children[curWP].position);
			return;
		}
		// The distance is taken before the target jumps onto the waypoint; the first PathFinderRun
		// then finds it within range and moves on to the next point.
		if (!ignoreY)
		{
			yOnLastWP = target.transform.position.y;
			distToNextWP = UnityEngine.Vector3.Distance(target.transform.position, children[curWP].position);
			target.transform.position = children[curWP].position;
			return;
		}
		// Only x and z are copied, so the target keeps its own height; yOnLastWP and distToNextWP
		// stay zero, and they are read only when ignoreY is false.
		UnityEngine.Vector3 position = target.transform.position;
		position.z = children[curWP].position.z;
		target.transform.position = position;
		position = target.transform.position;
		position.x = children[curWP].position.x;
		target.transform.position = position;
	}

	public void LateUpdate()
	{
		if (children.Length == 0 || target == null || !run)
		{
			return;
		}
		PathFinderRun();
	}

	public void PathFinderRun()
	{
		UnityEngine.Vector3 from = default(UnityEngine.Vector3);
		UnityEngine.Vector3 to = default(UnityEngine.Vector3);
		float distance = 0f;

		AnimationRun();

		// With ignoreY the reach test works on the ground plane, so a waypoint above or below the
		// target still counts as reached.
		if (ignoreY)
		{
			UnityEngine.Vector3 targetPosition = target.transform.position;
			from = new UnityEngine.Vector3(targetPosition.x, 0f, targetPosition.z);
			UnityEngine.Vector3 wayPointPosition = children[curWP].position;
			to = new UnityEngine.Vector3(wayPointPosition.x, 0f, wayPointPosition.z);
		}
		else
		{
			from = target.transform.position;
			to = children[curWP].position;
		}

		distance = UnityEngine.Vector3.Distance(from, to);

		// On arrival the current height and the new full distance become the baseline for
		// interpolating height toward the next waypoint.
		if (distance < wayPointMinDistance)
		{
			yOnLastWP = target.transform.position.y;
			curWP = GetNextWP();
			distToNextWP = UnityEngine.Vector3.Distance(target.transform.position, children[curWP].position);
			distance = distToNextWP;
		}

		UnityEngine.Vector3 direction = children[curWP].position - target.transform.position;
		UnityEngine.Quaternion lookRotation = UnityEngine.Quaternion.LookRotation(direction);

		Util.YSmoothRotate(rotateDeltaAngle, target.transform, lookRotation.eulerAngles.y);

		if (!ignoreY)
		{
			// Example: yOnLastWP 0, waypoint height 2, distToNextWP 10 and distance 4 give
			// travelled 6, progress 0.6 and height 1.2.
			float travelled = distToNextWP - distance;
			float progress = travelled / distToNextWP;
			UnityEngine.Vector3 position = target.transform.position;
			position.y = yOnLastWP + progress * (children[curWP].position.y - yOnLastWP);
			target.transform.position = position;

			if (!noXRotation)
			{
				UnityEngine.Vector3 eulerAngles = target.transform.eulerAngles;
				eulerAngles.x = lookRotation.eulerAngles.x;
				target.transform.eulerAngles = eulerAngles;
			}
		}

		// The floor keeps the target creeping forward even when speed is zero; with speed 0.6 and
		// a frame time of 0.02 the step is 0.012.
		float step = speed * UnityEngine.Time.deltaTime;
		if (step < 0.0001f)
		{
			step = 0.0001f;
		}
		// Motion follows the target's forward vector after the turn, not the straight line to the
		// waypoint.
		target.transform.position = target.transform.position + target.transform.forward * step;
	}

	public void AnimationIdle()
	{
		if (targetAnimation == null)
		{
			return;
		}
		targetAnimation.CrossFade(idleAniName, 0.2f);
	}

	public void AnimationRun()
	{
		// Called on every step, so the walk crossfade starts only when walk is not already
		// playing.
		if (targetAnimation == null || targetAnimation.IsPlaying(walkAniName))
		{
			return;
		}
		targetAnimation.CrossFade(walkAniName, 0.2f);
	}

	public void InitAnimation()
	{
		if (targetAnimation == null)
		{
			return;
		}
		// Sets both states to loop at their configured speeds before either is crossfaded in.
		targetAnimation.Stop();
		UnityEngine.AnimationState walkState = targetAnimation[walkAniName];
		walkState.speed = walkAniSpeed;
		walkState.wrapMode = UnityEngine.WrapMode.Loop;
		UnityEngine.AnimationState idleState = targetAnimation[idleAniName];
		idleState.speed = idleAniSpeed;
		idleState.wrapMode = UnityEngine.WrapMode.Loop;
	}

	public int GetNextWP()
	{
		// Past the last index a looping path wraps to 0. A non-looping path also returns 0, but
		// Destroy acts only after the current frame, so this step still finishes with index 0.
		if (curWP + 1 >= children.Length)
		{
			if (!loopPath)
			{
				UnityEngine.Vector3 eulerAngles = target.transform.eulerAngles;
				eulerAngles.x = 0;
				target.transform.eulerAngles = eulerAngles;
				AnimationIdle();

				if (delPathFinderOnEnd)
				{
					UnityEngine.Object.Destroy(target);
				}
				UnityEngine.Object.Destroy(gameObject);
			}
			return 0;
		}
		return curWP + 1;
	}

	public void InitChildren()
	{
		// The array is sized by childCount, and slot i is filled only if a child named Waypoint
		// plus i exists; a missing name leaves that slot null and logs a message.
		children = new UnityEngine.Transform[transform.childCount];
		int i = 0;
		while (i < transform.childCount)
		{
			if (transform.FindChild(Boo.Lang.Runtime.RuntimeServices.op_Addition("Waypoint", i)) != null)
			{
				children[i] = transform.FindChild(Boo.Lang.Runtime.RuntimeServices.op_Addition("Waypoint", i));
			}
			else
			{
				UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Child Waypoint", i), " not found."));
			}
			i++;
		}
	}

	public void OnDrawGizmos()
	{
		// Rebuilt on every gizmo pass so the editor shows the current children; a null slot throws
		// on its position and the empty catch stops the remaining icons.
		InitChildren();
		try
		{
			if (children.Length > 0)
			{
				int index = 0;
				UnityEngine.Transform[] wayPoints = children;
				int count = wayPoints.Length;
				while (index < count)
				{
					UnityEngine.Gizmos.DrawIcon(wayPoints[index].position, "waypoint.png");
					index++;
				}
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void Go()
	{
		// Go and Freeze act only on a real change of run, so repeated calls do not restart the
		// crossfade.
		if (run)
		{
			return;
		}
		AnimationRun();
		run = true;
	}

	public void Freeze()
	{
		if (!run)
		{
			return;
		}
		AnimationIdle();
		run = false;
	}

	public void Main()
	{
	}
}
