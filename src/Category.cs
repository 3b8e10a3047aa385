public enum Category
{
	NormalScene,             //普通副本
	EventScene,              //活动副本
	ExpeditionScene,         //远征副本
	MasterScene,             //名师副本
	HeroScene,				 //英雄副本
	EpicScene,				 //史诗副本
    GuildDefenseBossScene,   //公会保卫Boss
    GuildAttackBossScene,    //公会讨伐Boss
	/// <summary>
	/// UnknownScene is 8, after the real kinds; the two aliases below are 0.
	/// </summary>
	UnknownScene,
	MainScene = NormalScene,
	Normal = NormalScene
}
