using Grand_Class_Melee;
using Microsoft.Xna.Framework.Input;
using Xunit;

[Collection("Game")]
public class MenuTests
{
    readonly TestGame game;

    public MenuTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    [Fact]
    public void LogoLeadsToTheMainMenu()
    {
        game.Show(new LogoScreen());
        Assert.Null(game.Screen<MainMenuScreen>());
        game.Frames(400);
        Assert.NotNull(game.Screen<MainMenuScreen>());
    }
}
