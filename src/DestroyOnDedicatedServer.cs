/*
 * On a dedicated server, Awake destroys each assigned object in objsToDestroy and skips empty
 * slots; on clients nothing is removed.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyOnDedicatedServer : MonoBehaviour
{
	public GameObject[] objsToDestroy;

	public void Awake()
	{
		if (MasterServer.dedicatedServer)
		{
			for (int i = 0; i < this.objsToDestroy.Length; i++)
			{
				if (this.objsToDestroy[i])
				{
					UnityEngine.Object.Destroy(this.objsToDestroy[i]);
				}
			}
		}
	}
}
