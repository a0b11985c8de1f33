/*
 * Keeps an NPC's health, pose and animation index in step across the network. Damage enters
 * through the GetHurt RPC. It lowers health, then spawns a blood splatter and records the attacker
 * position on every peer, then sends Die or GetHit locally and to the others.
 * OnSerializeNetworkView streams state from the writer. Readers feed each received position into
 * Update, which interpolates between the last two.
 */
using UnityEngine;

using System;

using Boo.Lang.Runtime;

[Serializable]

public class NPC : MonoBehaviour

{
	public int health;
	public GameObject bloodSplatter;
	public int curAni;
	private bool iAmRemoteControlled;
	private float interpTime;
	private float distDeltaTime;
	private float lastUpdateTime;
	private Vector3 lastPos;
	private Vector3 newPos;
	private Vector3 attackerPos;
	public NPC()
	{
		this.health = 100;
		this.curAni = 0;
		this.iAmRemoteControlled = false;
		this.interpTime = 0f;
		this.distDeltaTime = 0f;
		this.lastUpdateTime = 0f;
	}

	public Vector3 GetAttackerPos()
	{
		return this.attackerPos;
	}

	public void OnNetworkInstantiate(NetworkMessageInfo msg)
	{
		this.gameObject.layer = 9;
		// Every peer except the server becomes a receiver that interpolates in Update.
		if (!Network.isServer)
		{
			this.iAmRemoteControlled = true;
		}
	}

	[RPC]
	public void GetHurt(int dmg, Vector3 atkPos)
	{
		this.health = this.health - dmg;
		this.CreateSplatterAndSavePos(atkPos);
		this.networkView.RPC("CreateSplatterAndSavePos", RPCMode.Others, new object[]{atkPos});
		// Health below 1 is death; e.g. 100 health taking 100 damage reaches 0 and sends Die
		// instead of GetHit.
		if (this.health < 1)
		{
			this.BroadcastMessage("Die", dmg, SendMessageOptions.DontRequireReceiver);
			this.networkView.RPC("BroadcastDie", RPCMode.Others, new object[]{dmg});
		}
		else
		{
			this.BroadcastMessage("GetHit", dmg, SendMessageOptions.DontRequireReceiver);
			this.networkView.RPC("BroadcastGetHit", RPCMode.Others, new object[]{dmg});
		}
	}

	[RPC]
	public void CreateSplatterAndSavePos(Vector3 posToSave)
	{
		this.attackerPos = posToSave;
		Instantiate(this.bloodSplatter, this.transform.position + Vector3.up, Quaternion.identity);
	}

	[RPC]
	public void BroadcastDie(int dmg)
	{
		this.BroadcastMessage("Die", dmg, SendMessageOptions.DontRequireReceiver);
	}

	[RPC]
	public void BroadcastGetHit(int dmg)
	{
		this.BroadcastMessage("GetHit", dmg, SendMessageOptions.DontRequireReceiver);
	}

	public void Update()
	{
		if (this.iAmRemoteControlled)
		{
			if (this.lastPos != this.newPos)
			{
				// interpTime/distDeltaTime climbs from 0 over one packet interval; e.g. packets
				// 0.1 s apart put the NPC halfway after 0.05 s. Lerp clamps the fraction, so a
				// late packet leaves it at newPos.
				this.transform.position = Vector3.Lerp(this.lastPos, this.newPos, this.interpTime / this.distDeltaTime);
				this.interpTime += Time.deltaTime;
			}
		}
	}

	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		var curRot = default(Quaternion);
		var curPos = default(Vector3);
		var curAniIndex = default(int);
		var curHealth = default(int);
		// Both branches must serialize health, rotation, position and animation index in this same
		// order.
		if (stream.isWriting)
		{
			curHealth = this.health;
			stream.Serialize(ref curHealth);
			curRot = this.transform.rotation;
			stream.Serialize(ref curRot);
			curPos = this.transform.position;
			stream.Serialize(ref curPos);
			curAniIndex = this.curAni;
			stream.Serialize(ref curAniIndex);
		}
		else
		{
			stream.Serialize(ref curHealth);
			this.health = curHealth;
			stream.Serialize(ref curRot);
			this.transform.rotation = curRot;
			stream.Serialize(ref curPos);
			this.lastPos = this.newPos;
			this.newPos = curPos;
			this.distDeltaTime = Time.time - this.lastUpdateTime;
			this.lastUpdateTime = Time.time;
			this.interpTime = 0f;
			stream.Serialize(ref curAniIndex);
			this.curAni = curAniIndex;
		}
	}

	public void Main()
	{
	}
}
