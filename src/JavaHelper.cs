/*
 * Answers questions about the installed app: its package name.
 */
using UnityEngine;

public class JavaHelper
{
    private static JavaHelper mInstance;

    public static JavaHelper Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new JavaHelper();
            }
            return mInstance;
        }
    }

    public string GetPackageName()
    {
        return Application.identifier;
    }
}
