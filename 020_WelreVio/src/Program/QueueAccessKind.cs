namespace WelreVio.Program
{
	/// <summary>
	/// Operation kind of queue access block.
	/// </summary>
	public enum QueueAccessKind
    {
        /// <summary>
        /// Push data to queue.
        /// </summary>
        Push,

        /// <summary>
        /// Pop data from queue.
        /// </summary>
        Pop,

        /// <summary>
        /// Get queue size.
        /// </summary>
        Size,

        /// <summary>
        /// Peek data from queue.
        /// </summary>
        Peek,

        /// <summary>
        /// Flush queue.
        /// </summary>
        Flush,

        /// <summary>
        /// Pop data from queue opt. with timeout.
        /// </summary>
        Pop_Timeout,

        /// <summary>
        /// Peek data from queue opt. with timeout.
        /// </summary>
        Peek_Timeout
    }
}
