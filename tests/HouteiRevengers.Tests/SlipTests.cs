using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SlipTests
{
    [Fact]
    public void MoveWindowsOwnCloseButtonClosesIt()
    {
        var game = new Game().Slot(1, "CollegeEntrance");
        game.Play(Game.Then(Game.Load(1), "press 移動", "press closeButton"));
        // Screen(-2) is the state after pressing 移動, before the close button is pressed.
        Assert.Contains("IDOU_Panel", game.Screen(-2));
        Assert.DoesNotContain("IDOU_Panel", game.Last);
        Assert.Contains("buttons: [移動] [調査] [会話] [提示]", game.Last);
    }

    [Fact]
    public void SavedCharactersLoadOnceEach()
    {
        var game = new Game();
        game.Play(Game.Then(Game.Until("press 調査"), "press SAVE/LOAD", "press セーブデータ2", "press SAVE_DecisionButton", "wait 0.5"));
        Assert.Contains("image C2: Images/Character/kevin_bean/bean_1_1_1", game.Last);
        game.Play(Game.Load(2));
        // The count runs over the whole screen dump, so a character the load draws twice fails
        // here.
        Assert.Single(Regex.Matches(game.Last, "kevin_1_1_1"));
        Assert.Single(Regex.Matches(game.Last, "bean_1_1_1"));
    }
}
