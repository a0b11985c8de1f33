using UnityEngine;

/// <summary>
/// While enabled, moves its transform between the states that its OnSerializeNetworkView
/// receives, drawn Global.interpolation milliseconds in the past.
/// </summary>
[System.Serializable]
public class NetworkInterpolatedTransform : MonoBehaviour
{
	// Ring of the 20 most recent received states, newest at index 0.
	private BlobNetworkState[] bufferedState = new BlobNetworkState[20];
	private int networkStatesCount;

	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		stream.Serialize(ref pos);
		stream.Serialize(ref rot);
		if (!stream.isWriting)
		{
			for (int i = bufferedState.Length - 1; i >= 1; i--)
			{
				bufferedState[i] = bufferedState[i - 1];
			}
			BlobNetworkState state = new BlobNetworkState();
			state.timestamp = info.timestamp;
			state.pos = pos;
			state.rot = rot;
			bufferedState[0] = state;
			networkStatesCount = Mathf.Min(networkStatesCount + 1, bufferedState.Length);
		}
	}

	public void Update()
	{
		double interpolationTime = Network.time - Global.interpolation * 0.001f;
		for (int i = 0; i < networkStatesCount; i++)
		{
			// The first state at or before the drawn time, blended towards the newer one before it.
			if (bufferedState[i].timestamp <= interpolationTime || i == networkStatesCount - 1)
			{
				BlobNetworkState newer = bufferedState[Mathf.Max(i - 1, 0)];
				BlobNetworkState older = bufferedState[i];
				double length = newer.timestamp - older.timestamp;
				float t = 0f;
				if (length > 0.0001f)
				{
					t = (float)((interpolationTime - older.timestamp) / length);
				}
				transform.position = Vector3.Lerp(older.pos, newer.pos, t);
				transform.rotation = Quaternion.Slerp(older.rot, newer.rot, t);
				break;
			}
		}
	}
}
