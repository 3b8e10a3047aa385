/// <summary>
/// Defines a skill category.
/// </summary>
public enum SkillCategory
{
	/// <summary>
	/// AnswerSkill is 0, the default; members count up in order.
	/// </summary>
	AnswerSkill,
	SpecialSkill,
	HeavyAttack,
	LightAttack
}
