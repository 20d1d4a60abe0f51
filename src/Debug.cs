/*
 * Replaces logging and line drawing with methods that do nothing; only isDebugBuild still forwards
 * to UnityEngine.Debug. The class sits in the global namespace, so an unqualified Debug in these
 * files binds to it ahead of the UnityEngine.Debug imported by using UnityEngine. Calls such as
 * Debug.Log therefore print and draw nothing.
 */
using System;
using UnityEngine;

public static class Debug
{
    /// <summary>
    /// Still reports the engine's real value, so code that branches on debug builds behaves as it
    /// would with UnityEngine.Debug.
    /// </summary>
    public static bool isDebugBuild
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild;
        }
    }
    public static void Break()
    {
    }
    public static void Log(object message)
    {
    }
    public static void Log(object message, UnityEngine.Object context)
    {
    }
    public static void LogError(object message)
    {
    }
    public static void LogError(object message, UnityEngine.Object context)
    {
    }
    public static void LogException(object message)
    {
    }
    public static void LogException(object message, UnityEngine.Object context)
    {
    }
    public static void LogWarning(object message)
    {
    }
    public static void LogWarning(object message, UnityEngine.Object context)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
    }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
    }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
    }
}
