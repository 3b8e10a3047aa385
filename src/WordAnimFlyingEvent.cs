/*
 * Event carrying a target Transform and a delay time. Both are set at construction and exposed
 * through read-only properties.
 */
using UnityEngine;
using StateChart;

public class WordAnimFlyingEvent : IEvent
{
    private Transform target;
    private float mDelayTime = 0.0f;
    
    public WordAnimFlyingEvent(Transform target_, float delaytime)
    {
        target = target_;
        mDelayTime = delaytime;
    }
    
    public Transform targetTransfrom {
        get {
            return target;
        }
	}

	public float delayTime
	{
		get {
			return mDelayTime;
		}
	}
}
