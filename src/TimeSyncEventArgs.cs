using System;

public class TimeSyncEventArgs : EventArgs
{
    public TimeSyncEventArgs(TimeSpan elapsedTime)
    {
        ElapsedTime = elapsedTime;
    }

    /// <summary>The time since the last life came back (or since the lives were full).</summary>
    public TimeSpan ElapsedTime { get; private set; }
}
