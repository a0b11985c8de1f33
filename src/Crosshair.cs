/*
 * Moves this object to the point where a ray from the main camera through the pointer hits layer
 * 11, for players on team A or B. Mouse movement sets the pointer, and the right stick nudges it
 * from there.
 */
using UnityEngine;
using System;

[Serializable]
public class Crosshair : MonoBehaviour {
	private int layerMask;
	private Vector3 combinedMousePos;
	private Vector3 lastMousePos;

	public Crosshair()
	{
		// Only colliders on layer 11 are hit by the raycast.
		layerMask = 1 << 11;
	}

	public void Update () {
		if (Global.showIngameMenu || (Global.myPlayer == null)) return;
		// Players on neither team get the crosshair parked at height -1000, out of view.
		if ((Global.myPlayer.team != eTeamID.teamA) && (Global.myPlayer.team != eTeamID.teamB))
		{
			float tempY = -1000f;
			Vector3 tempPos = transform.position;
			tempPos.y = tempY;
			transform.position = tempPos;
		}
		else
		{
			// Moving the mouse resets the pointer to the mouse. Full stick deflection then adds
			// 500 pixels per second on top.
			if (lastMousePos != Input.mousePosition) combinedMousePos = lastMousePos = Input.mousePosition;
			combinedMousePos.x += Input.GetAxis("Stick2 Y") * -1f * Time.deltaTime * 500;								// right stick - x-axis
			combinedMousePos.y += Input.GetAxis("Stick2 X") * -1f * Time.deltaTime * 500;								// right stick - y-axis
			RaycastHit hitInfo = new RaycastHit();
			if (Physics.Raycast(Camera.main.ScreenPointToRay(combinedMousePos), out hitInfo, 100, layerMask))
			{
				transform.position = hitInfo.point;
				// The hit point is pinned to height 0.1, just above the ground.
				float tempY = (float) 0.1f;
				Vector3 tempPos = transform.position;
				tempPos.y = tempY;
				transform.position = tempPos;
			}
		}
	}
	
	public void Main(){}
}
