/*
 * Moves a referee around the field and plays a whistle jump. While idle, Update keeps a target
 * point on a circle of radius distToCenter around the world origin, rotated 140 degrees from the
 * ball's ground position. It walks there or stands and faces the ball. Whistle sets a flag that
 * makes Update run one sine-shaped jump while turning around, then clear the flag. LateUpdate
 * attaches the shadow, whistle and cloth to the final pose.
 */
using UnityEngine;

[System.Serializable]
public class RefereeBlob : MonoBehaviour  {

	public GameObject whistlePrefab;
	public GameObject clothPrefab;
	
	public float distToCenter  = 12.0f;
	public float reachedTargetPointDist = 2.0f;
	public float speed = 6.0f;

	private Transform whistle;
	private Transform cloth;
	private Transform shadowPlane;

	
    public string runAni = "run";
    public string jumpAni = "jump";
    
    private CharacterController controller;
    
    private float rotateSpeed = 360.0f;
 
 	
 	private bool whistleFlag = false;
    private float jumpHeight = 2;
    private float jumpDur = 0.9f;
    private float curJumpProgress = 0.0f;
    
    public void Start () {
    	shadowPlane = transform.Find("shadowPlane");  
		// Detached so that LateUpdate alone places the shadow.
		shadowPlane.parent = null;
    	controller = GetComponent<CharacterController>();
    	
    	GameObject obj = (GameObject)Instantiate(whistlePrefab); 
    	if(obj)
			whistle = obj.transform;

    	obj = (GameObject)Instantiate(clothPrefab); 
    	if(obj)
			cloth = obj.transform;
    }

    public void Update () {
        var dt = Time.deltaTime;
        

        if(!Global.football)
        	return;

		//stand on the center of the center line and look at the ball
		if(!whistleFlag)
		{
			var myPos = transform.position;
			var ballPos = Global.football.position;
			ballPos.y = 0;
				
			var dirQuat = Quaternion.Euler(0, 140, 0);
			// Rotates the ball's ground position by 140 degrees around the origin and rescales it
			// to 12 units. A ball anywhere along one direction gives the same target.
			var targetPos = (dirQuat * ballPos).normalized * distToCenter;
			
			
			var distToTarget = myPos - targetPos;
			var distToBall = ballPos - myPos;
			
			Quaternion lookDir;
			// Walks only when more than reachedTargetPointDist from the target, when the ball is
			// not exactly at the origin (which would make the target zero), and when the ball is
			// within distToCenter of the referee.
			if(distToTarget.sqrMagnitude > reachedTargetPointDist * reachedTargetPointDist && ballPos != Vector3.zero && distToBall.sqrMagnitude < distToCenter * distToCenter)
			{				
			    var tarDir = Quaternion.LookRotation(targetPos - myPos);
			    Util.YSmoothRotate(rotateSpeed, transform, tarDir.eulerAngles.y);
				
				// Moves along the smoothed facing direction, so the path curves toward the target.
				// The downward term keeps the controller grounded.
				controller.Move(transform.forward * speed * dt  +  Vector3.up * -9.81f * dt);
				
				if(!animation.isPlaying)
					animation.CrossFade(runAni, 0.3f);
				
			}
			else
			{
				//look at the ball
			    lookDir = Quaternion.LookRotation(distToBall);
			    Util.YSmoothRotate(rotateSpeed, transform, lookDir.eulerAngles.y);
			    
			    if(animation.isPlaying)
			    {
					animation.Stop();
					gameObject.SampleAnimation(animation[runAni].clip, 0);
				}
			}
		}
		else
		{
			//do whistle jumps...
			Quaternion backDir;
	   	
	    	// The goal is recomputed from the current facing every frame, so the referee keeps
	    	// turning for the whole jump.
	    	backDir = Quaternion.LookRotation(-transform.forward);
			Util.YSmoothRotate(rotateSpeed, transform, backDir.eulerAngles.y);

			if(curJumpProgress == 0.0f)
			{
				animation.Stop();
				animation.CrossFade(jumpAni, 0);
			}
			
			//do jump
			curJumpProgress += dt;
			if(curJumpProgress > jumpDur)
				curJumpProgress = jumpDur;
				
			// The index goes from 0 to 180 over the 0.9-second jump and is scaled to a height of
			// 2.
			var newPosY = FastSinTable.sinTable[checked((int)(curJumpProgress/jumpDur * 180.0f))] * jumpHeight;
			transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);

			//done jump
			if(curJumpProgress == jumpDur)
			{
				
				curJumpProgress = 0.0f;
				// Clearing the flag returns the referee to following the ball on the next frame.
				whistleFlag = false;
				
				//stop jump ani
				animation.Stop();
				gameObject.SampleAnimation(animation[runAni].clip, 0);
			}
		}
		
		
    }
    
    public void Whistle()
    {
    	audio.Play();
    	whistleFlag = true;
    }
    
    public void LateUpdate()
    {
    	var pos = transform.position;
    	var rot = transform.rotation;
    
		//update shadow
    	shadowPlane.position = pos;
    	var border = 0.02f;
    	shadowPlane.position = new Vector3(shadowPlane.position.x, border, shadowPlane.position.z);

		//set gadgets
    	whistle.position = pos;
    	whistle.rotation = rot;
    	
    	if(curJumpProgress != 0.0f)
	    	pos += Vector3.up * 0.1f;
    	cloth.position = pos;
    	cloth.rotation = rot;
    }

}
