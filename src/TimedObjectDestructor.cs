/*
 * Destroys its game object timeOut seconds after Awake. When detachChildren is set, it first
 * detaches the children so they stay in the scene.
 */
using UnityEngine;

[System.Serializable]
public class TimedObjectDestructor : MonoBehaviour
{
	#region Variables
	public float timeOut = 1.0f;
	public bool detachChildren = false;
	#endregion

	#region Function
	void Awake()	
	{
		Invoke("DestroyNow", timeOut);
	}

	void DestroyNow()
	{
		if (detachChildren) 
		{
			transform.DetachChildren();
		}
		DestroyObject(gameObject);
	}
	#endregion
}
