using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grand_Class_Melee;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

/// <summary>
/// The game as Main starts it, with frames stepped by hand at 60 per second of game time and keys
/// put into MonoGame's keyboard state as SDL would put them.
/// </summary>
public class TestGame : GrandClassGame
{
    static readonly List<Keys> keyboard = (List<Keys>)typeof(Keyboard)
        .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    TimeSpan total;
    int frame;

    /// <summary>
    /// Draws one frame in 30: a few screens move on in Draw, and software rendering is slow. Each
    /// frame lets finished sounds go first, as Game.Tick does.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            total += TimeSpan.FromMilliseconds(16);
            GameTime time = new GameTime(total, TimeSpan.FromMilliseconds(16));
            FrameworkDispatcher.Update();
            Update(time);
            if (++frame % 30 == 0)
                Draw(time);
        }
    }

    public void Press(params Keys[] keys)
    {
        keyboard.AddRange(keys);
        Frames(1);
        keyboard.RemoveAll(keys.Contains);
        Frames(1);
    }

    public void Hold(Keys key, int frames)
    {
        keyboard.Add(key);
        Frames(frames);
        keyboard.Remove(key);
        Frames(1);
    }

    /// <summary>
    /// Runs frames until the screen is open, at most the given seconds of game time.
    /// </summary>
    public T Await<T>(int seconds = 30) where T : GameScreen
    {
        for (int i = 0; i < seconds * 6 && Screen<T>() == null; i++)
            Frames(10);
        return Screen<T>();
    }

    public T Screen<T>() where T : GameScreen
    {
        return ScreenManager.GetScreens().OfType<T>().LastOrDefault();
    }

    /// <summary>
    /// Clears every screen and opens the ones given, as LoadingScreen would.
    /// </summary>
    public void Show(params GameScreen[] screens)
    {
        foreach (GameScreen screen in ScreenManager.GetScreens())
            ScreenManager.RemoveScreen(screen);
        foreach (GameScreen screen in screens)
            ScreenManager.AddScreen(screen);
        Frames(40);
    }
}

public class GameFixture : IDisposable
{
    public TestGame Game { get; private set; }

    public GameFixture()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Directory.CreateDirectory("Content/Data/Custom");
        Directory.CreateDirectory("Content/Data/Workshop");
        GrandClassGame.SteamInitialized = SteamAPI.Init();
        Game = new TestGame();
        Game.RunOneFrame();
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
