// The start: the host's part that Unity plays for the game. It builds the scenes, loads MainMenu and
// then PlayScene as the menu would, and runs frames on commands typed one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Built once, when Game is first used; the achieve part lists every AchievementName member by
    /// name, joined with |.
    /// </summary>
    public static readonly string Usage = "usage: frames N | press Space|X|A | click jump|fire|powerup|pause|resume|restart|menu|leaderboard|tutorial"
        + " | scene MainMenu|PlayScene | achievements | achieve " + string.Join("|", Enum.GetNames(typeof(AchievementName))) + " | quit";

    public static void Main()
    {
        // Uses example.save as the PlayerPrefs file, then prints the first HUD.
        Start("example.save");
        Console.WriteLine(Hud());
        string line;
        // Stops at end of input or at a line that reads quit after trimming; every other line,
        // blank ones too, gets Run's answer.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Run(line));
    }

    /// <summary>A new program start over the save file.</summary>
    public static void Start(string saveFile)
    {
        // Reset comes first: it destroys whatever an earlier Start built and zeroes frames and
        // time, so Start can run again.
        Engine.Reset(saveFile);
        // A lambda, because MainMenu's optional deleteData parameter stops the method group from
        // fitting Action; the menu is built with deleteData false.
        Engine.RegisterScene("MainMenu", () => Scenes.MainMenu());
        Engine.RegisterScene("PlayScene", Scenes.PlayScene);
        SceneManager.LoadScene("MainMenu");
        // Each load is followed by one frame so that the new scene's Start methods run before the
        // next scene replaces it.
        Engine.Step();
        SceneManager.LoadScene("PlayScene");
        Engine.Step();
    }

    /// <summary>Carries out one typed command and answers with the HUD, or with the usage line.</summary>
    public static string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // arg is set only when there are exactly two words, so "frames 5 6" or a bare "press"
        // falls through to the usage line.
        string verb = words.FirstOrDefault(), arg = words.Length == 2 ? words[1] : null;
        if (verb == "frames" && int.TryParse(arg, out int n) && n >= 0)
            Engine.Step(n);
        else if (verb == "press" && new[] { "Space", "X", "A" }.Contains(arg))
            Engine.Press(Enum.Parse<KeyCode>(arg));
        else if (verb == "click" && arg != null && Scenes.Buttons.ContainsKey(arg))
        {
            // Names can be shared: restart and menu sit on both panels, and powerup exists once
            // per character. The first button that is alive, visible and interactable wins, e.g.
            // the result panel's restart after a death.
            var button = Scenes.Buttons[arg].FirstOrDefault(b => b && b.gameObject.activeInHierarchy && b.interactable);
            if (button == null) return arg + " is not active or not interactable now\n" + Hud();
            button.onClick.Invoke();
        }
        else if (verb == "scene" && (arg == "MainMenu" || arg == "PlayScene"))
            SceneManager.LoadScene(arg);
        else if (verb == "achievements" && arg == null)
            GameController.current.GetAchievementManager().ShowAchievements();
        else if (verb == "achieve" && Enum.TryParse(arg, out AchievementName name) && Enum.IsDefined(name))
            GameController.current.GetAchievementManager().SumbitAchievement(name);
        else
            return Usage;
        return Hud();
    }

    public static string Hud()
    {
        // After MainMenu loads, the old LevelController is destroyed, so it reads as false under
        // Unity's null rule.
        if (!Scenes.Level) return "[MainMenu]";
        var player = Scenes.Level.GetPlayerObject();
        // The player copy is named after its prefab plus (Clone), e.g. Joker(Clone), which selects
        // the Joker slot panel.
        var slots = player.name.Contains("Joker") ? Scenes.SlotsJoker : Scenes.SlotsBat;
        // Only the active character's panel is shown, so this takes that character's power-up
        // button.
        var powerUp = Scenes.Buttons["powerup"].First(b => b.gameObject.activeSelf);
        // Bullets come from the Count text of the first Ammo icon; when no Ammo icon is shown, the
        // HUD says 0.
        var ammo = Enumerable.Range(0, Scenes.Icons.childCount).Select(Scenes.Icons.GetChild)
            .FirstOrDefault(t => t.GetComponent<PowerUpScript>().powerUpType == PowerUps.Ammo);
        // Life prints fillAmount as a percentage, e.g. 0.8 gives 80 %. Slots counts the shown slot
        // children against all of them, e.g. 2/5.
        string hud = $"[PlayScene] distance {Scenes.Distance.text} | coins {Scenes.Coins.text} | life {Scenes.Life.fillAmount:P0}"
            + $" | bullets {(ammo ? ammo.GetChild(0).GetComponent<Text>().text : "0")} | jump {Scenes.JumpSymbol.sprite} | shoot {Scenes.ShootSymbol.sprite}"
            + $" | fire {(Scenes.Buttons["fire"][0].interactable ? "ready" : "reloading")} | power-up {(powerUp.interactable ? "ready" : "charging")}"
            + $" | slots {Enumerable.Range(0, slots.childCount).Count(i => slots.GetChild(i).gameObject.activeSelf)}/{slots.childCount}"
            + $" | icons {string.Join(",", Enumerable.Range(0, Scenes.Icons.childCount).Select(i => Scenes.Icons.GetChild(i).GetComponent<PowerUpScript>().powerUpType))}";
        if (Scenes.Tutorial.activeSelf) hud += "\n  tutorial is open (game frozen): click tutorial to close it";
        if (Scenes.PausePanel.activeSelf) hud += "\n  paused: resume, restart, menu";
        if (Scenes.ResultPanel.activeSelf)
            hud += $"\n  result: {Scenes.DeathText.text} | coins {Scenes.ResultCoins.text} | total coins {Scenes.ResultTotal.text}"
                + $" | meters {Scenes.ResultMeters.text} | score {Scenes.ResultScore.text} (restart, menu, leaderboard)";
        return hud;
    }
}
