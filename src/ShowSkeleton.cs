/*
 * Draws a line from each transform to each of its children through the whole hierarchy below this
 * object. LateUpdate draws debug lines every frame during play, and OnDrawGizmos draws the same
 * bones plus red joint spheres in the editor.
 */
using UnityEngine;

[System.Serializable]
public class ShowSkeleton : MonoBehaviour
{
	public Color skeletonColor = Color.white;
	public float jointRadius = 0.1f;

	#region Function
	void LateUpdate()
	{
		DrawSkeletonRecurse (transform);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (transform.position, jointRadius);
		
		DrawGizmoSkeletonRecurse (transform);
	}

	public void DrawSkeletonRecurse(Transform p)
	{
		foreach (Transform t in p)
		{
			// Debug.DrawLine without a duration lasts one frame, so calling it on every LateUpdate
			// keeps the lines visible.
			Debug.DrawLine(p.position, t.position, skeletonColor);
			DrawSkeletonRecurse(t);
		}
	}

	public void DrawGizmoSkeletonRecurse(Transform p)
	{
		foreach (Transform t in p)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(t.position, p.position);
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere (t.position, jointRadius);
			DrawGizmoSkeletonRecurse(t);
		}
	}
	#endregion
}
