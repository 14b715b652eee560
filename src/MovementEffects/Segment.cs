namespace MovementEffects
{
    /// <summary>
    /// The segment used by an executing Timing instance.
    /// </summary>
    public enum Segment : int
    {
        /// <summary>
        /// Invalid timing segment.
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// This timing instance updates in the Update segment.
        /// </summary>
        Update,
        /// <summary>
        /// This timing instance updates in the FixedUpdate segment.
        /// </summary>
        FixedUpdate,
        /// <summary>
        /// This timing instance updates in the LateUpdate segment.
        /// </summary>
        LateUpdate,
        /// <summary>
        /// This timing instance updates in the SlowUpdate segment.
        /// </summary>
        SlowUpdate,
    }
}
