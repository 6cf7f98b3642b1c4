/*
 * Nine static log methods taking a message; every body is empty, so calls such as MenuCanvas's
 * LogUI write nothing, though callers still build the string.
 */
using UnityEngine;

public class DebugMode : MonoBehaviour {

    public static void Log(string msg)
    {
    }

    public static void LogDB(string msg)
    {
    }

    public static void LogAI(string msg)
    {
    }

    public static void LogObject(string msg)
    {
    }

    public static void LogTriggers(string msg)
    {
    }

    public static void LogPlayer(string msg)
    {
    }

    public static void LogUI(string msg)
    {
    }

    public static void LogAP(string msg)
    {
    }

    public static void LogFB(string msg)
    {
    }
}
