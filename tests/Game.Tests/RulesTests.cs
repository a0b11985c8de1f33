/*
 * Checks the game's helpers: inclusive random ranges, capped turning about the y axis, line
 * crossing on the ground, and a deep child search.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// xUnit builds a new instance per test, so each test starts from the program's startup static
	/// state.
	/// </summary>
	public RulesTests()
	{
		World.Reset();
	}

	[Fact]
	public void RandomRangeIncludesBothEndsAndSwapsReversedBounds()
	{
		// 500 draws from the reversed range 6..1 must hit every value 1 through 6, so both ends
		// are included.
		var seen = Enumerable.Range(0, 500).Select(i => RandomInt.Range(6, 1)).Distinct().OrderBy(v => v).ToArray();
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, seen);
		Assert.All(Enumerable.Range(0, 100), i => Assert.InRange(RandomInt.Range(5f, -5f), -5f, 5f));
	}

	[Fact]
	public void SmoothRotateTurnsTheShortWayAtMostDeltaAngleTimesDeltaTime()
	{
		// Sets deltaTime to 0.1, which caps each turn at 90 * 0.1 = 9 degrees.
		PlayerLoop.Step(0.1f);
		var t = new GameObject().transform;
		t.eulerAngles = new Vector3(0f, 10f, 0f);
		// From 10 toward 350 the short way is -20 degrees, so one 9-degree step lands at 1.
		Assert.True(Util.YSmoothRotate(90f, t, 350f));
		Assert.Equal(1f, t.eulerAngles.y, 3);
		Assert.True(Util.YSmoothRotate(90f, t, 5f));
		Assert.Equal(5f, t.eulerAngles.y, 3);
		Assert.False(Util.YSmoothRotate(90f, t, 5.5f));
		t.eulerAngles = new Vector3(0f, 100f, 0f);
		Util.YSmoothRotate(90f, t, 200f);
		// From 100 toward 200 the gap exceeds 9, so this step stops at 109.
		Assert.Equal(109f, t.eulerAngles.y, 3);
	}

	[Fact]
	public void IntersectionOfTwoLinesOnTheGround()
	{
		Vector3 p = Util.GetPointOfIntersection2D(new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, 1f), new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, -1f));
		Assert.Equal(0f, p.x, 1);
		Assert.Equal(0f, p.z, 1);
		Assert.Equal(Vector3.zero, Util.GetPointOfIntersection2D(Vector3.zero, new Vector3(1f, 0f, 1f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 2f)));
	}

	[Fact]
	public void FindChildNodeFindsAGrandchild()
	{
		var root = new GameObject("root").transform;
		var child = new GameObject("spine").transform;
		var grandchild = new GameObject("head").transform;
		child.parent = root;
		grandchild.parent = child;
		Assert.Same(grandchild, Util.FindChildNode(root, "head"));
		Assert.Null(Util.FindChildNode(root, "tail"));
	}
}
