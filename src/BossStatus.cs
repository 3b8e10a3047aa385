/// <summary>
/// Four boss states numbered 0 to 3, from UnStart to Dead.
/// </summary>
public enum BossStatus 
{
	UnStart,
	Unopened,
	Enabled,
	Dead
}
