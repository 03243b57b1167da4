/*
 * Event data telling login listeners whether the user ended up logged in.
 */
using System;

public class LoggedInArgs : EventArgs
{
    public bool Success
    {
        get;
        private set;
    }

    public LoggedInArgs(bool success)
    {
        this.Success = success;
    }
}
