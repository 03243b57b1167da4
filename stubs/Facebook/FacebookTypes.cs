// Stand-in for the Facebook Unity SDK's result, delegate, method and action types and its FbDebug logger.
using System;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public class OGActionType
    {
        public static readonly OGActionType Send = new OGActionType("send");
        public static readonly OGActionType AskFor = new OGActionType("askfor");

        private readonly string name;

        private OGActionType(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}

/// <summary>
/// The answer to a call: Text holds the JSON answer, Error is null on success.
/// </summary>
public class FBResult
{
    public FBResult(string text, string error = null)
    {
        this.Text = text;
        this.Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }

    public override string ToString()
    {
        return this.Error != null ? "Error: " + this.Error + " " + this.Text : this.Text;
    }
}

public static class FbDebug
{
    public static void Error(string msg)
    {
        Console.Error.WriteLine("FB error: " + msg);
    }

    public static void Info(string msg)
    {
        Console.WriteLine("FB info: " + msg);
    }

    public static void Log(string msg)
    {
        Console.WriteLine("FB: " + msg);
    }

    public static void Warn(string msg)
    {
        Console.WriteLine("FB warning: " + msg);
    }
}
