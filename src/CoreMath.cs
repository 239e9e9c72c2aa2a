/*
 * Linearly remaps a value from one range to another, in float and double versions.
 */
using UnityEngine;

public class CoreMath
{
	public static float TranslateScale(float val1min, float val1max, float val1, float val2min, float val2max)
	{
	    // For example, 5 in 0..10 mapped to 100..200 gives 0.5 * 100 + 100 = 150. Values outside
	    // the source range extrapolate. If val1min equals val1max, the division is by zero.
	    val1 = ((val1 - val1min) / (val1max - val1min)) * (val2max-val2min) + (val2min);
	    return val1;
	}	
	
	public static double TranslateScale(double val1min, double val1max, double val1, double val2min, double val2max)
	{
	    val1 = ((val1 - val1min) / (val1max - val1min)) * (val2max-val2min) + (val2min);
	    return val1;
	}	
}
