using UnityEngine;

/// <summary>
/// Defines the types of provided UIProgressBar text.
/// </summary>
public enum ProgressBarTextType
{
	/// <summary>
	/// Displays UIProgressBar's Normal property into percents text.
	/// </summary>
	Percents,

	/// <summary>
	/// Displays UIProgressBar's Normal property into HP values from 0 to BarLength.
	/// </summary>
	Ints,
}
