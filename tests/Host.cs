using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example as a player would: its commands, its scenes, its frames.
public abstract class Host
{
    protected Host()
    {
        SceneManager.build = Scenes.Build;
        Input.axes = default;
        Input.mousePosition = default;
        Input.mouseButton = false;
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command.Split(' '));
    }

    protected static T Find<T>(string name, int k = 1) where T : Component => Program.Find<T>(name, k);
}
