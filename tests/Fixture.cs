using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through the host with a fresh engine and captures what it prints.
static class Fixture
{
    public static StringWriter Reset()
    {
        Engine.Reset();
        PelriVik.BasePageManager.sharedData.Clear();
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Host.Start();
        return output;
    }

    public static StringWriter Start(string scene = "LaunchPage")
    {
        StringWriter output = Reset();
        SceneManager.LoadScene(scene);
        return output;
    }

    // The home page after the launch loading and its intro (Play is clickable then).
    public static StringWriter Home()
    {
        StringWriter output = Start();
        Run("wait 16");
        return output;
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Host.Run(c);
        }
    }
}
