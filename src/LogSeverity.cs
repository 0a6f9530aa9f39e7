/// <summary>
/// 日志级别
/// </summary>
public enum LogSeverity
{
    /// <summary>
    /// Log
    /// </summary>
    Log = 0,
    /// <summary>
    /// LogDebug
    /// </summary>
    LogDebug = 1,
    /// <summary>
    /// LogInfo
    /// </summary>
    LogInfo = 2,
    /// <summary>
    /// LogWarning
    /// </summary>
    LogWarning = 3,
    /// <summary>
    /// LogAssert
    /// </summary>
    LogAssert = 4,
    /// <summary>
    /// LogError
    /// </summary>
    LogError = 5,
    /// <summary>
    /// LogException
    /// </summary>
    LogException = 6
}
