// The start: loads the game's scene on the Unity stand-in's frame loop, does the player's part with typed
// commands (one a line on standard input) and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

static class Program
{
    /// <summary>
    /// Each command takes this much simulated time: Do steps one frame of 1/60 s, then Pass fills
    /// the remaining 0.0833 s with five more frames, six in all.
    /// </summary>
    const float CommandTime = 0.1f;

    static readonly string[] Windows =
    {
        "titlePanel", "dialogueWindow", "utilityWindow", "IDOU_Panel", "TEIJI_Panel", "KAIWA_Panel", "SENTAKU_Panel", "CHOSA_Panel",
        "Backlog_Panel", "SAVELOAD_Panel", "OPTION_Panel", "credit_Panel",
    };

    /// <summary>
    /// The first 0.1 s runs Start and the first updates before the opening screen prints. The
    /// method returns 0 when standard input ends, and a command that fails prints its problem
    /// instead of the screen.
    /// </summary>
    static int Main()
    {
        PlayerLoop.Load(Scene.Build());
        Pass(CommandTime);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string problem = Do(words);
            if (problem != null) Console.WriteLine(problem);
            else Print();
        }
        return 0;
    }

    // One command: it acts at the start of a frame, before Update, then a short time passes.
    static string Do(string[] words)
    {
        // A case whose guard fails, such as "wait" with no number, drops to the unknown-command
        // message.
        switch (words[0])
        {
            case "click":
                Input.leftClick = true;
                break;
            case "right":
                Input.rightClick = true;
                break;
            case "wheel":
                Input.wheel = 1;
                break;
            case "ctrl":
                Input.leftControl = true;
                break;
            case "press" when words.Length > 1:
                // N counts matches from 1 and is 1 when missing or not a number; zero or less also
                // picks the first, since Skip of a negative count skips nothing. So "press Save 2"
                // passes over the first active button answering to Save.
                int n = words.Length > 2 && int.TryParse(words[2], out int k) ? k : 1;
                Button button = Active<Button>().Where(b => Answers(b, words[1])).Skip(n - 1).FirstOrDefault();
                if (button == null) return "no active button: " + words[1];
                // The click flag is set as well, so a script reading the mouse in this frame's
                // Update sees the press that the listeners get.
                Input.leftClick = true;
                PlayerLoop.Guard(button.onClick.Invoke);
                break;
            case "slide" when words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                Slider slider = Active<Slider>().FirstOrDefault(s => s.name == words[1]);
                if (slider == null) return "no active slider: " + words[1];
                slider.value = value;
                break;
            // wait skips the frame and the input reset below, so it only passes time: "wait 0.05"
            // runs three frames of 1/60 s.
            case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Pass(seconds);
                return null;
            default:
                return "unknown command: " + string.Join(' ', words);
        }
        PlayerLoop.Step();
        // Inputs are cleared after that one Step, so each lasts exactly one frame.
        Input.leftClick = Input.rightClick = Input.leftControl = false;
        Input.wheel = 0;
        Pass(CommandTime - PlayerLoop.FrameTime);
        return null;
    }

    static void Pass(float seconds)
    {
        // The 1e-6 margin keeps float rounding of 1/60 from adding a frame. Zero or negative
        // seconds run no frame.
        for (double end = PlayerLoop.time + seconds - 1e-6; PlayerLoop.time < end;) PlayerLoop.Step();
    }

    static IEnumerable<T> Active<T>() => PlayerLoop.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);

    static string Label(Button b) => b.GetComponentInChildren<TextMeshProUGUI>()?.text;

    // A button answers to its label's start, or to its object's, its parent's or its sprite's name.
    static bool Answers(Button b, string name)
    {
        // A sprite's name may be a path, so the whole name and the part after its last slash are
        // both tried. The label test is a case-sensitive prefix.
        string sprite = b.image.sprite?.name;
        return Label(b)?.StartsWith(name) == true || new[] { b.name, b.transform.parent?.gameObject.name, sprite, sprite?.Split('/').Last() }.Contains(name);
    }

    /// <summary>
    /// Only the first maxVisibleCharacters characters count, so text not yet shown is left out;
    /// line breaks become spaces to keep one line per text.
    /// </summary>
    static string Visible(TextMeshProUGUI t) => new string(t.text.Take(t.maxVisibleCharacters).ToArray()).Replace("\n", " ");

    static void Print()
    {
        Console.WriteLine($"=== screen {Screen.width}x{Screen.height} {Screen.fullScreenMode}");
        Console.WriteLine("open: " + string.Join(' ', Windows.Intersect(PlayerLoop.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.name))));
        // Empty texts are skipped, as are labels whose parent holds a Button, since those show on
        // the buttons line.
        foreach (TextMeshProUGUI text in Active<TextMeshProUGUI>().Where(t => !string.IsNullOrEmpty(t.text) && t.transform.parent?.gameObject.GetComponent<Button>() == null))
        {
            Console.WriteLine($"{text.name}: {Visible(text)}");
        }
        // A button shows its label, or its object's name when the label is empty, and is marked
        // red only when its image colour equals Color.red exactly.
        Console.WriteLine("buttons: " + string.Join(' ', Active<Button>().Select(b => "[" + (string.IsNullOrEmpty(Label(b)) ? b.name : Label(b)) + (b.image.color.Equals(Color.red) ? " (red)" : "") + "]")));
        foreach (Image image in Active<Image>().Where(i => i.sprite != null)) Console.WriteLine($"image {image.transform.parent?.gameObject.name}: {image.sprite.name}");
        foreach (Slider slider in Active<Slider>()) Console.WriteLine(FormattableString.Invariant($"slider {slider.name}: {slider.value:0.00}"));
        foreach (AudioSource source in Active<AudioSource>().Where(a => a.isPlaying)) Console.WriteLine(FormattableString.Invariant($"sound {source.name}: {source.clip.name} {source.volume:0.00}"));
        foreach (VideoPlayer video in Active<VideoPlayer>().Where(v => v.isPlaying)) Console.WriteLine($"movie: {video.clip.name}");
    }
}
