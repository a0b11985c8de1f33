/*
 * Numbers team membership: noTeam is zero, then spectator and two teams.
 */
using System;

[System.Serializable]
public enum eTeamID
{
	noTeam = 0,
	spectator = 1,
	teamA = 2,
	teamB = 3,
}
