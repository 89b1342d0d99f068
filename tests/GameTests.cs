// What the game does and the rules it rests on, run through the example host's scenes and
// frame loop, read from the scene.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new instance, so the constructor resets saved progress, input mode and console
/// before it; the engine state behind Host is static, which is why the assembly attribute runs the
/// tests one at a time.
/// </summary>
public class GameTests
{
    readonly StringWriter log = new();

    public GameTests()
    {
        // The saved hi score and round would otherwise carry from one test into the next.
        PlayerPrefs.DeleteAll();
        MenuStart.Input_Dpad = false;
        // The ad stub prints its calls through Debug.Log, and the tests look for them in this log.
        Console.SetOut(log);
    }

    /// <summary>
    /// Load runs one frame after building, so the scene returned is 0.02 s in; Manager is null for
    /// Menu.
    /// </summary>
    static Game_Manager Start(string scene = "Game")
    {
        Host.Command(new[] { "load", scene });
        return Host.Manager;
    }

    static void Wait(float seconds) => Host.Run(seconds);
    static void Do(params string[] command) => Host.Command(command);
    static int Lives(Game_Manager game) => new[] { game.UI_life1, game.UI_life2, game.UI_life3, game.UI_life4, game.UI_life5 }.Count(i => i.gameObject.activeSelf);
    /// <summary>
    /// Clips of the first AudioSource, the one the host adds; nothing here clears the list, so it
    /// grows through a test.
    /// </summary>
    static List<string> Played(Game_Manager game) => game.GetComponent<AudioSource>().played.Select(c => c.name).ToList();
    /// <summary>
    /// The second AudioSource, which the host does not add, carries the looping background music.
    /// </summary>
    static AudioSource Music(Game_Manager game) => game.gameObject.GetComponents<AudioSource>()[1];
    static Vector2 At(GameObject go) => go.transform.position;
    static Vector2 Car(string name) => At(Host.Named(name).Single());
    static Animator CarAnimator(string name) => Host.Named(name).Single().GetComponent<Animator>();

    /// <summary>
    /// Ten flag commands collect every flag of a round, each followed by one frame; the 2 s wait
    /// then lets the round pass and the next one be laid out, as the round-clear test times it.
    /// </summary>
    static void ClearRound()
    {
        for (var i = 0; i < 10; i++)
            Do("flag");
        Wait(2);
    }

    [Fact]
    public void NewGame_ShowsHud_SetsUpRound1_AndCountsDown()
    {
        var game = Start();
        // A fresh profile starts from a 50000 hi score, no score, round 1 and three lives.
        Assert.Equal(("50000", "0", "Round 1", 3), (game.UI_HiScore.text, game.UI_PScore.text, game.UI_Round.text, Lives(game)));
        Assert.True(game.joystic_controller.activeSelf);
        Assert.False(game.uppad.activeSelf || game.dnpad.activeSelf || game.leftpad.activeSelf || game.rightpad.activeSelf);
        Assert.Contains("com.mygame.pupucar.AdsStart.LoadAd", log.ToString());
        Assert.Equal(new Vector2(-3, 0), At(game.Player));
        Assert.Equal(new Vector3(-3, 3, -10), game.MyCamera.transform.position);
        Assert.Equal(new[] { true, false, false, true, false, false }, new[] { game.Wall1, game.Wall2, game.Wall3, game.Tree1, game.Tree2, game.Tree3 }.Select(o => o.activeSelf));
        Assert.Equal(new Vector2(-3, -6), At(Host.Named("Enemy").Single()));
        var flags = Host.Flags();
        Assert.Equal(10, flags.Count);
        Assert.Equal(new[] { true, false }, flags.Take(2).Select(f => f.GetComponent<FlagAI>().flag_special));
        // The first flag placed is the special one.
        Assert.Equal(new Vector2(-17, 60), At(flags[0]));
        Assert.Empty(Host.Named("Stone"));

        // The countdown shows 3 right after loading, 2 at 1 s and 1 at 2 s, with a sound_do for
        // each; at 3 s the round is READYGO, and at 4 s it is PLAYING with the music looping.
        Assert.Equal(("3", Game_Manager.GAME_PREPARE), (game.UI_SysInfo.text, game.Game_Status));
        Wait(1);
        Assert.Equal("2", game.UI_SysInfo.text);
        Wait(1);
        Assert.Equal("1", game.UI_SysInfo.text);
        Assert.Equal(new[] { "sound_do", "sound_do", "sound_do" }, Played(game));
        Wait(1);
        Assert.Equal(Game_Manager.GAME_READYGO, game.Game_Status);
        Assert.False(game.UI_SysInfo.gameObject.activeSelf);
        Assert.Equal("sound_start", Played(game).Last());
        Wait(1);
        var music = Music(game);
        Assert.Equal(Game_Manager.GAME_PLAYING, game.Game_Status);
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("sound_bg", music.clip.name);
    }

    [Fact]
    public void Start_WithDpad_ShowsThePads_AndASavedHiScoreAbove50000_ThatALowerScoreKeeps()
    {
        MenuStart.Input_Dpad = true;
        PlayerPrefs.SetInt("Game_HiScore", 62000);
        var game = Start();
        Assert.False(game.joystic_controller.activeSelf);
        Assert.True(game.uppad.activeSelf && game.dnpad.activeSelf && game.leftpad.activeSelf && game.rightpad.activeSelf);
        Assert.Equal("62000", game.UI_HiScore.text);
        for (var round = 1; round <= 5; round++)
            ClearRound();
        // Every flag of these rounds is doubled, as the special one is collected first: 2 × (100 +
        // … + 1000) = 11000 a round, or 55000 after five. That stays below the saved 62000, so the
        // saved hi score is kept.
        Assert.Equal(("55000", 62000), (game.UI_PScore.text, PlayerPrefs.GetInt("Game_HiScore")));
    }

    [Fact]
    public void SavedRound_ContinuesThatRound_AsAChallengingStage()
    {
        PlayerPrefs.SetInt("Game_Round", 3);
        var game = Start();
        Assert.Equal(("Round 3", "Challenging Stage", true), (game.UI_Round.text, game.UI_SysInfo.text, game.redcar_freeze));
        // A challenging stage has six red cars, five stones and flags laid out from (14, 20); its
        // countdown reaches READYGO by 1.5 s and PLAYING 2 s later.
        Assert.Equal((6, 5, 10), (Host.Named("Enemy").Count(), Host.Named("Stone").Count(), Host.Flags().Count));
        Assert.Equal(new Vector2(14, 20), At(Host.Flags()[0]));
        Wait(1.5f);
        Assert.Equal(Game_Manager.GAME_READYGO, game.Game_Status);
        Wait(2);
        Assert.Equal(Game_Manager.GAME_PLAYING, game.Game_Status);
    }

    [Fact]
    public void Fuel_DropsOneASecond_AndTheGaugeDrawsIt()
    {
        var game = Start();
        Wait(14);
        // Fuel starts at 120, so after 14 s eleven units are gone; the gauge bar's width is
        // fuel/120 of 90% of 15% of the screen width.
        Assert.Equal(109, game.game_fuel);
        Assert.Equal(new[] { "gui_hpbot", "gui_hpgood" }, GUI.draws.Select(d => d.image.name));
        Assert.Equal(109 * Screen.width * 0.15f * 0.9f / 120, GUI.draws[1].rect.width, 3);
    }

    [Fact]
    public void Fuel_StopsWhilePaused_TurnsLowAt30Percent_RefusesCloudsBelow3_AndItsEndUnfreezesTheRedCars()
    {
        PlayerPrefs.SetInt("Game_Round", 3);
        var game = Start();
        Wait(3.5f);
        Do("key", "Escape");
        var fuel = game.game_fuel;
        Wait(3);
        Assert.Equal(fuel, game.game_fuel);
        Do("press", "Dialog_Cancel_But");
        // Each smoke cloud costs 3 fuel, and no time passes in these loops.
        while (game.game_fuel > 40)
            Assert.True(game.Cloud_is_Out());
        while (game.game_fuel > 37)
            Wait(1);
        // At 37 the gauge is still good; at 36, which is 30% of 120, it turns low.
        Assert.Equal("gui_hpgood", GUI.draws[1].image.name);
        Wait(1);
        Assert.Equal((36, "gui_hplow"), (game.game_fuel, GUI.draws[1].image.name));
        Wait(1);
        // From 35 the clouds take fuel down to 2, where one more cloud is refused; the red cars
        // stay frozen until the fuel runs out 3 s later.
        while (game.game_fuel >= 3)
            Assert.True(game.Cloud_is_Out());
        Assert.False(game.Cloud_is_Out());
        Assert.Equal((2, true), (game.game_fuel, game.redcar_freeze));
        Wait(3);
        Assert.Equal((0, false), (game.game_fuel, game.redcar_freeze));
    }

    [Fact]
    public void Steering_JoystickTakesTheStrongerAxis_AndAPadPressIsReleasedAfter015s()
    {
        var game = Start();
        // The stronger axis decides: |−0.8| beats 0.3, so only down is set; |−0.9| beats 0.5, so
        // only left is set.
        game.Joystic_Move(new Vector2(0.3f, -0.8f));
        Assert.Equal((false, true, false, false), (game.is_up, game.is_dn, game.is_left, game.is_right));
        game.Joystic_Move(new Vector2(-0.9f, 0.5f));
        Assert.Equal((false, false, true, false), (game.is_up, game.is_dn, game.is_left, game.is_right));
        game.Joystic_Move(Vector2.zero);
        Assert.False(game.is_up || game.is_dn || game.is_left || game.is_right);
        game.Joystic_Move(Vector2.up);
        game.Joystic_End();
        Assert.False(game.is_up);

        // Up is pressed at 0 s and Right at 0.12 s. By 0.24 s Up, held past 0.15 s, is released
        // while Right, held 0.12 s, still holds; at 0.18 s Right is released too, and every button
        // is back off Dpadp.
        Do("press", "Up_Pressed");
        Assert.Equal(new[] { game.Dpadp, game.Dpad1, game.Dpad1, game.Dpad1 }, new[] { game.Upbut, game.Dnbut, game.Leftbut, game.Rightbut }.Select(b => b.GetComponent<Image>().sprite));
        Wait(0.1f);
        Do("press", "Right_Pressed");
        Wait(0.1f);
        Assert.Equal((false, true), (game.is_up, game.is_right));
        Wait(0.06f);
        Assert.False(game.is_right);
        Assert.DoesNotContain(game.Dpadp, new[] { game.Upbut, game.Dnbut, game.Leftbut, game.Rightbut }.Select(b => b.GetComponent<Image>().sprite));
    }

    [Fact]
    public void Flags_OnlyThePlayerCarCollects_AndTheSpecialMarkBlinks()
    {
        var game = Start();
        var special = Host.Flags()[0];
        var mark = special.GetComponent<FlagAI>().flagMark;
        Assert.Same(special.transform, mark.transform.parent);
        // The special flag's mark is hidden at 0.55 s and shown again by 1.05 s.
        Wait(0.55f);
        Assert.False(mark.activeSelf);
        Wait(0.5f);
        Assert.True(mark.activeSelf);

        // A red car on the flag collects nothing; only the player car driven there does.
        Host.Named("Enemy").Single().transform.position = special.transform.position;
        Wait(Host.Frame);
        Assert.Equal((10, "0"), (Host.Flags().Count, game.UI_PScore.text));
        Do("flag");
        Assert.Equal(9, Host.Flags().Count);
        Assert.DoesNotContain(special, Host.Flags());
    }

    [Fact]
    public void Scoring_NthFlagScoresNx100_DoubledFromTheSpecialOn_WithAFloatingPopup()
    {
        var game = Start();
        var first = Host.Flags()[1].transform.position;
        // flags[1] is an ordinary flag, worth 100. The next flag command reaches the special
        // flags[0], and from there every flag is doubled: the second scores 2 × 200 = 400 and the
        // third 2 × 300 = 600, giving 500 and then 1100.
        Do("drive", first.x.ToString(), first.y.ToString());
        Assert.Equal(("100", "+ 100"), (game.UI_PScore.text, game.UITempScore.text));
        Do("flag");
        Assert.Equal(("500", "+ 200 x2"), (game.UI_PScore.text, game.UITempScore.text));
        Do("flag");
        Assert.Equal(("1100", "+ 300 x2"), (game.UI_PScore.text, game.UITempScore.text));
        // The popup rises and is still up about 1.9 s after the last flag, then is gone by about
        // 2.1 s.
        Wait(1.9f);
        Assert.True(game.UITempScore.gameObject.activeSelf);
        Assert.True(game.UITempScore.transform.position.y > 100);
        Wait(0.2f);
        Assert.False(game.UITempScore.gameObject.activeSelf);
    }

    [Fact]
    public void Scoring_ExtraLivesPast25000And50000_EachOnce_AndTheHiScoreFieldPast50000()
    {
        var game = Start();
        var seen = new List<(int, string)>();
        for (var round = 1; round <= 6; round++)
        {
            ClearRound();
            seen.Add((Lives(game), game.UI_HiScore.text));
        }
        // At 11000 a round, the score passes 25000 in round 3 and 50000 in round 5, each adding
        // one life once; from 55000 on, the hi score follows the score.
        Assert.Equal(new[] { (3, "50000"), (3, "50000"), (4, "50000"), (4, "50000"), (5, "55000"), (5, "66000") }, seen);
        Assert.Equal(66000, PlayerPrefs.GetInt("Game_HiScore"));
    }

    [Fact]
    public void RoundClear_TheTenthFlagPassesTheRound_AndTheNextIsSaved()
    {
        var game = Start();
        Wait(4);
        for (var i = 0; i < 10; i++)
            Do("flag");
        // The tenth flag starts PASSING; 1.5 s later the round is PASSED with fuel unchanged, and
        // at 2 s round 2 is shown, saved and laid out with one stone and fuel back at 120.
        Assert.Equal(Game_Manager.GAME_PASSING, game.Game_Status);
        Assert.Equal("sound_passed", Played(game).Last());
        var fuel = game.game_fuel;
        Wait(1.5f);
        Assert.Equal((Game_Manager.GAME_PASSED, fuel), (game.Game_Status, game.game_fuel));
        Wait(0.5f);
        Assert.Equal(("Round 2", "Round 2", 2), (game.UI_Round.text, game.UI_SysInfo.text, PlayerPrefs.GetInt("Game_Round")));
        Assert.Equal((10, 1, 120), (Host.Flags().Count, Host.Named("Stone").Count(), game.game_fuel));
    }

    [Fact]
    public void RoundFlow_AfterRound20_YouWin()
    {
        PlayerPrefs.SetInt("Game_Round", 20);
        var game = Start();
        ClearRound();
        // Clearing round 20 ends the game in a win: the Cancel button is hidden, the music stops
        // and the ad is shown.
        Wait(1);
        Assert.Equal(("You Win", Game_Manager.GAME_OVER), (game.DialogText.text, game.Game_Status));
        Assert.True(game.DialogGameOver.gameObject.activeSelf);
        Assert.False(game.DialogBut2.gameObject.activeSelf || Music(game).isPlaying);
        Assert.Contains("com.mygame.pupucar.AdsStart.displayInterstitial", log.ToString());
    }

    [Fact]
    public void SmokeScreen_TakesThreeFuel_AndACloudVanishesAfterItsLifetime()
    {
        var game = Start();
        // One cloud from 120 fuel leaves 117.
        Assert.True(game.Cloud_is_Out());
        Assert.Equal(117, game.game_fuel);
        Start("Menu");
        // In the menu, a demo car has let out a cloud by 2.55 s; it is still there 4.9 s later and
        // gone 0.1 s after that.
        Wait(2.55f);
        var cloud = Host.Named("CloudObj").Single();
        Wait(4.9f);
        Assert.Contains(cloud, Host.Live());
        Wait(0.1f);
        Assert.DoesNotContain(cloud, Host.Live());
    }

    [Fact]
    public void Crash_TakesALife_AndRestartsTheRound_KeepingFlagsAndScore()
    {
        var game = Start();
        Wait(4);
        Do("flag");
        var (flags, player) = (Host.Flags(), game.Player);
        // The one flag scored 200, with the special doubling it from the start. The crash takes a
        // life and RESET follows at 1 s. At 2 s the round is prepared again with full fuel, a new
        // player car at (−3, 0), and the score and remaining flags unchanged.
        game.Player_Explosion();
        Assert.Equal(2, Lives(game));
        Wait(1);
        Assert.Equal(Game_Manager.GAME_RESET, game.Game_Status);
        Wait(1);
        Assert.Equal((Game_Manager.GAME_PREPARE, 120, "200"), (game.Game_Status, game.game_fuel, game.UI_PScore.text));
        Assert.NotSame(player, game.Player);
        Assert.Equal(new Vector2(-3, 0), At(game.Player));
        Assert.Equal(flags, Host.Flags());
        Wait(1.5f);
        Assert.Equal(Game_Manager.GAME_READYGO, game.Game_Status);
    }

    [Fact]
    public void Crash_OnAChallengingStage_PassesTheRound_AndItsFlagsVanish()
    {
        PlayerPrefs.SetInt("Game_Round", 3);
        var game = Start();
        Wait(3.5f);
        Do("flag");
        game.Player_Explosion();
        // On a challenging stage a crash counts as passing: by 1.1 s the round is PASSED with its
        // flags gone, and 0.4 s later round 4 is laid out.
        Wait(1.1f);
        Assert.Equal(Game_Manager.GAME_PASSED, game.Game_Status);
        Assert.Empty(Host.Flags());
        Wait(0.4f);
        Assert.Equal(("Round 4", 10), (game.UI_Round.text, Host.Flags().Count));
    }

    [Fact]
    public void Crash_KeepsOneFuelTimer_AndTheLastLifeEndsInGameOver()
    {
        var game = Start();
        Wait(4);
        for (var crash = 0; crash < 2; crash++)
        {
            game.Player_Explosion();
            // 5.5 s lets each crash run through its restart back to play.
            Wait(5.5f);
        }
        var fuel = game.game_fuel;
        Wait(3);
        // Fuel falls 3 in 3 s after two restarts, so only one fuel timer is running.
        Assert.Equal(fuel - 3, game.game_fuel);
        game.Player_Explosion();
        // With the last life, the game-over dialog comes 2 s after the crash and not by 1.9 s.
        Wait(1.9f);
        Assert.NotEqual(Game_Manager.GAME_OVER, game.Game_Status);
        Wait(0.1f);
        Assert.Equal(("Game Over", Game_Manager.GAME_OVER, 0), (game.DialogText.text, game.Game_Status, Lives(game)));
        Assert.False(game.DialogBut2.gameObject.activeSelf || Music(game).isPlaying);
        Assert.Contains("com.mygame.pupucar.AdsStart.displayInterstitial", log.ToString());
        Do("press", "Dialog_OK_But");
        Assert.Single(Host.Named("keyman"));
    }

    [Fact]
    public void Pause_EscapeAsksToQuit_CancelPlaysOn_OkLoadsTheMenu()
    {
        var game = Start();
        Wait(4);
        Do("key", "Escape");
        // Escape pauses with the quit question and both buttons; Cancel hides the dialog and play
        // goes on, while OK loads the menu and shows the ad.
        Assert.Equal(("Are you sure want to quit?", Game_Manager.GAME_PAUSE), (game.DialogText.text, game.Game_Status));
        Assert.True(game.DialogGameOver.gameObject.activeSelf && game.DialogBut1.gameObject.activeSelf && game.DialogBut2.gameObject.activeSelf);
        Do("press", "Dialog_Cancel_But");
        Assert.Equal((false, Game_Manager.GAME_PLAYING), (game.DialogGameOver.gameObject.activeSelf, game.Game_Status));
        Do("key", "Escape");
        Do("press", "Dialog_OK_But");
        Assert.Null(Host.Manager);
        Assert.Equal(3, Host.Live().Count(o => o.GetComponent<Car_Demo>() != null));
        Assert.Contains("com.mygame.pupucar.AdsStart.displayInterstitial", log.ToString());
    }

    [Fact]
    public void MenuDemo_ARedCarStuckInTheClouds_DrivesOnOnceTheyAreGone_TheKeymanNever()
    {
        Start("Menu");
        Wait(1);
        // At 1 s all three demo cars have status 2, and redcar1 has moved left from x 3.
        Assert.Equal(new[] { 2, 2, 2 }, new[] { "keyman", "redcar1", "redcar2" }.Select(car => CarAnimator(car).GetInteger("status")));
        Assert.True(Car("redcar1").x < 3);
        Wait(2.1f);
        var clouds = Host.Named("CloudObj").ToList();
        Assert.Equal(new[] { "CloudObj", "CloudObj6", "CloudObj7" }, clouds.Select(c => c.name));
        // The three clouds sit at (−0.5, 0); a copy of the first is added further left, at (−2,
        // 0).
        Assert.All(clouds, c => Assert.Equal(new Vector2(-0.5f, 0), At(c)));
        GameObject.Instantiate(clouds[0], new Vector3(-2, 0, -1), default);
        Wait(3.9f);
        Assert.True(CarAnimator("redcar1").GetBool("stuck"));
        Assert.False(CarAnimator("redcar2").GetBool("stuck"));
        // keyman moves at 0.4 a second for all 7.02 s since loading, never stopping for the
        // clouds.
        Assert.Equal(-0.4f * 7.02f, Car("keyman").x, 2);
        Wait(0.8f);
        // redcar1 stands at (0, 0); once the clouds are gone it is no longer stuck and drives on
        // to the left.
        Assert.Equal(new Vector2(0, 0), Car("redcar1"));
        Wait(0.7f);
        Assert.Empty(Host.Named("CloudObj"));
        Assert.False(CarAnimator("redcar1").GetBool("stuck"));
        Assert.True(Car("redcar1").x < 0);
    }
}
