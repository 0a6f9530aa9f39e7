using UnityEngine;

/// <summary>
/// Supported interface languages, indexed 0 to 2, with ZHCN at 0.
/// </summary>
public enum LanguageType
{
    ZHCN = 0,
    ZHHK = 1,
    EN = 2
}
