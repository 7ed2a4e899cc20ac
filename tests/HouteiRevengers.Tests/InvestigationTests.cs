using System.Linq;
using Xunit;

public class InvestigationTests
{
    [Fact]
    public void MoveIsRestrictedInSectionTwoThenPicksAPlaceAndGoesThere()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 移動"), "press 移動", "wait 1"));
        Assert.Contains("_mainTextObject: 今は", game.Last);

        game.Slot(1, "CollegeEntrance").Play(Game.Then(Game.Load(1), "press 移動", "press decisionButton", "press その他", "press 事務所",
            "press decisionButton", "press 会話", "right", "press 移動", "right"));
        Assert.Contains("IDOU_Panel", game.Screen(-8));
        Assert.Contains("descText: 大学の外。", game.Screen(-7));
        Assert.Contains("image photoLandscape: Images/Background/Jimusyo_naka_chap1", game.Screen(-7));
        Assert.Contains("[接見室] [事務所]", game.Screen(-7));
        Assert.Contains("descText: 自分の法律事務所。", game.Screen(-6));
        Assert.DoesNotContain("IDOU_Panel", game.Screen(-5));
        Assert.Contains("image BG1: Images/Background/Jimusyo_naka_chap1", game.Screen(-5));
        Assert.DoesNotContain("kevin_1_1_1", game.Screen(-5));
        Assert.Contains("[状況の整理] [ひとりごと]", game.Screen(-4));
        Assert.Contains("IDOU_Panel", game.Screen(-2));
        Assert.DoesNotContain("IDOU_Panel", game.Last);
        Assert.Contains("buttons: [移動] [調査] [会話] [提示]", game.Last);

        // 移動 pressed while the college entrance's first lines are read is let be.
        game.Play(Game.Then(Game.Until("wait 5"), "wait 5", "press 移動", "click"));
        Assert.DoesNotContain("IDOU_Panel", game.Last);
    }

    [Fact]
    public void InvestigateShowsTheEnabledPointsAPointsTextThenThePointsAgain()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 調査"), "press 調査", "press CollegeEntrance_check_1", "wait 1", "click", "click", "right"));
        Assert.Contains("buttons: [closeButton] [CollegeEntrance_check_1] [CollegeEntrance_check_3] [CollegeEntrance_check_4]\n", game.Screen(-6));
        Assert.DoesNotContain("CHOSA_Panel", game.Screen(-4));
        Assert.Contains("_mainTextObject: 立派", game.Screen(-4));
        Assert.Contains("open: CHOSA_Panel", game.Screen(-2));
        Assert.DoesNotContain("CHOSA_Panel", game.Last);
        Assert.Contains("buttons: [移動] [調査] [会話] [提示]", game.Last);
    }

    [Fact]
    public void TalkListsThePartnersTopicsAndATopicsText()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 会話"), "press 会話", "press 事件当日のこと", "wait 1"));
        Assert.Contains("buttons: [closeButton] [事件当日のこと] [被害者との関係] [アリバイ]\n", game.Screen(-3));
        Assert.Contains("_characterTextObject: 舞華", game.Last);
        Assert.Contains("_mainTextObject: 朝、大", game.Last);
    }

    [Fact]
    public void PresentShowsTheEvidenceItsPagesAndThePartnersReaction()
    {
        var game = new Game().Play(Game.Then(Game.Until("press 提示"), "press 提示", "press resume", "press slideRightButton", "press slideLeftButton",
            "press closeButton", "press 提示", "press badge", "press decisionButton", "wait 1"));
        string[] items = game.Screen(-9).Split('\n').Where(l => l.StartsWith("image contentHolder")).ToArray();
        Assert.Equal(new[] { "badge", "statement", "resume", "map", "photo", "studentcard" }, items.Select(l => l.Split('/').Last()));
        Assert.Contains("descText: 正門に落ちていた会議のレジュメ。 裏には", game.Screen(-8));
        Assert.Contains("image item_Kakudai: Images/Item/resume_front", game.Screen(-8));
        Assert.Contains("pageNumberText: 1ページ／2ページ", game.Screen(-8));
        Assert.Contains("image item_Kakudai: Images/Item/resume_back", game.Screen(-7));
        Assert.Contains("pageNumberText: 2ページ／2ページ", game.Screen(-7));
        Assert.Contains("image item_Kakudai: Images/Item/resume_front", game.Screen(-6));
        Assert.DoesNotContain("TEIJI_Panel", game.Screen(-5));
        Assert.Contains("_characterTextObject: ケビン", game.Last);
        Assert.Contains("_mainTextObject: 弁護", game.Last);
    }

    [Fact]
    public void MovieInAScenePlaysWithTheDialogueHiddenThenTheNextKomaShows()
    {
        var game = new Game().Play(Game.Then(Game.Until("press CollegeEntrance_check_2"), "press CollegeEntrance_check_2", "wait 1", "click", "wait 1.5"));
        Assert.Contains("movie: Video/SecurityCamera", game.Screen(-2));
        Assert.DoesNotContain("dialogueWindow", game.Screen(-2));
        Assert.DoesNotContain("movie:", game.Last);
        Assert.Contains("_mainTextObject: 舞華", game.Last);
    }
}
