public enum BtAction
{
	OUT,
	OVER,
	PRESSED,
	RELEASED
}
