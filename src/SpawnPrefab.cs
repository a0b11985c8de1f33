/*
 * Holds references to a player prefab and a football prefab; both handlers have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPrefab : MonoBehaviour
{
	public Transform playerPrefab;
	public GameObject footballPrefab;
	
	public void OnNetworkLoadedLevel ()
	{
	}
	
	public void Main ()
	{
	}
}
