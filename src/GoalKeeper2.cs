/*
 * Drives a goalkeeper each frame from the shared football state. Update first picks a target
 * point: where a hard shot will cross the keeper's line, a spot near the ball when it is close to
 * goal, a goal-line z that shrinks toward the middle as the ball moves away, or the start spot. It
 * then handles kicking, jumping, moving and turning, in that order. Kicks and the random behaviour
 * changes run only on the network server, and the changed values reach other peers through
 * SyncGoalKeeperBehaviour. LateUpdate then places the detached shadow and the spawned hat after
 * the body has moved.
 */
using UnityEngine;

[System.Serializable]
public class GoalKeeper2 : MonoBehaviour {
	
	private bool isLeftGoalKeeper; 
	
	public float speed = 5.0f;
	private float startSpeed;
	
    public float ballJumpDist = 5.0f;
    public float ballKickDist = 1.6f;
    public float jumpHeight = 2.5f;
    public float jumpDur = 1.8f;
    
    public float comeOutDist = 6.0f; //how far out of the goal the keeper comes to kick the ball
    
    public float shootForce = 400.0f;
    public GameObject hat;
    public float goalLineRunRange = 3.2f;
    public float jumpOnBallY = 2.4f;
    public float inAirMovementSpeed = 0.8f; //this is how fast the keeper moves while jumping
    
    /// <summary>
    /// Inspector values are captured in Start, and each random change is drawn around them, so
    /// repeated changes never compound.
    /// </summary>
    private float startJumpOnBallY;
    private float startComeOutDist;
    private float startShootForce;
    /// <summary>
    /// Time after which the server next draws new behaviour values. Starting at zero makes the
    /// first server Update draw them at once.
    /// </summary>
    private float updateRandomBehaviourTime = 0.0f;
    private float RandomBehaviourChangeIntervall = 20.0f;
    
    private Transform myHat;
    private Transform head;
    private float ballMaxDist = 25.0f;
    private float curJumpProgress = 0.0f;
    private Transform shadowPlane;
    private float maxBallVelToShoot = 9;
    private float hardShotVelocity = 6;
    private Vector3 lastBallShootDir;
    private Vector3 ballShootDir;
    /// <summary>
    /// Expected crossing point of the current shot. x and y keep the start position, and only z is
    /// overwritten.
    /// </summary>
    private Vector3 ballGoalImpactPoint;
    
    
    
    private CharacterController controller;
    
    public string runAni = "run";
    public string jumpAni = "jump";
    public string shootAni = "shoot";
    
    private float lastShotTime;
 
    private float rotateSpeed = 360.0f;
 

    private float startYrot;   
    private Vector3 startForward;
    private Vector3 startPosition;
	
    public void Start() {   
    	startSpeed = speed;
    	startJumpOnBallY = jumpOnBallY;
    	startComeOutDist = comeOutDist;
    	startShootForce = shootForce;
    	
    	controller = GetComponent<CharacterController>();
    	 
    	head = transform.Find("spine/back/neck/head");
    	shadowPlane = transform.Find("shadowPlane");  
		// Detaching the shadow keeps it from inheriting jumps and turns; LateUpdate places it
		// every frame.
		shadowPlane.parent = null;

    	startYrot = transform.rotation.eulerAngles.y;
    	startForward = transform.forward;
    	startPosition = transform.position;
    	ballGoalImpactPoint = startPosition;
    	

    	GameObject obj = (GameObject)Instantiate(hat); 
    	if(obj)
			myHat = obj.transform;
			
		isLeftGoalKeeper = transform.position.x < 0;
    }
 
    public void Update () {  
    	if(Global.football == null)
    		return;
    		
    	var dt = Time.deltaTime;
    	
    	var myPos = transform.position;
    	var ballPos = Global.football.position;
    	var distBallMagnitude = (ballPos - myPos).sqrMagnitude;
    	// Squared test: the ball is close within 200 units. Beyond that the keeper neither moves
    	// nor faces the ball.
    	var isFootballClose = distBallMagnitude < 200 * 200; //distance to check if the ball could be skimming the goal line
    	
    	// Offset from the ball to the keeper's start spot. Both range checks measure from the
    	// start spot, not from the current position.
    	var flatDistBallMagnitude = startPosition - ballPos;
    	var distGoalToBallMagnitude = flatDistBallMagnitude.sqrMagnitude;
    	var isWithinCenterCircle = distGoalToBallMagnitude < ballMaxDist * ballMaxDist;
    	var isWithinComeoutRange = distGoalToBallMagnitude < comeOutDist * comeOutDist;
    	
    	var ballVel = Global.ballVelocity;
    	var targetPos = myPos;
    	
		// The come-out range is checked before the 25-unit circle, so the circle branch only
		// covers the ring outside comeOutDist. A shot means the ball is faster than
		// hardShotVelocity and heads back toward the start spot. Because the offset is not
		// normalized, the dot test compares its length along the ball's path with 0.5 units.
		if(isWithinComeoutRange)
		{
			//shot at goal?
			if(Global.ballVelocity.sqrMagnitude > hardShotVelocity * hardShotVelocity && Vector3.Dot(flatDistBallMagnitude, ballVel.normalized) > 0.5f)
			{
				//do intersection calculation only once per shot!
				ballShootDir = ballVel;
				ballShootDir.y = 0.0f;
				ballShootDir = ballShootDir.normalized;
				
				if(lastBallShootDir != ballShootDir)
				{	
					lastBallShootDir = ballShootDir;								
					// Intersects the line through the start spot along world forward with the
					// ball's current path. Only the z of the result is used.
					var point = Util.GetPointOfIntersection2D(startPosition, startPosition + Vector3.forward, ballPos, ballPos + ballVel);
					
					// Keeps the dive target inside the goal width. With goalLineRunRange 3.2, a
					// crossing at z 5 becomes 3.2.
					ballGoalImpactPoint.z = Mathf.Clamp(point.z, -goalLineRunRange, goalLineRunRange);
				}

								
				targetPos = ballGoalImpactPoint;
			}
			else //move towards the ball
			{
				var resultPoint = ballPos;
				resultPoint.y = 0;

				// Target is 70% of the way from the keeper to the ball on the ground. Keeper at z
				// 0 and ball at z 10 gives z 7.
				targetPos = resultPoint + (myPos - resultPoint) * 0.3f;
			}
		}
		else if(isWithinCenterCircle)
		{
			//move on goal line according to ball position
			targetPos = startPosition; //keep x position
			// Shifts the target toward the centre as the ball gets farther away. Ball z 4 at
			// squared distance 100 gives 4 * (1 - 100/625) = 3.36, which is then clamped to 3.2.
			var posZ = ballPos.z * (1.0f - distGoalToBallMagnitude / (ballMaxDist * ballMaxDist));

			targetPos.z = Mathf.Clamp(posZ, -goalLineRunRange, goalLineRunRange);
		}
		else
		{
			//fixed position
			targetPos = startPosition;
		}
			
			
    	// Units per second; it is scaled by dt below and reduced during a jump.
    	var totalMoveDist = speed;
    	
    	//too close, kick it!
    	var flatDistBallMagSqr = (myPos - ballPos).sqrMagnitude;
    	// Recomputed every frame. A jump that has started keeps going through curJumpProgress
    	// instead.
    	var jumpFlag = false;
    	if(flatDistBallMagSqr < ballJumpDist * ballJumpDist)
	    {
			if(flatDistBallMagSqr < ballKickDist * ballKickDist && ballVel.sqrMagnitude < maxBallVelToShoot * maxBallVelToShoot)
			{
				// Half-second cooldown, server only, and no kick while airborne.
				if(Time.time > lastShotTime + 0.5f && Network.isServer && curJumpProgress == 0)
				{
					animation.CrossFade(shootAni, 0.3f);
					//shoot it in a direction that's not exactly backwards
											
					Vector3 dir;
					
					// If the keeper faces away from its start direction, it kicks sideways,
					// choosing the side vector that points along startForward. Otherwise it kicks
					// forward, lifted by 0.4 to 1.2 upward before normalizing.
					if(Vector3.Dot(startForward, transform.forward) < 0)
					{
						if(Vector3.Dot(startForward, transform.right) > 0)
							dir = transform.right;
						else
							dir = transform.right * -1.0f;
					}
					else
					{
						dir = (transform.forward + Vector3.up * RandomInt.Range(0.4f, 1.2f));
						dir = dir.normalized;
					}
					
					
					// Damps the ball to 20% of its motion so the added force mostly sets the new
					// direction.
					Global.football.rigidbody.velocity = Global.football.rigidbody.velocity * 0.2f;
					Global.football.rigidbody.angularVelocity = Global.football.rigidbody.angularVelocity * 0.2f;
					Global.football.rigidbody.AddForce(dir * (shootForce + RandomInt.Range(0, 150)));
	
					lastShotTime = Time.time;
				}
			}
			else
			{
				//if the ball is high and too far away to kick, you can jump for it
				if(ballPos.y > jumpOnBallY)
					jumpFlag = true;
			}
		}
		
		//jumping? 
    	//(this happens after the movement and looking so that it has priority)
    	if(jumpFlag || curJumpProgress > 0)
    	{	
			// The keeper moves slower while airborne: 0.8 of speed by default.
			totalMoveDist = speed * inAirMovementSpeed;
    		
    		if(curJumpProgress == 0.0f)
			{
				animation.Stop();
				animation.CrossFade(jumpAni, 0);
			}
			
			//do jump
			curJumpProgress += dt;
			// Clamping makes the equality test below hold on the last jump frame.
			if(curJumpProgress > jumpDur)
				curJumpProgress = jumpDur;
				
			// The index runs from 0 at takeoff to 180 when progress reaches jumpDur. At 0.9 of 1.8
			// seconds it is 90.
			var newPosY = FastSinTable.sinTable[checked((int)(curJumpProgress/jumpDur * 180.0f))] * jumpHeight;
			transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);

			//done jump
			if(curJumpProgress == jumpDur)
			{
				//reset y
				transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
			
				curJumpProgress = 0.0f;
				jumpFlag = false;
				
				//stop jump ani
				animation.Stop();
				gameObject.SampleAnimation(animation[runAni].clip, 0);
			}
    	}
		
		//don't move up or down
		targetPos.y = myPos.y;
    	
		// Distance allowed this frame.
		var totalDist = totalMoveDist * dt;
		var dif = targetPos - myPos;
		
		//if difference between position and target is small, snap to prevent shaking
		if(dif.sqrMagnitude != 0 && isFootballClose)
		{			
			// When the remaining gap is shorter than one step, x and z are set directly so the
			// keeper does not overshoot and jitter. Otherwise the CharacterController moves it one
			// step along the gap, plus a downward term of 9.81 * dt.
			if(dif.sqrMagnitude < totalDist * totalDist)
			{
		    	transform.position = new Vector3(targetPos.x, transform.position.y, transform.position.z);
		    	transform.position = new Vector3(transform.position.x, transform.position.y, targetPos.z);
		    }
		    else
		    {
		    	//apply gravity
				controller.Move(dif.normalized * totalDist  +  Vector3.up * -9.81f * dt);
				if(!animation.isPlaying)
					animation.CrossFade(runAni, 0.3f);
			}

		}
		else if(animation.IsPlaying(runAni))
		{	
			//stop animation and stay in running pose
			animation.Stop();
			// Freezes the body on the first frame of the run clip.
			gameObject.SampleAnimation(animation[runAni].clip, 0);
		}
		
		//look
	   	var lookTarget = ballPos - myPos;
    	
    	// When the ball is far away, the keeper faces the world origin.
    	if(!isFootballClose)
    		lookTarget = -myPos;
    		
	   	var tarDir = Quaternion.LookRotation(lookTarget);
		// Only the yaw of the look direction is applied.
		Util.YSmoothRotate(rotateSpeed, transform, tarDir.eulerAngles.y);


		//add a little bit randomness to the keeper's behaviour
		if(Time.time > updateRandomBehaviourTime && Network.isServer)
		{ 
			// Speed varies by ±10%, the jump height threshold by ±15%, and the come-out distance
			// and shot force by ±20%, each around its start value.
			speed = RandomInt.Range(startSpeed * 0.9f, startSpeed * 1.1f); 
			jumpOnBallY = RandomInt.Range(startJumpOnBallY * 0.85f, startJumpOnBallY * 1.15f); 
			comeOutDist = RandomInt.Range(startComeOutDist * 0.8f, startComeOutDist * 1.2f); 
			shootForce = RandomInt.Range(startShootForce * 0.8f, startShootForce * 1.2f); 
			// Also sends the server's position, so clients snap back into sync.
			networkView.RPC("SyncGoalKeeperBehaviour", RPCMode.Others, myPos, speed, jumpOnBallY, comeOutDist, shootForce);
			// The next change comes after 10 to 30 seconds with the default interval of 20.
			updateRandomBehaviourTime = Time.time + RandomInt.Range(RandomBehaviourChangeIntervall * 0.5f, RandomBehaviourChangeIntervall * 1.5f); 
		}
    }
    
    [RPC]
    public void SyncGoalKeeperBehaviour(Vector3 pos, float pSpeed, float pJumpOnY, float pComeOutDist, float pShootForce)
    {
    	// Runs on the receiving peers and overwrites their local position and behaviour values
    	// with the server's.
    	transform.position = pos;
    	speed = pSpeed;
    	jumpOnBallY = pJumpOnY;
    	comeOutDist = pComeOutDist;
    	shootForce = pShootForce;
    }
    
    public void LateUpdate()
    {
    	//update shadow
    	shadowPlane.position = transform.position;
    	var border = 0.1f;
    	// The shadow follows x and z but stays 0.1 above the ground, even during jumps.
    	shadowPlane.position = new Vector3(shadowPlane.position.x, border, shadowPlane.position.z);

    	// The hat is set after animation so it follows this frame's head pose, 0.5 below the head.
    	myHat.position = head.position - Vector3.up * 0.5f;
    	myHat.rotation = head.rotation;
    }
}
