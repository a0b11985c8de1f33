/*
 * Static helpers for angle comparison and smooth turning about y, 2D line intersection on the x-z
 * plane, and recursive child lookup.
 */
using UnityEngine;


using Boo.Lang.Runtime;

using System;

using UnityScript.Lang;

[Serializable]

public class Util : MonoBehaviour

{
	public static void InitFastSin()
	{
		FastSinTable.Init();
	}

	/// <summary>
	/// True when _a and _b differ by at most _t; e.g. 5 and 5.3 with _t 0.5 gives true.
	/// </summary>
	public static bool IsQuite(float _a, float _b, float _t)
	{
		var b = _a - _b;
		if (b < 0f)
		{
			b *= -1;
		}
		return !(b > _t);
	}

	public static bool YSmoothRotate(float deltaAngle, Transform target, float wannabeAngle)
	{
		// Returns false without turning when already within 1 degree of the target.
		var diff = target.eulerAngles.y - wannabeAngle;
		if (diff < 1f && diff > -1f)
		{
			return false;
		}
		var newAngle = target.eulerAngles.y;
		float dist = target.eulerAngles.y - wannabeAngle;
		var deltaAngleTimed = deltaAngle * Time.deltaTime;
		var invertDir = true;
		// Picks the shorter way round; e.g. current 350, target 10 gives dist 340, so invertDir
		// stays true and the angle grows past 360, wrapping to the low end.
		if (dist > -360 && dist < -180 || !(dist < 0) && !(dist > 180))
		{
			invertDir = false;
		}
		if (dist < 0)
		{
			dist *= -1;
		}
		// Caps the step at the remaining distance so one call never overshoots.
		if (dist < deltaAngleTimed)
		{
			deltaAngleTimed = dist;
		}
		if (invertDir)
		{
			newAngle += deltaAngleTimed;
		}
		else
		{
			newAngle -= deltaAngleTimed;
		}
		if (!(newAngle < 360f))
		{
			newAngle -= 360f;
		}
		else
		{
			if (newAngle < 0f)
			{
				newAngle += 360f;
			}
		}
		target.eulerAngles = new Vector3(target.eulerAngles.x, newAngle, target.eulerAngles.z);
		return true;
	}

	public static Vector3 GetPointOfIntersection2D(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
	{
		// Treats each line as z = m x + k; the 0.01 keeps a vertical line from dividing by zero.
		var a_m = (a2.z - a1.z) / (a2.x - a1.x + 0.01f);
		var b_m = (b2.z - b1.z) / (b2.x - b1.x + 0.01f);
		var a_k = a1.z - a1.x * a_m;
		var b_k = b1.z - b1.x * b_m;
		// Parallel or identical lines return Vector3.zero.
		if (a_m == b_m && a_k == b_k)
		{
			return Vector3.zero;
		}
		if (a_m == b_m && a_k != b_k)
		{
			return Vector3.zero;
		}
		var p = new Vector3();
		p.x = (a_k - b_k) / (b_m - a_m);
		p.y = 0f;
		p.z = a_m * p.x + a_k;
		return p;
	}

	/// <summary>
	/// Checks the direct path first, then searches each child depth-first in order, returning the
	/// first match or null.
	/// </summary>
	public static Transform FindChildNode(Transform t, string s)
	{
		var ret = t.Find(s);
		if (ret)
		{
			return ret;
		}
		Transform child;
		for (var children = UnityRuntimeServices.GetEnumerator(t); children.MoveNext(); )
		{
			child = RuntimeServices.Coerce(children.Current, typeof(Transform)) as Transform;
			ret = Util.FindChildNode(child, s);
			UnityRuntimeServices.Update(children, child);
			if (ret)
			{
				return ret;
			}
		}
		return null;
	}

	public void Main()
	{
	}
}
