/*
 * Reports a goal once when the football enters this trigger, on the server only. It sends
 * GoalMessage upwards with isLeftGoal, then stays disarmed until ActivateGoalTrigger is called.
 */
using System;

[System.Serializable]
public class GoalTrigger : UnityEngine.MonoBehaviour
{
	public bool isLeftGoal = true;

	private bool activated = true;

	public GoalTrigger()
	{
	}

	public void Start()
	{
		if (!UnityEngine.Network.isServer)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void OnTriggerEnter(UnityEngine.Collider col)
	{
		if (activated && Global.football != null && col.transform == Global.football)
		{
			SendMessageUpwards("GoalMessage", isLeftGoal);
			activated = false;
		}
	}

	public void ActivateGoalTrigger()
	{
		activated = true;
	}

	public void Main()
	{
	}
}
