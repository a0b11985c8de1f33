using UnityEngine;

[System.Serializable]
public class GoalKeeper : MonoBehaviour {
	
	private bool isLeftGoalKeeper;
	public float speed = 5.0f;
	
    public float ballJumpDist = 5.0f;
    public float ballKickDist = 1.6f;
    public float jumpHeight = 2.5f;
    public float jumpDur = 1.8f;
    public float shootForce = 400.0f;
    public GameObject hat;
    public float goalLineRunRange = 3.2f;
    public float comeOutDist = 1.0f; //how far out of the goal the keeper comes to kick the ball
    public float jumpOnBallY = 2.4f;
    public float inAirMovementSpeed = 0.8f; //this is how fast the keeper moves while jumping
    
    private Transform myHat;
    private Transform head;
    private bool isFootballTooFarAway = false;
    private float ballMaxDist = 25.0f;
    private bool jumpFlag = false;
    private float curJumpProgress = 0f;
    private Transform shadowPlane;
    private float maxBallVel = 9.5f;
    
    public string runAni = "run";
    public string jumpAni = "jump";
    public string shootAni = "shoot";
    
    private float lastShotTime;
 
    private float rotateSpeed = 360.0f;
 

    private float startYrot;   
    private Vector3 startForward;
    private Vector3 startPosition;
	
    public void Start() {    
    	head = transform.Find("spine/back/neck/head");
    	shadowPlane = transform.Find("shadowPlane");  
		// Unparented so the shadow keeps a fixed height instead of rising and turning with the
		// keeper; LateUpdate moves it each frame.
		shadowPlane.parent = null;
		
    	startYrot = transform.rotation.eulerAngles.y;
    	startForward = transform.forward;
    	startPosition = transform.position;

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
    	// Measured from a point 0.4 above the feet, so a ball at that height counts as level and
    	// the look rotation stays mostly flat.
    	var footballFlatPos = Global.football.position - (myPos + Vector3.up * 0.4f);
    	var distToBallSqr = footballFlatPos.sqrMagnitude;
        isFootballTooFarAway = distToBallSqr > ballMaxDist * ballMaxDist;
    	
    	//run    	
    	if(!isFootballTooFarAway)
    	{
    		//position target
    		var targetPos = ballPos;
    		float posZ;
    		
    		//position target
	   		//when the ball's moving away, a little bit of the difference between that and the goalie's start position is taken 
	   		if(Vector3.Dot(transform.forward, Global.ballVelocity.normalized) < -0.8f)
	   		{	var normalBallVel = Global.ballVelocity.normalized;
	   			// Only counts when the ball heads back towards the keeper's own side: factor is
	   			// the negated dot, so 0 for any ball moving away from the goal, up to 1 straight
	   			// back.
	   			var factor = Mathf.Clamp(Vector3.Dot(startForward, normalBallVel), -1.0f, 0.0f) * -1.0f;
	   			// Remaps 0.75..1 to 0..0.5, so only near head-on balls shift the target. Example:
	   			// factor 0.9 becomes 0.3.
	   			if(factor > 0.75f)
	   				factor = (factor - 0.75f) * 2f;
	   			else
	   				factor = 0.0f;
	   			
	   			
				// Adds half the velocity offset to the ball's z, so the keeper aims a little
				// towards where the ball is heading rather than where it is.
				posZ = targetPos.z + (Global.ballVelocity * factor).z * 0.5f; 
	   		}
	   		else
	   			posZ = targetPos.z; 
    		        	    	
    		var newPosZ = Mathf.Clamp(posZ, -goalLineRunRange, goalLineRunRange);
    		
    		var totalMoveDist = speed * dt;
    		if(jumpFlag)
    			totalMoveDist *= inAirMovementSpeed;
    		
    		//is the animation not playing and done walking to the intended position ? 
    		if(!animation.isPlaying && !jumpFlag)
    		{
    			// Snaps to the first frame of the run clip when within 0.1 of the target, so a
    			// standing keeper keeps the run pose instead of idling.
    			if(!Util.IsQuite(transform.position.z, newPosZ, 0.1f))
    				animation.CrossFade(runAni, 0.3f);
    			else
    			{
    				//stop animation and stay in running pose
    				animation.Stop();
    				gameObject.SampleAnimation(animation[runAni].clip, 0);
    			}
    		}    		
    		
    		//update movement
    		if(myPos.z < newPosZ)
    		{
    			// Steps never overshoot the target z; the last step lands exactly on it.
    			if(myPos.z + totalMoveDist < newPosZ)
    				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + totalMoveDist);
    			else
    				transform.position = new Vector3(transform.position.x, transform.position.y, newPosZ);
    		}
    		else if(myPos.z > newPosZ)
    		{
    			if(myPos.z - totalMoveDist > newPosZ)
    				transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - totalMoveDist);
    			else
    				transform.position = new Vector3(transform.position.x, transform.position.y, newPosZ);
    		}
     		
     		//come out a bit
    		var comeoutVal = 1.0f - Mathf.Abs(transform.position.z)/goalLineRunRange;
    		// Largest at the goal centre (z 0) and zero at either end of the run range. It is
    		// squared below, so with comeOutDist 1 the keeper steps out at most 1 unit.
    		var comeout = comeoutVal * comeOutDist;
    		
    		// The left keeper steps out towards +x and the right one towards -x, each towards the
    		// pitch.
    		if(isLeftGoalKeeper)
    			transform.position = new Vector3(startPosition.x + comeout * comeout, transform.position.y, transform.position.z);
    		else
    			transform.position = new Vector3(startPosition.x - comeout * comeout, transform.position.y, transform.position.z);
    	    	
	    	//look target
	    	var tarDir = Quaternion.LookRotation(footballFlatPos);
			Util.YSmoothRotate(rotateSpeed, transform, tarDir.eulerAngles.y);
			 
			//if the ball is close, kick
	    	if(distToBallSqr < ballJumpDist * ballJumpDist)
	    	{
				if(distToBallSqr < ballKickDist * ballKickDist && Global.ballVelocity.sqrMagnitude < maxBallVel * maxBallVel)
				{
					// Only the server applies kicks, so the ball's physics has one source. The 0.5
					// s gap stops the same contact kicking again on the next frames.
					if(Time.time > lastShotTime + 0.5f && Network.isServer)
					{
						animation.CrossFade(shootAni, 0.3f);
						//shoot it in a direction that's not exactly backwards
												
						Vector3 dir;
						
						// When facing back towards its own goal, the keeper kicks sideways along
						// whichever side vector points more upfield, so the ball never goes
						// straight into the net.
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
						
						
						// Most of the incoming motion is removed first, so the kick direction wins
						// over the ball's old velocity.
						Global.football.rigidbody.velocity = Global.football.rigidbody.velocity * 0.2f;
						Global.football.rigidbody.angularVelocity = Global.football.rigidbody.angularVelocity * 0.2f;
						Global.football.rigidbody.AddForce(dir * (shootForce + RandomInt.Range(0, 150)));
		
						lastShotTime = Time.time;
					}
				}
				else
				{
					//if the ball is high and too far away to kick, you can jump for it
					if(Global.football.position.y > jumpOnBallY)
						jumpFlag = true;
				}
			}
			
			
		} //check for football too far away 
		//ball too far away, turn back to the start rotation
		else
    	{
    		Util.YSmoothRotate(rotateSpeed, transform, startYrot);

			//stop animation and stay in running pose
			animation.Stop();
			gameObject.SampleAnimation(animation[runAni].clip, 0);
    	}
 		
    	
    	//jumping? 
    	//(this happens after the movement and looking so that it has priority)
    	if(jumpFlag || curJumpProgress > 0)
    	{	
			// Progress 0 marks the first jump frame; the clip restarts only then.
			if(curJumpProgress == 0.0f)
			{
				animation.Stop();
				animation.CrossFade(jumpAni, 0);
			}
			
			//do jump
			curJumpProgress += dt;
			// Clamping makes the end test below hit exactly jumpDur, and it keeps the table index
			// at 180 or less.
			if(curJumpProgress > jumpDur)
				curJumpProgress = jumpDur;
				
			// The index runs 0..180 over the jump, so the height follows a half sine arc from the
			// ground up to jumpHeight and back.
			var newPosY = FastSinTable.sinTable[checked((int)(curJumpProgress/jumpDur * 180.0f))] * jumpHeight;
			transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);

			//done jump
			if(curJumpProgress == jumpDur)
			{
				curJumpProgress = 0.0f;
				jumpFlag = false;
				
				
				//stop jump ani
				animation.Stop();
				gameObject.SampleAnimation(animation[runAni].clip, 0);
			}
    	}
    
    }
    
    public void LateUpdate()
    {
    	//update shadow
    	shadowPlane.position = transform.position;
    	var border = 0.1f;
    	shadowPlane.position = new Vector3(shadowPlane.position.x, border, shadowPlane.position.z);

    	// The hat is a separate object and follows the head each frame after animation has moved
    	// it.
    	myHat.position = head.position - Vector3.up * 0.5f;
    	myHat.rotation = head.rotation;
    }
}
