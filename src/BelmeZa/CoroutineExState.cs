namespace BelmeZa
{
    public enum CoroutineExState
    {
        Running = 0,         // The coroutine is running.
        /// <summary>
        /// Paused and Dead carry no comment of their own; the values are fixed integers, so
        /// reordering changes stored or compared numbers.
        /// </summary>
        Paused = 1,
        Finished = 2,        // The coroutine has finished running.
        Dead = 3,
    }
}
