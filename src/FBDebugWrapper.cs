/// <summary>
/// Static pass-through that forwards each message to the FbDebug method of the same name.
/// </summary>
public static class FBDebugWrapper
{
    public static void Error(string msg)
    {
        FbDebug.Error(msg);
    }

    public static void Info(string msg)
    {
        FbDebug.Info(msg);
    }

    public static void Log(string msg)
    {
        FbDebug.Log(msg);
    }

    public static void Warn(string msg)
    {
        FbDebug.Warn(msg);
    }
}
