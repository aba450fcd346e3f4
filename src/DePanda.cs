using UnityEngine;

/// <summary>
/// Log output of the store code.
/// </summary>
public static class DePanda
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void Error(object message)
    {
        Debug.LogError(message);
    }
}
