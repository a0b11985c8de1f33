/*
 * Plain record of a timestamp with a position and rotation.
 */
using System;

[Serializable]
public class BlobNetworkState
{
	public double timestamp;

	public UnityEngine.Vector3 pos;

	public UnityEngine.Quaternion rot;

	public BlobNetworkState()
	{
	}
}
