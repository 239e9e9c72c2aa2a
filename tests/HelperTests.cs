/*
 * Checks two helpers: a linear range mapping, and an active switch that reaches children and
 * grandchildren.
 */
using UnityEngine;
using Xunit;

// The helpers.
public class HelperTests : GameTest
{
	[Fact]
	public void TranslateScaleMapsAndSwitchActiveWalksTheHierarchy()
	{
		// The third argument is mapped from the range of the first two to the range of the last
		// two: 5 in 0..10 gives 15 in 10..20, and 1 in 2..4 gives -1 in 0..2, so the result is not
		// clamped.
		Assert.Equal(15f, CoreMath.TranslateScale(0f, 10f, 5f, 10f, 20f));
		Assert.Equal(-1.0, CoreMath.TranslateScale(2.0, 4.0, 1.0, 0.0, 2.0));

		GameObject root = new GameObject("root"), child = new GameObject("child"), grandchild = new GameObject("grandchild");
		child.transform.parent = root.transform;
		grandchild.transform.parent = child.transform;
		GObjectTools.RecursivelySwitchActive(root, false);
		Assert.False(root.active || child.active || grandchild.active);
		GObjectTools.RecursivelySwitchActive(root, true);
		Assert.True(root.active && child.active && grandchild.active);
	}
}
