/*
 * Event carrying a source UILabel, fixed at construction and read back through GetLabel.
 */
using UnityEngine;
using StateChart;

public class WordAnimLoadEvent : IEvent
{
    private UILabel label;

    public WordAnimLoadEvent(UILabel srcLabel)
    {
        label = srcLabel;
    }
	public UILabel GetLabel() {
		return label;
	}
}
