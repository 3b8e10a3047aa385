public enum CardType
{
	Red,
	Green,
	Blue,
	White,
	Black
}
