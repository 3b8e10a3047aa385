/*
 * Event carrying an elapsed time, given at construction and read back through Elapse.
 */
using UnityEngine;
using StateChart;

public class UpdateEvent : IEvent {
    float elapse;

    public UpdateEvent (float elapse_) {
        elapse = elapse_;
    }

    public float Elapse {
        get {
            return elapse;
        }
    }
}
