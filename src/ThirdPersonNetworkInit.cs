/*
 * When a networked object is instantiated, the owner's copy becomes the main camera's target
 * without interpolation. Copies owned by other peers get a "Remote" suffix and interpolate their
 * transforms.
 */
using UnityEngine;

[System.Serializable]
public class ThirdPersonNetworkInit : MonoBehaviour
{
	public void OnNetworkInstantiate (NetworkMessageInfo msg)
	{
		if (networkView.isMine)
		{
			Camera.main.SendMessage("SetTarget", transform);
			((Behaviour) GetComponent("NetworkInterpolatedTransform")).enabled = false;
		}
		
		else 
		{
			name = name + "Remote";
			((Behaviour) GetComponent("NetworkInterpolatedTransform")).enabled = true;
		}
	}
	
	public void Main ()
	{
	}
}
