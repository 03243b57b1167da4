/*
 * Event arguments that carry the user whose data changed to handlers.
 */
using System;

public class UserDataChangedArgs : EventArgs
{
    public UserDataChangedArgs(UserData user)
    {
        User = user;
    }

    public UserData User { get; private set; }
}
