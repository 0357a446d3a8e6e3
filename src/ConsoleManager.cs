/*
 * Singleton with a log flag fixed at false, a console field, and empty Awake and Send bodies.
 */
using UnityEngine;
using MyCore;
using UnityEngine.UI;

public class ConsoleManager : UnitySingleton<ConsoleManager>
{
    UguiExtend m_console;
    public const bool m_LogEnable = false;

    void Awake()
    {
    }

    public void Send(string s)
    {
    }
}
