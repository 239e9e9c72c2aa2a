/// <summary>
/// Button interaction states, from idle through hover to press and release.
/// </summary>
public enum BtAction
{
	NONE,
	OUT,
	OVER,
	PRESSED,
	RELEASED
}
