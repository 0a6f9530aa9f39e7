/*
 * The game's log: forwards to the engine's Debug.
 */
using UnityEngine;

/// <summary>
/// Passes every log call unchanged to Unity's Debug: messages to Log or LogError, and format
/// strings with their arguments to LogFormat or LogErrorFormat, which do the formatting.
/// </summary>
public static class TDebug
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogErrorFormat(format, args);
    }
}
