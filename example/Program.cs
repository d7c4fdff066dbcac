/*
 * Runs the start scene from text commands read on standard input. Main builds the scene with
 * Scene.Build and runs one frame so every Start fires. For each line it then applies a key, a
 * wait, a score or a UIManager handler call, runs one more frame with any key pressed, and prints
 * the one-line snapshot that State assembles from UIManager's panels, labels, buttons and
 * positions. A failed command prints its error and runs no frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The start: does Unity's part for the game's scripts. Reads commands, one a line, runs a frame after
// each and prints the state. Commands: a UIManager handler's name, with the button's name where it reads
// UIButton.current (OnLevelSelect Level3); key Escape; wait SECONDS; score N (as the ride would).
public static class Program
{
    public static void Main()
    {
        UIManager ui = Scene.Build();
        Player.Frame();
        Console.WriteLine(State(ui));
        string line;
        // The loop ends at the end of input, or once Player.Quit is set, as Application.Quit does.
        while (!Player.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // The key stays None for every command but key, so the frame after a wait or a handler
            // call presses nothing.
            KeyCode key = KeyCode.None;
            try
            {
                // A command word without its argument throws IndexOutOfRangeException on words[1],
                // which the catch below prints.
                if (words[0] == "key") key = Enum.Parse<KeyCode>(words[1]);
                else if (words[0] == "wait") Scene.Wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                else if (words[0] == "score") BikeController.score = int.Parse(words[1]);
                else
                {
                    // GetMethod gives null for a name UIManager has no public method of, and the
                    // throw turns that into the error message. A handler that takes parameters
                    // fails at Invoke, since no arguments are passed.
                    MethodInfo handler = typeof(UIManager).GetMethod(words[0]) ?? throw new ArgumentException("unknown command: " + words[0]);
                    // First throws when no level button has that name. Without a second word,
                    // UIButton.current keeps whatever an earlier command set.
                    if (words.Length > 1) UIButton.current = ui.Levels.First(l => l.name == words[1]).GetComponent<UIButton>();
                    handler.Invoke(ui, null);
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown inside a handler arrive wrapped by reflection, so the inner
                // message is printed. The continue skips both the frame and the state line.
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
                continue;
            }
            Player.Frame(key);
            Console.WriteLine(State(ui));
        }
    }

    static string State(UIManager ui)
    {
        // Every public UIPanel field of UIManager is listed by its field name, and only while the
        // panel is active in the hierarchy and its alpha is above zero. A faded-out panel is
        // therefore left out even when active.
        var shown = typeof(UIManager).GetFields().Where(f => f.FieldType == typeof(UIPanel)).Select(f => (f.Name, panel: (UIPanel)f.GetValue(ui)))
            .Where(p => p.panel.gameObject.activeInHierarchy && p.panel.alpha > 0).Select(p => p.Name).ToList();
        var objects = new (string, GameObject)[] { ("home", ui.home), ("setting", ui.setting), ("help", ui.instructionPanel.transform.GetChild(1).gameObject),
            ("share", ui.twitterButton.gameObject), ("next", ui.NextlevelButton), ("soundOn", ui.soundOnButton), ("rider", BikeController.instance.characterRagdoll) };
        shown.AddRange(objects.Where(o => o.Item2.activeInHierarchy).Select(o => o.Item1));
        var arrows = new[] { ui.leftArrow, ui.rightArrow, ui.menuArrow, ui.bikeLeftArrow, ui.bikeRightArrow }.Where(a => a.gameObject.activeSelf).Select(a => a.name);
        // A star counts only when its image (child 0) is active and has grown past scale zero.
        int stars = LevelComplete.instance.stars.Count(s => s.transform.GetChild(0).gameObject.activeSelf && s.transform.GetChild(0).localScale.x > 0);
        // A level counts as open when its lock, child 1 of the button, is inactive.
        int open = ui.Levels.Count(l => !l.transform.GetChild(1).gameObject.activeSelf);
        return $"[{string.Join(" ", shown)}] level '{ui.levelDisplay.text}' score {ui.scoreDisplay.text} coins '{ui.collectedCoins.text}'"
            + $" result {LevelComplete.instance.score.text} slider {ui.loadingSlider.value:0.00} arrows ({string.Join(" ", arrows)}) stars {stars}"
            + $" open {open} pages {SpringPanel.instance.target.x}/{P(ui.levelScrollView.transform)} bikes {string.Join(" ", ui.Bikes.Select(P))}"
            + $" homePanel {P(ui.homePanel.transform)} levelPanel {P(ui.levelPanel.transform)} bike {P(BikeController.instance.transform)}"
            + $" results {(ui.retry.isEnabled ? "on" : "off")} time {Time.timeScale} game {(UIManager.isGameStart ? "on" : "off")} spinner {Scene.spinner.localEulerAngles.z:0}";
    }

    /// <summary>
    /// Invariant culture keeps the dot as the decimal mark. "0.#" drops a zero fraction and keeps
    /// at most one digit, so -40 prints as "-40" and 12.34 as "12.3".
    /// </summary>
    static string P(Transform t) => FormattableString.Invariant($"{t.localPosition.x:0.#},{t.localPosition.y:0.#}");
}
