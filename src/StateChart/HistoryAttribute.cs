namespace StateChart {
    /// <summary>
    /// Shallow restores only the last active direct substate; Deep restores the whole nested chain
    /// of active substates.
    /// </summary>
    public enum EHistory {
        Shallow,
        Deep
    }

    /// <summary>
    /// Forward passes the event up to the parent state instead of handling it here.
    /// </summary>
    public enum EResult {
        None,
        Forward, // bubble to parent
        /// <summary>
        /// Pops the last substate, then call Enter()
        /// </summary>
        Resume,
        // Resume for shallow mode
        // if event is resume reaction, this enum value is same as Resume, but save event for future resuming
        // if event is not resume reaction, like enter/exit/ordinary event, return this to push back the event to event queue
        Defered
    }
}
