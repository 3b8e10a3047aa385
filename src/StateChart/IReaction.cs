namespace StateChart {
    /// <summary>
    /// Connect event to responder
    /// </summary>
    internal interface IReaction {
        /// <summary>
        /// Executes the evt.
        /// </summary>
        /// <param name="fsm_">fsm.</param>
        /// <param name="evt">evt to execute on fsm.</param>
        /// <remarks>
        /// You can imply that fsm_ is a StateChart, ignoring that the generic type could
        /// be anything.  For the sake of type-safety we need it to be T and not just
        /// "object"
        /// </remarks>
        EResult Execute<FSM>(FSM fsm_, IEvent evt);
    }
}
