using System.IO;
using System.Linq;
using Xunit;

public class TitleTests
{
    [Fact]
    public void CreditsOpenAndRightClosesThem()
    {
        var game = new Game().Play("press クレジット", "right");
        Assert.Contains("credit_Panel", game.Screen(1));
        Assert.DoesNotContain("credit_Panel", game.Last);
    }

    [Fact]
    public void OptionsResizeRetypeSetVolumesTestTheSeAndAreKeptForTheNextStart()
    {
        var game = new Game().Play("press 設定", "press size960x540_window", "press speed_5", "wait 1", "press speed_1", "wait 1",
            "slide slider_BGM_Volume 0.8", "slide slider_SE_Volume 0.3", "press SEtestPlay", "press closeButton");
        // Screen(n) is the state after the nth step, and Screen(0) is the title before any step.
        Assert.Contains("OPTION_Panel", game.Screen(1));
        Assert.StartsWith("880x495 Windowed", game.Screen(2));
        Assert.Contains("[size960x540_window (red)]", game.Screen(2));
        Assert.Contains("sampleMessage: サンプルメッセージです。", game.Screen(4));
        // At speed_1 the same one-second wait types only three characters, where speed_5 finished
        // the sample.
        Assert.Contains("sampleMessage: サン\n", game.Screen(6));
        // The slider's 0.8 plays at 0.80 and is stored as &BGMVolume 80.
        Assert.Contains("sound BGM1: Sound/BGM/TitleBGM 0.80", game.Screen(7));
        Assert.Contains("sound SE: Sound/SE/SE_startgame 0.30", game.Screen(9));
        Assert.DoesNotContain("OPTION_Panel", game.Last);
        Assert.Contains("&BGMVolume 80", File.ReadAllText(game.Savedata("systemdata.txt")));

        // A new run on the same game must still find the options saved by the run above.
        game.Play("press 設定");
        Assert.Contains("sound BGM1: Sound/BGM/TitleBGM 0.80", game.Screen(0));
        Assert.Contains("[size960x540_window (red)]", game.Last);
        Assert.Contains("[speed_1 (red)]", game.Last);
        Assert.Contains("slider slider_SE_Volume: 0.30", game.Last);

        game.Slot(1, "CollegeEntrance").Play(Game.Then(Game.Load(1), "press OPTION", "right"));
        Assert.Contains("OPTION_Panel", game.Screen(-2));
        Assert.DoesNotContain("OPTION_Panel", game.Last);
        Assert.Contains("buttons: [移動] [調査] [会話] [提示]", game.Last);
    }

    [Fact]
    public void NewGamePlaysThePrologueAndItsMovieThenOpensChapterOne()
    {
        string[] toChapterOne = { "press はじめから", "wait 6.5", "wait 3", "click", "wait 1", "ctrl", "wait 1", "click", "wait 3.5", "wait 4.5" };
        var game = new Game().Play(toChapterOne);
        Assert.Contains("sound SE: Sound/SE/SE_startgame", game.Screen(1));
        // Only the start of the volume is checked.
        Assert.Matches("sound BGM1: Sound/BGM/TitleBGM 0.4", game.Screen(1));
        Assert.DoesNotContain("titlePanel", game.Screen(1));
        Assert.Contains("_mainTextObject: 弁護士になって三年。\n", game.Screen(3));
        Assert.Contains("_mainTextObject: 弁護士になって三年。依頼", game.Screen(5));
        Assert.Contains("_mainTextObject: ……今", game.Screen(7));
        // The movie is on the screen before last and gone once chapter one's first line shows.
        Assert.Contains("movie: Video/PrologueMovie", game.Screen(-2));
        Assert.DoesNotContain("movie:", game.Last);
        Assert.Contains("_mainTextObject: 事務所", game.Last);
        Assert.Contains("buttons: [SAVE/LOAD] [HIDE] [OPTION]", game.Last);
        // A machine whose numbers take a decimal comma reads the scenario's dotted numbers all the same.
        Assert.Contains("_mainTextObject: 事務所", new Game { Locale = "fr_FR.UTF-8" }.Play(toChapterOne).Last);
    }

    [Fact]
    public void ChoiceShowsItsOptionsAndThePickedOneGivesItsOwnResult()
    {
        string[] toChoice = Game.Until("press 迷う");
        var game = new Game().Play(Game.Then(toChoice, "press 迷う", "wait 1"));
        // -3 is the last screen before an option is pressed.
        Assert.Contains("[引き受ける] [迷う]", game.Screen(-3));
        Assert.Contains("_mainTextObject: ……迷っ", game.Last);
        game.Play(Game.Then(toChoice, "press 引き受ける", "wait 1"));
        Assert.Contains("_mainTextObject: 迷うこ", game.Last);
    }
}
