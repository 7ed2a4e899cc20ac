using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NovelGame;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel; this class sets the process-wide
/// Application.dataPath.
/// </summary>
[Collection("in-process")]
public class StoryTests
{
    // The route a player follows, from the title to the court's opening.
    public static readonly string[] ToCourt =
    {
        "press はじめから", "wait 7", "click", "click", "click", "wait 12", "click", "click", "wait 1", "press 迷う", "wait 1", "click",
        "click", "press 移動", "wait 1", "click", "press 会話", "press 被害者との関係", "click", "click", "press 会話", "press アリバイ", "click",
        "click", "click", "click", "wait 2", "click", "wait 5", "click", "click", "click", "press 調査",
        "press CollegeEntrance_check_3", "click", "click", "right", "press 提示", "press badge", "press decisionButton", "click",
        "click", "press 会話", "press 巡回中のこと", "click", "click", "press 会話", "press 防犯カメラの映像", "click", "click", "press 調査",
        "press CollegeEntrance_check_2", "click", "wait 2", "click", "click", "right", "press 移動", "press 大学", "press 校舎前",
        "press decisionButton", "click", "click", "click", "click", "press 会話", "press 舞華ちゃんのこと", "click", "press 会話",
        "press 被害者のこと", "click", "press 会話", "press 昨日の行動", "click", "wait 0.5", "click", "press 移動", "press 大学",
        "press クラブエリア入口", "press decisionButton", "click", "press 調査", "press ClubArea_check_1", "click", "click", "right",
        "press 移動", "press 大学", "press 作業室", "press decisionButton", "click", "click", "press 提示", "press badge",
        "press decisionButton", "click", "click", "press 調査", "press WorkingRoom_check_1", "click", "press WorkingRoom_check_2",
        "click", "press WorkingRoom_check_3", "click", "press WorkingRoom_check_4", "click", "press WorkingRoom_check_5",
        "wait 0.5", "click", "click", "click", "click", "press 移動", "press 大学", "press 購買", "press decisionButton", "click",
        "press 移動", "press 大学", "press 作業室", "press decisionButton", "press 提示", "press card", "press decisionButton", "click",
        "click", "press 調査", "press WorkingRoom_check_6", "click", "click", "click", "wait 1",
    };

    [Fact]
    public void TitleShowsItsButtonsBackgroundAndMusicThenNewGameTypesThePrologue()
    {
        var game = new Game();
        // Written before the run, so the title reads it at start: BGMVolume 80 shows as TitleBGM
        // 0.80.
        File.WriteAllText(game.Savedata("systemdata.txt"), "&WindowSize size1280x720_window\n&MessageSpeed 3\n&BGMVolume 80\n&SEVolume 50\n");
        game.Play("press はじめから", "wait 10");
        Assert.Contains("open: titlePanel", game.Screen(0));
        Assert.Contains("buttons: [はじめから] [つづきから] [設定] [クレジット]", game.Screen(0));
        Assert.Contains("image BG1: Images/Background/TitleBG", game.Screen(0));
        Assert.Contains("sound BGM1: Sound/BGM/TitleBGM 0.80", game.Screen(0));
        Assert.Contains("_characterTextObject: 伸頼", game.Last);
        Assert.Matches("_mainTextObject: 弁護士に", game.Last);
    }

    [Fact]
    public void EveryKomaTheScriptsDisplayIsInTheScenario()
    {
        // Point Application.dataPath at the repository's Assets folder before any scenario is
        // read.
        Application.dataPath = Path.Combine(Game.Repo, "Assets");
        var text = new MainTextController();
        foreach (string file in new[] { "Prologue/Section1_prologue", "Chapter1/Section1", "Omake/Section1_omake_kanondogeza" }) text.ScenarioRead("Scenario/" + file);
        // Only string literals passed to DisplayText are collected; a key built at run time is not
        // checked here.
        var keys = Directory.GetFiles(Path.Combine(Game.Repo, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "DisplayText\\(\"([^\"]+)\"\\)").Select(m => m.Groups[1].Value));
        // The key is the failure message, so a failing run names the missing koma.
        Assert.All(keys, k => Assert.True(text.koma.ContainsKey(k), k));
    }

    [Fact]
    public void RouteReachesTheCourtLosesOnceWinsAndShowsTheBonusScene()
    {
        // The rebuttal run below reuses this prefix, so both branches start from the same
        // testimony.
        string[] toTestimony = Game.Then(ToCourt, "click", "wait 12", "press アイテム", "press badge", "press decisionButton", "wait 3",
            "wait 8", "press アイテム", "press camera", "press decisionButton", "wait 1", "click", "wait 1");
        var game = new Game().Play(Game.Then(toTestimony, "press 質問", "wait 1", "click", "wait 3"));
        // Screens before the prosecutor first speaks are dropped, so court[0] is the court's
        // opening screen.
        string[] court = game.Screens.SkipWhile(s => !s.Contains("_characterTextObject: 検事")).ToArray();
        Assert.Contains(court, s => s.Contains("_mainTextObject: それが証拠だと？"));
        Assert.Contains(court, s => s.Contains("_mainTextObject: この防犯"));
        Assert.Contains(court, s => s.Contains("buttons: [質問] [反駁]"));
        Assert.Contains("value_Trust: 20\nvalue_Mental: 30\nvalue_Impression: 50", court[0]);
        Assert.Contains("image utilityWindow: Images/Utility/img_sashiire_full", court[0]);
        // Impression 50 shows on its slider as 0.50.
        Assert.Contains("slider slider_Impression: 0.50", court[0]);
        // The witness's last line shows before the bonus scene takes over.
        Assert.Contains("_characterTextObject: 証人", game.Screen(-2));
        Assert.Contains("_characterTextObject: かのん", game.Last);
        Assert.Contains("_mainTextObject: 本編に出られな", game.Last);

        // A rebuttal's evidence window, cancelled, goes back to the questioning; confirmed, it presents and closes.
        game.Play(Game.Then(toTestimony, "press 反駁", "right", "press 反駁", "press camera", "press decisionButton"));
        // Counting back, -4 follows the right click that cancels the first rebuttal window, and -2
        // follows the camera pick.
        Assert.Contains("buttons: [質問] [反駁]", game.Screen(-4));
        Assert.Contains("TEIJI_Panel", game.Screen(-2));
        Assert.Contains("buttons: [SAVE/LOAD] [HIDE] [OPTION]\n", game.Last);
        Assert.DoesNotContain("TEIJI_Panel", game.Last);
    }
}
