/*
 * Event arguments that report whether Facebook initialization succeeded; Success is fixed when
 * constructed.
 */
using System;

public class FacebookInitializedArgs : EventArgs
{
    public FacebookInitializedArgs(bool success)
    {
        Success = success;
    }
	
	#region Public Properties
	
	public bool Success 
	{
		get;
		private set;
	}
	
	#endregion
}
