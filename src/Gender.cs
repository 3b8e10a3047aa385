/// <summary>
/// Gender values as int; Unknow is 2 and Man shares Male's value 0.
/// </summary>
public enum Gender : int
{
	Male = 0,
	Female = 1,
	Unknow,
	Man = Male
}
