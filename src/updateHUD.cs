/*
 * Shows the local player's fitness as a bar whose height follows Global.playerFitness. The bar is
 * visible only while the player is on team A or B. A dedicated server removes the HUD in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class updateHUD : MonoBehaviour
{
	private GUITexture fitnessBar;
	private float fitnessValue;
	private bool fitnessHudActive;
	private Transform fitnessHud;
	private Transform fitnessHudBG;
	public updateHUD()
	{
		// Starts at -1 so the first Update normally sets the bar.
		fitnessValue = -1f;
		fitnessHudActive = false;
	}

	public void Start()
	{
		if (MasterServer.dedicatedServer)
		{
			Destroy(gameObject);
		}
		else
		{
			fitnessHud = transform.Find("fitnessBar");
			fitnessHudBG = transform.Find("fitnessBarBack");
			fitnessBar = (GUITexture)fitnessHud.GetComponent(typeof(GUITexture));
			fitnessHud.gameObject.active = false;
			fitnessHudBG.gameObject.active = false;
		}
	}

	public void Update()
	{
		if (fitnessValue != Global.playerFitness)
		{
			fitnessValue = Global.playerFitness;
			SetPercent(fitnessBar, fitnessValue);
		}
		// fitnessHudActive makes showing and hiding happen once per change rather than every
		// frame.
		if (Global.myPlayer != null)
		if (Global.myPlayer.team == eTeamID.spectator || Global.myPlayer.team == eTeamID.noTeam)
		if (fitnessHudActive)
		{
			fitnessHudActive = false;
			fitnessHud.gameObject.active = false;
			fitnessHudBG.gameObject.active = false;
			return;
		}
		if (Global.myPlayer != null)
		if (Global.myPlayer.team == eTeamID.teamA || Global.myPlayer.team == eTeamID.teamB)
		if (!fitnessHudActive)
		{
			fitnessHudActive = true;
			fitnessHud.gameObject.active = true;
			fitnessHudBG.gameObject.active = true;
		}
	}

	/// <summary>
	/// The height is 2 pixels per percent, so 75 gives 150 pixels. Negative values are drawn as 0.
	/// </summary>
	public void SetPercent(GUITexture gui, float percent)
	{
		if (percent < 0)
		{
			percent = 0;
		}
		
		int height = (int)(200f * percent * 0.01f);
		
		Rect rect = gui.pixelInset;
		rect.height = height;

		gui.pixelInset = rect;
	}

	public void Main()
	{

	}
}
