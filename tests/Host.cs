/*
 * Base class for every test class. Its static constructor starts gamechien in process once and
 * points Application.dataPath at a new temporary folder. It then copies the game's Json files from
 * the source tree into that folder, so tests never change the originals. Each instance constructor
 * captures the console and resets the scene build list and all input before its test runs.
 * Parallel runs are turned off because every test shares the console, Input, the loaded scene and
 * the account counter.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the example as a player would: its commands, its scenes, its frames.
// gamechien runs in process; the game's Json files are a copy in a folder of their own.
public abstract class Host
{
    /// <summary>
    /// Shared by all test classes for the whole run, so every NewPlayer name is unique: "player1",
    /// then "player2", and so on.
    /// </summary>
    static int accounts;
    /// <summary>
    /// xUnit builds a new instance for each test, so this writer holds only the console lines of
    /// the current test.
    /// </summary>
    protected readonly StringWriter output = new();

    static Host()
    {
        GameChien.Start();
        Application.dataPath = Directory.CreateTempSubdirectory("Assets").FullName;
        Directory.CreateDirectory(Application.dataPath + "/Json");
        // The source folder is found four directories above the test binary, in the game's project
        // tree.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "../../../../src/Game_WannaSlender-main/Assets/Json")))
            File.Copy(file, Application.dataPath + "/Json/" + Path.GetFileName(file));
    }

    protected Host()
    {
        // Console.SetOut is process-wide, which only works because tests never run at once.
        Console.SetOut(output);
        SceneManager.build = Scenes.Build;
        // Clears axes, mouse position and a held button left over from an earlier test, such as
        // "mouse 6 0 down".
        Input.axes = default;
        Input.mousePosition = default;
        Input.mouseButton = false;
    }

    protected static void Do(params string[] commands)
    {
        // Each command is split on single spaces, so no argument can contain a space. "type
        // password" yields just two parts.
        foreach (string command in commands) Program.Run(command.Split(' '));
    }

    /// <summary>
    /// k is passed straight to Program.Find and defaults to 1.
    /// </summary>
    protected static T Find<T>(string name, int k = 1) where T : Component => Program.Find<T>(name, k);

    /// <summary>
    /// Matches exact object names, so clones must be counted by their "(Clone)" names.
    /// </summary>
    protected static int Count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);

    /// <summary>
    /// Loads Main first, so it works from any screen. The email is always the same.
    /// </summary>
    protected static void Register(string name, string password, string password2) =>
        Do("scene Main", "click to_dangky", "type dkusername " + name, "type dkpassword " + password, "type dkpassword2 " + password2, "type dkemail a@x.vn", "click btnDangKy");

    /// <summary>
    /// The 4-second wait gives the log-in reply time to arrive before a test asserts on it.
    /// </summary>
    protected static void LogIn(string name, string password) =>
        Do("scene Main", "type username " + name, "type password " + password, "click btnDangNhap", "wait 4");

    // a new account, logged in
    protected static string NewPlayer()
    {
        // Pre-increment makes the first name "player1".
        string name = "player" + ++accounts;
        Register(name, "123", "123");
        LogIn(name, "123");
        return name;
    }
}
