// The host's part: what Unity's Play button does. Runs the frames and reads a player's input as commands,
// one a line (see README.md); Debug.Log lines print as they come.
using System;
using System.IO;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Resolved from the build output folder, four levels up, into the game's Assets folder, so
        // paths built from Application.dataPath point into the project's own files.
        Application.dataPath = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src/Game_WannaSlender-main/Assets"));
        // Gives SceneManager the builder that makes a scene's objects from its name.
        SceneManager.build = Scenes.Build;
        // Reads until ReadLine gives null at the end of input. An exception from one command
        // prints after "? ", and the loop goes on to the next line.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // RemoveEmptyEntries drops runs of spaces, so a blank line gives no words and Run
            // returns at once.
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
        }
    }

    public static void Run(string[] w)
    {
        if (w.Length == 0) return;
        // Most commands then run one frame so their effect is applied; wait sets a different count
        // and look sets none.
        int frames = 1;
        switch (w[0])
        {
            // The when clause lets "scene Main" open the menu, and any other second word falls to
            // the next case. For example, "scene Game 3 sword" loads three players with the sword,
            // and any other fourth word gives the gun.
            case "scene" when w[1] == "Main": SceneManager.LoadScene("Main"); break;
            case "scene": Scenes.LoadGame(int.Parse(w[2]), w[3] == "sword"); break;
            case "type": Find<TMP_InputField>(w[1]).text = string.Join(' ', w.Skip(2)); break;
            case "click":
                // The optional third word is a 1-based index among buttons of that name. A button
                // that is not interactable is passed over without a message, yet the frame still
                // runs.
                Button button = Find<Button>(w[1], w.Length > 2 ? int.Parse(w[2]) : 1);
                if (button.interactable) button.onClick.Invoke();
                break;
            case "select": Find<TMP_Dropdown>(w[1]).value = int.Parse(w[2]); break;
            case "key": Input.keyDown = Enum.Parse<KeyCode>(w[1]); break;
            case "move": Input.axes = new Vector2(float.Parse(w[1]), float.Parse(w[2])); break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f);
                if (w.Length > 3) Input.mouseButton = w[3] == "down";
                break;
            // Seconds become frames at the current step: if Time.deltaTime were 0.02, "wait 1.5"
            // would run 75 frames.
            case "wait": frames = (int)Math.Round(float.Parse(w[1]) / Time.deltaTime); break;
            // Throws, and so prints, when no player has that nickname or there is no room at all.
            case "leave": PhotonNetwork.PlayerLeft(PhotonNetwork.CurrentRoom.Players.First(p => p.NickName == w[1])); break;
            case "look":
                frames = 0;
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Look(root, "");
                break;
            default: throw new ArgumentException("unknown command: " + w[0]);
        }
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
    }

    // the K-th active object of that name
    public static T Find<T>(string name, int k = 1) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.name == name).ElementAtOrDefault(k - 1) ?? throw new ArgumentException($"no active {name} ({typeof(T).Name})");

    static void Look(Transform t, string indent)
    {
        // Checks the object's own flag, so an inactive object hides its whole subtree, such as the
        // Prefabs holder of the game scene.
        if (!t.gameObject.activeSelf) return;
        string line = $"{indent}{t.gameObject.name}{(t.CompareTag("Untagged") ? "" : $" [{t.gameObject.tag}]")} {t.position}{(t.eulerAngles.Equals(Vector3.zero) ? "" : $" rot {t.eulerAngles}")}";
        foreach (Component c in t.gameObject.GetComponents<Component>())
            line += c switch
            {
                Text text => $" text \"{text.text}\"",
                TMP_Text text => $" text \"{text.text}\"",
                TMP_InputField input => $" input \"{input.text}\"",
                TMP_Dropdown dropdown => $" value {dropdown.value}",
                Image image => $" fill {image.fillAmount:F2}",
                Button button => button.interactable ? "" : " (off)",
                Animator animator => string.Concat(animator.parameters.Select(p => $" {p.Key}={p.Value}")),
                Controller player => $" HP {player.currentHP} damage {player.MyCurrentDamage.damage} attackspeed {player.MyCurrentDamage.attackspeed}",
                PlayerInfo info => $" ID {info.ID} level {info.Level} money {info.Money} skin {info.Skin} win {info.Win} lose {info.Lose}",
                _ => ""
            };
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), indent + "  ");
    }
}
