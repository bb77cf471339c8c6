// Stand-in for the analytics service: prints each event.
using UnityEngine;

public class Analytics
{
    public static Analytics Instance { get; } = new Analytics();

    public void CompleteLevel(EMode mode, int level)
    {
        Debug.Log($"Analytics: complete level {mode} {level}");
    }

    public void CompleteTutorial(int step)
    {
        Debug.Log($"Analytics: complete tutorial {step}");
    }
}
