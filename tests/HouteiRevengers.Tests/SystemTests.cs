using System.IO;
using System.Linq;
using NovelGame;
using UnityEngine;
using Xunit;

public class SystemTests
{
    [Fact]
    public void BacklogListsWhatWasSaidAndClosesWithoutSkippingALine()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 会話"), "press 会話", "press 被害者との関係", "wait 1",
            "wheel", "press closeButton", "click", "wheel", "right", "click"));
        // -6 is the screen after the first wheel opens the backlog, -5 follows closeButton, and -3
        // follows the second wheel.
        Assert.Contains("open: dialogueWindow Backlog_Panel", game.Screen(-6));
        Assert.Contains("Text_character: 伸頼\nText_sentence: 事務所に一本の電話が入った。殺人の容疑で、女子大生が捕まったらしい。\n", game.Screen(-6));
        Assert.Contains("Text_character: 舞華\nText_sentence: 被害者は、同じサークルの先輩です。でも、ほとんど話したこともなくて……。\n", game.Screen(-6));
        Assert.DoesNotContain("Backlog_Panel", game.Screen(-5));
        // The click after closing must still show 舞華's line, not the next one.
        Assert.Contains("_characterTextObject: 舞華", game.Screen(-4));
        Assert.Contains("Backlog_Panel", game.Screen(-3));
        Assert.DoesNotContain("Backlog_Panel", game.Screen(-2));
        Assert.Contains("_characterTextObject: 舞華", game.Screen(-2));
        Assert.Contains("buttons: [移動] [調査] [会話] [提示]", game.Last);
    }

    [Fact]
    public void HideHidesTheDialogueAndButtonsAndRightBringsThemBack()
    {
        var game = new Game().Slot(1, "CollegeEntrance").Play(Game.Then(Game.Load(1), "press HIDE", "right"));
        // With everything hidden, no panel and no button are listed.
        Assert.Contains("open: \n", game.Screen(-2));
        Assert.Contains("buttons: \n", game.Screen(-2));
        Assert.Contains("open: dialogueWindow", game.Last);
        Assert.Contains("buttons: [移動] [調査] [会話] [提示] [SAVE/LOAD] [HIDE] [OPTION]", game.Last);
    }

    [Fact]
    public void SaveWritesThePickedSlotAndSaysWhyItRefuses()
    {
        var game = new Game().Slot(1, "CollegeEntrance").Play(Game.Then(Game.Load(1), "press SAVE/LOAD", "press SAVE_DecisionButton",
            "press セーブデータ3", "press SAVE_DecisionButton", "press SAVE/LOAD"));
        // -4 follows pressing SAVE_DecisionButton before any slot is picked.
        Assert.Contains("descText: セーブデータが選択されてません。", game.Screen(-4));
        Assert.DoesNotContain("SAVELOAD_Panel", game.Screen(-2));
        // Reopening the panel shows slot 3 labelled with the save time.
        Assert.Matches(@"\[セーブデータ3：\d{4}年\d+月\d+日\d+時\d+分\]", game.Last);
        Assert.Contains("&place CollegeEntrance", File.ReadAllText(game.Savedata("Savedata3.txt")));
        game.Play("press つづきから", "press SAVE_DecisionButton");
        Assert.Contains("descText: タイトル画面なのでセーブはできません。", game.Last);
    }

    [Fact]
    public void LoadRestoresTheSceneAndTheLineBeingReadAndRefusesABlankSlot()
    {
        var game = new Game().Slot(1, "WorkingRoom").Play(Game.Then(Game.Load(1), "wait 1"));
        Assert.DoesNotContain("titlePanel", game.Last);
        Assert.Contains("image BG1: Images/Background/WorkingRoom_1", game.Last);
        Assert.Contains("image C1: Images/Character/komei/komei_1_1_1", game.Last);
        Assert.Contains(": Sound/BGM/investigation1 0.50", game.Last);
        Assert.Contains("_characterTextObject: 孔明", game.Last);
        Assert.Contains("_mainTextObject: そんな", game.Last);
        // Only slot 1 was filled, so slot 2 is blank.
        game.Play("press つづきから", "press セーブデータ2", "press LOAD_DecisionButton");
        Assert.Contains("descText: 空のデータです。読み込みできません。", game.Last);
    }

    [Fact]
    public void SaveThenLoadRestoresFlagsAndEnabledEvidence()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 会話", 3), "press SAVE/LOAD", "press セーブデータ1", "press SAVE_DecisionButton"));
        game.Play(Game.Then(Game.Load(1), "press 提示", "press badge", "press decisionButton", "wait 1"));
        // -4 is the screen right after pressing 提示, so the list shows the evidence enabled before
        // the save.
        Assert.Contains("image contentHolder: Images/Item/resume", game.Screen(-4));
        Assert.Contains("_mainTextObject: バッジ", game.Last);
    }

    [Fact]
    public void ALoadedSlotSavedAgainLoadsWithItsTopicsAndPoints()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 会話", 3), "press SAVE/LOAD", "press セーブデータ1", "press SAVE_DecisionButton"));
        game.Play(Game.Then(Game.Load(1), "press SAVE/LOAD", "press セーブデータ3", "press SAVE_DecisionButton"));
        // Slot 3 was written from a loaded game, so topics and check points must survive two
        // save/load rounds.
        game.Play(Game.Then(Game.Load(3), "press 会話", "right", "press 調査"));
        Assert.Contains("buttons: [closeButton] [巡回中のこと] [防犯カメラの映像]\n", game.Screen(-3));
        Assert.Contains("buttons: [closeButton] [CollegeEntrance_check_1] [CollegeEntrance_check_3] [CollegeEntrance_check_4]\n", game.Last);
    }
}

/// <summary>
/// Shares the collection with StoryTests because this test changes the process's current directory.
/// </summary>
[Collection("in-process")]
public class ScreenCaptureTests
{
    [Fact]
    public void ScreenshotIsWrittenUnderTheSaveCaptureFolder()
    {
        string folder = Game.NewFolder();
        string before = Directory.GetCurrentDirectory();
        // The capture lands relative to the current directory, so it runs inside a fresh folder,
        // and the old directory is restored before reading.
        Directory.SetCurrentDirectory(folder);
        new GameObject("GameManager").AddComponent<NovelGame.ScreenCapture>().CaptureSaveScreen("slot1");
        Directory.SetCurrentDirectory(before);
        byte[] png = File.ReadAllBytes(Path.Combine(folder, "HouteiRevengers_Data", "SaveCapture", "slot1.png"));
        // The first four bytes are the PNG signature; bytes 16 to 23 are the header's big-endian
        // width and height.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, png.Skip(16).Take(8));
    }
}
