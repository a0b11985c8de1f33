/*
 * Runs the match clock, score text and kickoff cycle, with the server deciding. GoalMessage builds
 * a scorer line, applies OnGoal here and on the other peers, and schedules a kickoff. The server's
 * Update later starts KickOff and resets players everywhere. Update also advances the clock and
 * rebuilds the score text when the goal total changes. On the server it ends the game once regular
 * plus added time has passed with the ball near the middle.
 */
using UnityEngine;

using System.Collections;

using Boo.Lang.Runtime;

using System;

[Serializable]

public class Referee : MonoBehaviour

{
	public float timeToKickOff;
	public float dedServerTimeToRestart;
	public GUIText refereeText;
	public RefereeBlob refAI;
	public float endGameDist;
	public float zRandomDistOnKickoff;
	public float distFromMiddleLine;
	private CamFollow maincamScript;
	private float overTimeMinutesPerGoal;
	private float additionalTime;
	private int curMinute;
	private bool stopTimerFlag;
	private string teamAString;
	private string teamBString;
	private string hudScoreText;
	private double nextKickOffTime;
	private eTeamID whoShotLastGoal;
	private int goals;
	public Referee()
	{
		this.timeToKickOff = 2f;
		this.dedServerTimeToRestart = 10f;
		this.endGameDist = 10f;
		this.zRandomDistOnKickoff = 4f;
		this.distFromMiddleLine = 8f;
		this.additionalTime = 0f;
		this.curMinute = 0;
		this.stopTimerFlag = false;
		// A negative value means no kickoff is pending; Update only fires a kickoff while it is
		// positive.
		this.nextKickOffTime = -1;
		// -1 never equals a goal total, so the first Update always builds the score text once.
		this.goals = -1;
	}

	public void Start()
	{
		this.teamAString = RuntimeServices.op_Addition(LNG.Get("GAME_GREEN"), "  ");
		this.teamBString = RuntimeServices.op_Addition("  ", LNG.Get("GAME_YELLOW"));
		this.hudScoreText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(LNG.Get("GAME_GREEN"), "  0 : 0  "), LNG.Get("GAME_YELLOW")), "\n\n");
		Global.timeElapsed = 0f;
		this.additionalTime = 0f;
		// Added time per goal is half a displayed minute, scaled to match length; e.g. a
		// 180-second gameDuration gives 0.5 * 180 / 90 = 1 second per goal.
		this.overTimeMinutesPerGoal = 0.5f * (Global.gameDuration / 90f);
		this.maincamScript = GameObject.Find("/_MainCamera").GetComponent(typeof(CamFollow)) as CamFollow;
	}

	public void OnPlayerConnected(NetworkPlayer player)
	{
		this.networkView.RPC("SetRefereePosition", player, new object[]{this.refAI.transform.position});
	}

	[RPC]
	public void SetRefereePosition(Vector3 pos)
	{
		this.refAI.transform.position = pos;
	}

	public void GoalMessage(bool isLeftGoal)
	{
		// The team recorded here is the one OnGoal credits: a left-goal hit counts for teamB, a
		// right-goal hit for teamA.
		this.whoShotLastGoal = (!isLeftGoal ? eTeamID.teamA : eTeamID.teamB);
		// Parks the ball far below the pitch until KickOff puts it back at the centre.
		Global.football.position = new Vector3(0, -1000, 0);
		var i = default(int);
		cPlayer p = null;
		string message = null;
		for (i = 0; i < Global.playersArray.length; i++)
		{
			p = RuntimeServices.Coerce(Global.playersArray[i], typeof(cPlayer)) as cPlayer;
			if (p.netPlayer == Global.lastPlayerTouchingBall)
			{
				// Works on copies so the line shows the score after this goal while the real
				// counters are only raised in OnGoal; e.g. at 1:0 a right-goal hit in minute 37
				// gives "37. ( 2:0 ) " plus the player name.
				var changeGoalsA = Statistic.goalsA;
				var changeGoalsB = Statistic.goalsB;
				if (isLeftGoal)
				{
					changeGoalsB++;
				}
				else
				{
					changeGoalsA++;
				}
				message = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.curMinute, ". ( "), changeGoalsA), ":"), changeGoalsB), " ) "), p.name);
				// Own goal: a teamA player put the ball in the left goal, which credits teamB, or
				// a teamB player in the right goal.
				if ((p.team == eTeamID.teamA && isLeftGoal) || (p.team == eTeamID.teamB && !isLeftGoal))
				{
					message = RuntimeServices.op_Addition(message, " (OG)");
				}
				p.transform.networkView.RPC("CreateOnGoalConfetti", RPCMode.All);
				break;
			}
		}
		this.OnGoal(Global.timeElapsed, isLeftGoal, message, this.refAI.transform.position);
		this.networkView.RPC("OnGoal", RPCMode.Others, new object[]{Global.timeElapsed, isLeftGoal, message, this.refAI.transform.position});
		this.nextKickOffTime = Time.time + this.timeToKickOff;
	}

	public IEnumerator KickOff()
	{
		if (Global.gameOverFlag)
		{
			yield break;
		}
		yield return null;
		yield return null;
		this.refAI.Whistle();
		this.BroadcastMessage("ActivateGoalTrigger");
		Global.football.rigidbody.velocity = Vector3.zero;
		Global.football.rigidbody.angularVelocity = Vector3.zero;
		Global.football.position = new Vector3(0, 1, 0);
	}

	public void StartTimer()
	{
		if (this.stopTimerFlag)
		{
			this.stopTimerFlag = false;
		}
	}

	[RPC]
	public void ResetPlayerPosition(int who)
	{
		// Only the local player moves. A teamA player is placed when who is 2 or 0, a teamB player
		// when who is 3 or 0. Each lands distFromMiddleLine from the middle on their side at a
		// random z, turned to 90 or 270 degrees about y.
		if (Global.myPlayer.team == eTeamID.spectator)
		{
			return;
		}
		if (Global.myPlayer.team == eTeamID.teamA)
		{
			if (who == 2 || who == 0)
			{
				Global.myPlayer.transform.position = new Vector3(-this.distFromMiddleLine, 0.5f, RandomInt.Range(-this.zRandomDistOnKickoff, this.zRandomDistOnKickoff));
				var rotA = Global.myPlayer.transform.rotation;
				var eulerA = rotA.eulerAngles;
				eulerA.y = 90f;
				rotA.eulerAngles = eulerA;
				Global.myPlayer.transform.rotation = rotA;
			}
		}
		else if (Global.myPlayer.team == eTeamID.teamB)
		{
			if (who == 3 || who == 0)
			{
				Global.myPlayer.transform.position = new Vector3(this.distFromMiddleLine, 0.5f, RandomInt.Range(-this.zRandomDistOnKickoff, this.zRandomDistOnKickoff));
				var rotB = Global.myPlayer.transform.rotation;
				var eulerB = rotB.eulerAngles;
				eulerB.y = 270f;
				rotB.eulerAngles = eulerB;
				Global.myPlayer.transform.rotation = rotB;
			}
		}
		this.maincamScript.ResetView();
	}

	[RPC]
	public void OnGoal(float curTimeE, bool isLeftGoal, string goalScorer, Vector3 refereePos)
	{
		this.refAI.transform.position = refereePos;
		if (isLeftGoal)
		{
			Statistic.goalsB++;
		}
		else
		{
			Statistic.goalsA++;
		}
		Statistic.goalStats.Push(goalScorer);
		this.additionalTime += this.overTimeMinutesPerGoal;
		// Clients adopt the server's clock value from the moment of the goal.
		if (!Network.isServer)
		{
			Global.timeElapsed = curTimeE;
		}
		this.refAI.Whistle();
	}

	[RPC]
	public void Restart()
	{
		Global.gameOverFlag = false;
		// The clock stays paused until StartTimer runs timeToKickOff seconds later, the same delay
		// the server uses for the first kickoff.
		this.stopTimerFlag = true;
		Global.timeElapsed = 0f;
		this.additionalTime = 0f;
		this.hudScoreText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.teamAString, "0 : 0"), this.teamBString), "\n\n");
		Statistic.ResetStats();
		Global.showIngameMenu = false;
		Screen.showCursor = false;
		if (Network.isServer)
		{
			this.whoShotLastGoal = eTeamID.noTeam;
			this.nextKickOffTime = Time.time + this.timeToKickOff;
		}
		this.Invoke("StartTimer", this.timeToKickOff);
	}

	[RPC]
	public void GameOver()
	{
		Global.gameOverFlag = true;
		if (Network.isServer)
		{
			Global.football.position = new Vector3(0, -1000, 0);
			if (MasterServer.dedicatedServer)
			{
				// Only a dedicated server restarts automatically, by setting the flag that Update
				// consumes.
				this.Invoke("InvokeRestart", this.dedServerTimeToRestart);
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("----------------\nRESULT OF GAME: ", this.hudScoreText), this.curMinute), ". - PLAYERCOUNT: "), Global.playersArray.length));
			}
		}
		this.refAI.Whistle();
	}

	public void InvokeRestart()
	{
		// Does nothing if a restart already cleared gameOverFlag.
		if (Global.gameOverFlag)
		{
			Global.restartFlag = true;
		}
	}

	public void Update()
	{
		// Maps the clock onto 90 displayed minutes; e.g. 150 s elapsed of a 300 s gameDuration
		// shows minute 45.
		this.curMinute = (int) (Global.timeElapsed / Global.gameDuration * 90f);
		if (this.refereeText)
		{
			this.refereeText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.hudScoreText, this.curMinute), ".");
		}
		if (!this.stopTimerFlag && !Global.gameOverFlag)
		{
			Global.timeElapsed += Time.deltaTime;
		}
		if (this.goals != Statistic.goalsA + Statistic.goalsB)
		{
			this.goals = Statistic.goalsA + Statistic.goalsB;
			var plus = " :";
			// Pads the separator so scores line up: "3 : 4" for single digits, "12: 4" when goalsA
			// has two digits, "3 :10" when goalsB has two.
			if (Statistic.goalsA > 9)
			{
				plus = ":";
			}
			if (Statistic.goalsB < 10)
			{
				plus = RuntimeServices.op_Addition(plus, " ");
			}
			this.hudScoreText = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this.teamAString, Statistic.goalsA), plus), Statistic.goalsB), this.teamBString), "\n\n");
		}
		if (Network.isServer)
		{
			if (Global.restartFlag)
			{
				Global.restartFlag = false;
				this.Restart();
				this.networkView.RPC("Restart", RPCMode.Others, new object[0]);
			}
			var posOfBall = default(bool);
			if (Global.football)
			{
				posOfBall = Global.football.position.x < this.endGameDist && Global.football.position.x > -this.endGameDist;
			}
			// The end check uses regular plus added time; e.g. a 180 s match with two goals at 1 s
			// each can end after 182 s, and only while the ball is within endGameDist of x = 0.
			if (Global.timeElapsed > Global.gameDuration + this.additionalTime && !Global.gameOverFlag)
			{
				if (posOfBall)
				{
					this.GameOver();
					this.networkView.RPC("GameOver", RPCMode.Others, new object[0]);
				}
			}
			// A pending kickoff fires once: nextKickOffTime returns to -1 even when the game is
			// over, so no kickoff follows a game end.
			if (Time.time > this.nextKickOffTime && this.nextKickOffTime > 0)
			{
				if (!Global.gameOverFlag)
				{
					this.StartCoroutine_Auto(this.KickOff());
					this.ResetPlayerPosition((int) this.whoShotLastGoal);
					this.networkView.RPC("ResetPlayerPosition", RPCMode.Others, new object[]{Convert.ToInt32(this.whoShotLastGoal)});
				}
				this.nextKickOffTime = -1;
			}
		}
	}

	public void Main()
	{
	}
}
