/// <summary>
/// Five card colours numbered 0 to 4; Unknown shares Red's value 0.
/// </summary>
public enum CardType
{
	Red,
	Green,
	Blue,
	White,
	Black,
	Unknown = Red
}
