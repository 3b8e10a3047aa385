/*
 * An event type with no fields or logic, so only its type can tell it apart.
 */
using UnityEngine;

public class TutorialEvolutionConfirmEvent : StateChart.IEvent
{
	public TutorialEvolutionConfirmEvent()
	{
	}
}
