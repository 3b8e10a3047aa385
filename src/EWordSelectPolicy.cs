/// <summary>
/// Alphabetic is 0, the default; Random is 1 and HardReivew is 2.
/// </summary>
public enum EWordSelectPolicy
{
    Alphabetic = 0,	//按顺序
	Random,			//随机
	HardReivew		//难词复习
}
