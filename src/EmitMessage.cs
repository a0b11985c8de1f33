/*
 * Switches this object's particle emitter on or off when Emitting is called.
 */
using UnityEngine;
using System;

[Serializable]
public class EmitMessage : MonoBehaviour {
	public EmitMessage()
	{
	}

	public void Emitting (bool e)
	{
		particleEmitter.emit = e;
	}
	
	public void Main(){}
}
