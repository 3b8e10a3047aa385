/*
 * Three survey item kinds numbered 0 to 2: SingleChoice, MultiChoice, Commont.
 */
using UnityEngine;

public enum SurveyItemType
{
	SingleChoice,
	MultiChoice,
	Commont
}
