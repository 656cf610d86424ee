/*
 * Runs each job of the example game as a short xUnit test. Each Fact boots the game over its own
 * temporary save file through GameTest.Boot. It then drives the game by frames, key presses,
 * button clicks, reflection writes and direct moves of the player, and asserts on scene objects,
 * HUD text, save fields and the save file's text. Time.deltaTime is a fixed 0.02 s times
 * Time.timeScale, so the frame counts below set the times, and through them the distances, that
 * the asserts expect. The tests run one at a time, because the assembly disables test
 * parallelization. ComponentQueries supplies a lookup of active direct children, used to count
 * pooled bullets and drops.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>One short test a job (J1-J15), through the example's scenes as the program joins them.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J01_BootKeepsOneGameControllerAndConnects()
    {
        // The save holds only money=7, so buySomething is absent from it and is expected to read
        // 0.
        Boot("money=7");
        var first = GameController.current;
        Assert.Equal(7, Save.money);
        Assert.True(GameController.loginForAchievements);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(0, Save.buySomething);
        // Loading MainMenu again must keep the same GameController, and the object named
        // GameController must be its GameObject.
        Game.Run("scene MainMenu");
        Assert.Same(first, GameController.current);
        Assert.Same(first.gameObject, GameObject.Find("GameController"));
    }

    [Fact]
    public void J02_RoundStartsWithThePlayerAndAFreshHud()
    {
        Boot();
        Assert.Equal("IronBat(Clone)", Player.name);
        Assert.InRange(X, 0.1f, 0.3f);
        Assert.Equal(1f, Scenes.Life.fillAmount);
        Assert.Equal("single jump", Scenes.JumpSymbol.sprite.name);
        Assert.Equal("melee", Scenes.ShootSymbol.sprite.name);
        Assert.Equal("0/5", Lit(Scenes.SlotsBat));
        Assert.True(Scenes.Buttons["powerup"][0].gameObject.activeSelf);
        Assert.False(Scenes.Buttons["powerup"][1].gameObject.activeSelf);
        Assert.True(Scenes.Level.GetComponent<AudioSource>().isPlaying);
        // The number of kills before the first power-up drop may vary between runs, so only its
        // range 1 to 2 is checked.
        Assert.InRange(Get<int>(Scenes.Level, "firstNumberOfEnemyDeathToGivePowerUp"), 1, 2);
        // The seeded save held only tutorialSeen=1, so finding currentPlayer=0 in it shows the
        // file is rewritten during boot.
        Assert.Contains("currentPlayer=0", File.ReadAllText(save));
    }

    [Fact]
    public void J03_RunMovesThePlayerAndTheChaserFollows()
    {
        Boot();
        Frames(99);
        Assert.Equal("20", Scenes.Distance.text);
        // The run speed is expected to be about 10: velocity.x plus 10 is compared with 20,
        // rounded to one decimal place. The 99 frames cover 1.98 s.
        Assert.Equal(20f, Player.GetComponent<Rigidbody>().velocity.x + 10f, 1);
        // The chaser is expected to keep 10 units behind the player's x.
        Assert.Equal(X - 10, GameObject.Find("Chaser").transform.position.x, 1);
    }

    [Fact]
    public void J04_JumpAndDoubleJump()
    {
        Boot();
        Frames(10);
        Press(KeyCode.Space);
        Frames(10);
        Assert.True(Player.transform.position.y > 1);
        Frames(100);
        // After 100 more frames the player is expected to be back on the ground. A click jumps,
        // and the symbol turns to double jump, meaning a second jump is left.
        Click("jump");
        Assert.Equal("double jump", Scenes.JumpSymbol.sprite.name);
        Frames(20);
        float y = Player.transform.position.y;
        // A second click in the air uses that jump: the symbol returns to single jump and the
        // height grows over the next 5 frames.
        Click("jump");
        Assert.Equal("single jump", Scenes.JumpSymbol.sprite.name);
        Frames(5);
        Assert.True(Player.transform.position.y > y);
    }

    [Fact]
    public void J05_ShootWithAmmoAimsAndReloads()
    {
        Boot();
        RunTo(100);
        Press(KeyCode.X);
        Assert.Single(GameObject.Find("Pool").GetComponentsInChildrenActive<PlayerBullet>());
        Assert.False(Scenes.Buttons["fire"][0].interactable);
        // The ammo pickup met before x = 100 gives 5 bullets (see J08), so one shot leaves 4 on
        // the first icon.
        Assert.Equal("4", Scenes.Icons.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        var enemy = Scenes.Enemies[0].transform.position;
        // The right hand's IK goal is expected to aim 1.5 above the first enemy's position.
        Assert.Equal(enemy.y + 1.5f, Player.GetComponentInChildren<Animator>().GetIKPosition(AvatarIKGoal.RightHand).y, 3);
        // The 51 frames are 1.02 s at timeScale 1. By then the fire button is expected to be
        // usable again.
        Frames(51);
        Assert.True(Scenes.Buttons["fire"][0].interactable);
    }

    [Fact]
    public void J05_MeleeWithoutAmmoKillsTheBlockingEnemy()
    {
        Boot();
        // Turning off the ammo pickup leaves the player without bullets, so the fire button does a
        // melee attack.
        GameObject.Find("AmmoPowerUp").SetActive(false);
        RunTo(108.9f);
        // The first enemy stands at x = 110 (see J09). After 10 more frames the player is expected
        // to be held in front of it, between 108.9 and 109.1.
        Frames(10);
        Assert.InRange(X, 108.9f, 109.1f);
        Click("fire");
        Frames(2);
        Assert.False(Scenes.Enemies[0].activeSelf);
        // Three enemies start in the list, so one melee kill leaves 2, and the target moves on to
        // the second enemy.
        Assert.Equal(2, LevelController.enemyList.Count);
        Assert.Same(Scenes.Enemies[1].transform, Player_Move.enemyTarget);
    }

    [Fact]
    public void J06_CoinsCountByColourAndLightSlots()
    {
        Boot();
        // The red coin is kept here so that the loop below can move the same coin and show it
        // again.
        var red = GameObject.Find("CoinRed");
        RunTo(22.5f);
        Assert.Equal("9", Scenes.Coins.text);
        Assert.Equal("blue coin", Scenes.CoinImage.sprite.name);
        Assert.Equal("0/5", Lit(Scenes.SlotsBat));
        RunTo(23.5f);
        Assert.Equal("12", Scenes.Coins.text);
        Assert.Equal("red coin", Scenes.CoinImage.sprite.name);
        Assert.Equal("1/5", Lit(Scenes.SlotsBat));
        // The power-up button stays unusable until all 5 slots are lit.
        Assert.False(Scenes.Buttons["powerup"][0].interactable);
        RunTo(73);
        Assert.Equal("60", Scenes.Coins.text);
        Assert.Equal("5/5", Lit(Scenes.SlotsBat));
        Assert.True(Scenes.Buttons["powerup"][0].interactable);
        // The red coin is placed 2 ahead of the player six times, which takes the count from 60 to
        // 78. That is 18 in all, or 3 per red coin, while the slots stay at 5/5.
        for (int i = 0; i < 6; i++)
        {
            red.transform.position = new Vector3(X + 2, 1, 0);
            red.SetActive(true);
            RunTo(X + 3);
        }
        Assert.Equal("78", Scenes.Coins.text);
        Assert.Equal("5/5", Lit(Scenes.SlotsBat));
    }

    [Fact]
    public void J07_BoostDoublesSpeedThenEasesBack()
    {
        Boot();
        RunTo(73);
        // At x = 73 all 5 slots are lit (see J06), so the boost can be used. Using it empties the
        // slots again.
        Click("powerup");
        Assert.Equal("0/5", Lit(Scenes.SlotsBat));
        Assert.False(Scenes.Buttons["powerup"][0].interactable);
        Assert.True(Player_Move.invulnerability);
        Frames(1);
        // 20 is twice the run speed of about 10 seen in J03.
        Assert.Equal(20f, Player.GetComponent<Rigidbody>().velocity.x);
        Frames(100);
        Assert.False(Player_Move.invulnerability);
        // After 160 frames in all (3.2 s), the speed factor powerUpActive is expected back at 1.
        Frames(60);
        Assert.Equal(1f, Player_Move.powerUpActive);
    }

    [Fact]
    public void J08_PickupsShowTheirIconsUntilSpent()
    {
        Boot();
        RunTo(80.5f);
        Assert.Equal("Ammo", Icons);
        Assert.Equal("5", Scenes.Icons.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("shoot", Scenes.ShootSymbol.sprite.name);
        RunTo(86);
        Assert.Equal("Ammo,Shield", Icons);
        // life is set to 50 through reflection so that the health pickup has something to restore.
        Scenes.Set(Move, "life", 50f);
        RunTo(91.2f);
        Assert.Equal("Ammo,Shield,Health", Icons);
        Frames(60);
        // After 60 frames the bar is full again and the Health icon is gone, while Ammo and Shield
        // remain.
        Assert.Equal(1f, Scenes.Life.fillAmount);
        Assert.Equal("Ammo,Shield", Icons);
        // Waits at most 300 frames for the shield icon to go. The bar is still full afterwards.
        for (int i = 0; i < 300 && Icons.Contains("Shield"); i++) Frames(1);
        Assert.Equal(1f, Scenes.Life.fillAmount);
        // With one bullet left, one shot spends the ammo: no icon remains and the symbol falls
        // back to melee.
        Scenes.Set(Move, "bullets", 1);
        Press(KeyCode.X);
        Assert.Equal("", Icons);
        Assert.Equal("melee", Scenes.ShootSymbol.sprite.name);
    }

    [Fact]
    public void J09_EnemiesFireAreKilledAndDropAPowerUp()
    {
        Boot();
        // The three enemies start at x = 110, 130 and 160, and the first is the player's target
        // from the start.
        Assert.Equal(new[] { 110f, 130f, 160f }, LevelController.enemyList.Select(e => e.GetTransform().position.x));
        Assert.Same(Scenes.Enemies[0].transform, Player_Move.enemyTarget);
        Assert.NotEmpty(GameObject.Find("Pool").GetComponentsInChildrenActive<BugBullet>());
        // The shield is removed so that the bug bullets can cost life before x = 88.
        GameObject.Find("ShieldPowerUp").SetActive(false);
        RunTo(88);
        Assert.True(Scenes.Life.fillAmount < 1);
        var plan = Get<LevelController.PowerUpsProperties>(Scenes.Level, "firstPowerUp");
        int kills = Get<int>(Scenes.Level, "firstNumberOfEnemyDeathToGivePowerUp");
        // Fires whenever the button allows, for at most 1000 frames, until kills enemies are gone.
        // With kills = 2, the loop stops once one of the three enemies is left.
        for (int i = 0; i < 1000 && LevelController.enemyList.Count > 3 - kills; i++)
        {
            if (Scenes.Buttons["fire"][0].interactable) Engine.Press(KeyCode.X);
            Frames(1);
        }
        float enemyX = Scenes.Enemies[kills - 1].transform.position.x;
        Assert.Same(Scenes.Enemies[kills].transform, Player_Move.enemyTarget);
        Frames(3);
        var drop = Assert.Single(GameObject.Find("Pool").GetComponentsInChildrenActive<PowerUpScript>());
        Assert.Equal(plan.type, drop.powerUpType);
        // The drop is expected 7 units ahead of the last enemy killed. The next planned power-up
        // must differ in type from the one just dropped.
        Assert.Equal(enemyX + 7, drop.transform.position.x, 3);
        Assert.NotEqual(plan.type, Get<LevelController.PowerUpsProperties>(Scenes.Level, "firstPowerUp").type);
    }

    [Fact]
    public void J10_FallIntoTheDeathZoneEndsTheRound()
    {
        Boot();
        RunTo(30);
        // Moving the player to x = 265, y = 0 is expected to send it into the death zone. The loop
        // then waits at most 300 frames for the result panel.
        Player.transform.position = new Vector3(265, 0, 0);
        for (int i = 0; i < 300 && !Scenes.ResultPanel.activeSelf; i++) Frames(1);
        // The meters shown are distanceRun truncated to an integer.
        int meters = (int)Player_Move.distanceRun;
        Assert.Equal(meters + "M", Scenes.ResultMeters.text);
        Assert.Equal("GAME OVER", Scenes.DeathText.text);
        Assert.Equal("18", Scenes.ResultCoins.text);
        // The score is (distanceRun + coins) / 3, cut to an integer. For example, a distanceRun of
        // 60 with 18 coins gives 78 / 3 = 26.
        Assert.Equal(((int)((Player_Move.distanceRun + 18) / 3f)).ToString(), Scenes.ResultScore.text);
        Assert.Equal(Save.highScore, Service.scores["Leaderboard"]);
        Assert.Equal(1, Save.dieTimes);
        Frames(50);
        // The 50 frames after the result give time for one interstitial and for the death camera
        // to reach y = 11, tilted to 345° about x.
        Assert.Equal(1, UM_AdManager.interstitialsShown);
        Assert.Equal(11f, Scenes.Camera.transform.position.y, 3);
        Assert.Equal(345f, Scenes.Camera.transform.eulerAngles.x, 1);
        Assert.Contains("money=18", File.ReadAllText(save));
        Assert.Contains("dieTimes=1", File.ReadAllText(save));
    }

    [Fact]
    public void J10_DeathCameraFoundWhenItComesAfterThePlayer()
    {
        Boot();
        // PlayScene is registered again so that it builds with the camera inactive. The camera is
        // turned on only after 5 frames, so the death camera must still be found when it appears
        // after the player.
        Engine.RegisterScene("PlayScene", () => { Scenes.PlayScene(); Scenes.Camera.SetActive(false); });
        Game.Run("scene PlayScene");
        Frames(5);
        Scenes.Camera.SetActive(true);
        Frames(1);
        Player.transform.position = new Vector3(265, 0, 0);
        Frames(300);
        Assert.Equal(11f, Scenes.Camera.transform.position.y, 3);
    }

    [Fact]
    public void J11_PauseResumeRestartMenuAndLeaderboard()
    {
        Boot();
        Frames(10);
        Click("pause");
        float x = X;
        Frames(10);
        // While paused, frames must not move the player.
        Assert.Equal(x, X);
        Assert.True(Scenes.PausePanel.activeSelf);
        Click("resume");
        Frames(10);
        Assert.True(X > x);
        var level = Scenes.Level;
        Click("pause");
        Click("restart");
        // The old level object must compare false, as a destroyed Unity object does, so restart is
        // expected to replace the level rather than reuse it.
        Assert.False(level);
        Frames(10);
        Assert.True(Scenes.Level && X > 1);
        Click("pause");
        Click("menu");
        Assert.Equal("[MainMenu]", Game.Hud());
        Game.Run("scene PlayScene");
        Frames(1);
        Player.transform.position = new Vector3(265, 0, 0);
        for (int i = 0; i < 300 && !Scenes.ResultPanel.activeSelf; i++) Frames(1);
        var output = new StringWriter();
        // Console output is redirected so that the line the leaderboard prints can be checked.
        System.Console.SetOut(output);
        Click("leaderboard");
        Assert.Contains("Leaderboard Leaderboard: best " + Save.highScore, output.ToString());
    }

    [Fact]
    public void J12_TutorialShowsOnceAndFreezesTheGame()
    {
        Boot("");
        // Boot("") leaves tutorialSeen unset, so the tutorial is due. The cap of 100 frames keeps
        // the loop short if the frozen player never passes 7.5.
        RunTo(7.5f, 100);
        Assert.True(Scenes.Tutorial.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        float x = X;
        // With timeScale 0, Time.deltaTime is 0.02 × 0 = 0, so 10 frames leave X unchanged.
        Frames(10);
        Assert.Equal(x, X);
        Click("tutorial");
        Assert.False(Scenes.Tutorial.activeSelf);
        Frames(10);
        Assert.True(X > x);
        Click("pause");
        Click("restart");
        // After the restart the tutorial must not show again, and the time scale must stay at 1.
        RunTo(12);
        Assert.False(Scenes.Tutorial.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J13_AchievementsAreSubmittedOnlyOnceConnected()
    {
        Boot();
        Game.Run("achieve Run3000");
        GameController.loginForAchievements = false;
        // With loginForAchievements false, Die50 must not reach the service, so only Run3000 is
        // listed.
        Game.Run("achieve Die50");
        Assert.Equal(new[] { "Run3000" }, Service.achievements);
        var output = new StringWriter();
        System.Console.SetOut(output);
        Game.Run("achievements");
        Assert.Contains("Achievements: Run3000", output.ToString());
    }

    [Fact]
    public void J14_SceneEffectsAnimate()
    {
        Boot();
        var spin = Scenes.Props["SpinY"].transform;
        float bounceY = Scenes.Props["Bounce"].transform.position.y, spinY = spin.eulerAngles.y;
        // 25 frames are 0.5 s. In that time the bounce is expected to rise 0.5 and the spin to
        // turn 45°.
        Frames(25);
        Assert.Equal(bounceY + 0.5f, Scenes.Props["Bounce"].transform.position.y, 3);
        Assert.Equal(spinY + 45, spin.eulerAngles.y, 2);
        var color = Scenes.Props["ColorProp"].GetComponent<Renderer>().sharedMaterial.GetColor("_Color");
        // The colour prop's colour is expected to have moved away from pure red: red below 1 and
        // green above 0.
        Assert.True(color.r < 1 && color.g > 0);
        Assert.InRange(Scenes.Props["FloatProp"].GetComponent<Renderer>().sharedMaterial.GetFloat("_Glow"), 0.4f, 0.6f);
        var uv = Scenes.Props["UVProp"].GetComponent<Renderer>();
        // 0.26 = 26 frames × 0.02 s × a scroll speed of 0.5. That is one frame more than the 25
        // stepped above.
        Assert.Equal(26 * 0.02f * 0.5f, uv.sharedMaterials[0].GetTextureOffset("_MainTex").x, 3);
        // The rotation matrix is read from the renderer's own material copies, which materials
        // creates on first use.
        Assert.NotEqual(0f, uv.materials[0].GetMatrix("_Rotation")[0, 1]);
        var lightmap = Scenes.Props["UVProp"].GetComponent<LightMapData>();
        lightmap.GetInfo();
        Assert.Equal(0, lightmap.m_RendererInfo.lightmapIndex);
        Assert.Equal(0.25f, lightmap.m_RendererInfo.lightmapOffsetScale.w);
        Press(KeyCode.X);
        // No ammo has been picked up by then, so the shot is a melee and plays the melee clip.
        Assert.Equal("melee", Player.GetComponent<AudioSource>().clip.name);
        var effect = PoolingController.current.GetEffectObject(ProjectileEffectsOnHit.PlayerBulletHit);
        effect.SetActive(true);
        Frames(25);
        // A hit effect, once shown, is expected to turn itself off within 25 frames.
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void J15_ProgressSurvivesARestartOfTheProgram()
    {
        Boot();
        RunTo(30);
        Save.currentPlayer = 1;
        Save.buySomething = 1;
        Player.transform.position = new Vector3(265, 0, 0);
        Frames(150);
        int highScore = Save.highScore;
        // Game.Start is called directly, not through Boot, so the save file written by the first
        // run is kept and read back.
        Game.Start(save);
        Assert.Equal("Joker(Clone)", Player.name);
        // buySomething = 1 is expected to show the second power-up button after the restart.
        Assert.True(Scenes.Buttons["powerup"][1].gameObject.activeSelf);
        Assert.Equal((1, 1, 1, 1, highScore, 18), (Save.tutorialSeen, Save.buySomething, Save.dieTimes, Save.currentPlayer, Save.highScore, Save.money));
        Assert.True(highScore > 80);
    }
}

public static class ComponentQueries
{
    /// <summary>
    /// Lists the T components on root's direct children that are active themselves. Deeper
    /// descendants are not searched, and children without a T are skipped.
    /// </summary>
    public static T[] GetComponentsInChildrenActive<T>(this GameObject root) =>
        Enumerable.Range(0, root.transform.childCount).Select(root.transform.GetChild)
            .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
}
