/*
 * Declares two generic callback shapes: one takes only the machine, the other also takes an event
 * and returns an EResult.
 */
namespace StateChart {
    public delegate void Reaction<T>(T fsm);

    public delegate EResult Reaction<U,T>(U fsm, T evt);
}
