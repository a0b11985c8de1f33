/*
 * Circles a CharacterController around the world origin and fires balls toward it. Start must
 * cache the controller before Update can move it, and Jump pauses or resumes the motion.
 */
using UnityEngine;


[System.Serializable]
public class GoRound : MonoBehaviour {
    public GameObject rigidBodyBall;
 	private bool move= true;
    private float progressVal = 0;
    private CharacterController charCon;
    
	public void Start () {
    	charCon = (CharacterController) GetComponent(typeof(CharacterController));
	}
	
	public void Update () {
    	
    	if(Input.GetButtonDown("Jump")) {move = !move;	}
    	if(move){
    		// Facing the origin, then moving along transform.right at 2 units per second, traces a
    		// circle around it.
    		var moveDirection= -9.81f * Vector3.up  * Time.deltaTime;
     		transform.LookAt(Vector3.zero);
     		charCon.Move( transform.right * Time.deltaTime * 2 + moveDirection);
     }   	
     
     if(Input.GetButtonDown("Fire1")) {
     		GameObject ball=  Instantiate(rigidBodyBall, this.transform.position, Quaternion.identity) as GameObject;
     		// The force is 100 times the vector to the origin, so balls fired from farther out are
     		// pushed harder.
     		ball.rigidbody.AddForce(-this.transform.position *100);
     }   	      
  }    

    public void Main() {
    }
}
