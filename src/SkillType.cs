/// <summary>
/// Defines a skill type.
/// </summary>
public enum SkillType
{
	SingleAttack,
	GroupAttack,
	SingleHeal,
	GroupHeal,
	ContinueCombo,
	/// <summary>
	/// Once aliases SingleAttack; both are 0.
	/// </summary>
	Once = SingleAttack
}
