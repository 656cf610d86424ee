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
        Boot("money=7");
        var first = GameController.current;
        Assert.Equal(7, Save.money);
        Assert.True(GameController.loginForAchievements);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(0, Save.buySomething);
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
        Assert.InRange(Get<int>(Scenes.Level, "firstNumberOfEnemyDeathToGivePowerUp"), 1, 2);
        Assert.Contains("currentPlayer=0", File.ReadAllText(save));
    }

    [Fact]
    public void J03_RunMovesThePlayerAndTheChaserFollows()
    {
        Boot();
        Frames(99);
        Assert.Equal("20", Scenes.Distance.text);
        Assert.Equal(20f, Player.GetComponent<Rigidbody>().velocity.x + 10f, 1);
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
        Click("jump");
        Assert.Equal("double jump", Scenes.JumpSymbol.sprite.name);
        Frames(20);
        float y = Player.transform.position.y;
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
        Assert.Equal("4", Scenes.Icons.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        var enemy = Scenes.Enemies[0].transform.position;
        Assert.Equal(enemy.y + 1.5f, Player.GetComponentInChildren<Animator>().GetIKPosition(AvatarIKGoal.RightHand).y, 3);
        Frames(51);
        Assert.True(Scenes.Buttons["fire"][0].interactable);
    }

    [Fact]
    public void J05_MeleeWithoutAmmoKillsTheBlockingEnemy()
    {
        Boot();
        GameObject.Find("AmmoPowerUp").SetActive(false);
        RunTo(108.9f);
        Frames(10);
        Assert.InRange(X, 108.9f, 109.1f);
        Click("fire");
        Frames(2);
        Assert.False(Scenes.Enemies[0].activeSelf);
        Assert.Equal(2, LevelController.enemyList.Count);
        Assert.Same(Scenes.Enemies[1].transform, Player_Move.enemyTarget);
    }

    [Fact]
    public void J06_CoinsCountByColourAndLightSlots()
    {
        Boot();
        RunTo(22.5f);
        Assert.Equal("9", Scenes.Coins.text);
        Assert.Equal("blue coin", Scenes.CoinImage.sprite.name);
        Assert.Equal("0/5", Lit(Scenes.SlotsBat));
        RunTo(23.5f);
        Assert.Equal("12", Scenes.Coins.text);
        Assert.Equal("red coin", Scenes.CoinImage.sprite.name);
        Assert.Equal("1/5", Lit(Scenes.SlotsBat));
        Assert.False(Scenes.Buttons["powerup"][0].interactable);
        RunTo(73);
        Assert.Equal("60", Scenes.Coins.text);
        Assert.Equal("5/5", Lit(Scenes.SlotsBat));
        Assert.True(Scenes.Buttons["powerup"][0].interactable);
    }

    [Fact]
    public void J07_BoostDoublesSpeedThenEasesBack()
    {
        Boot();
        RunTo(73);
        Click("powerup");
        Assert.Equal("0/5", Lit(Scenes.SlotsBat));
        Assert.False(Scenes.Buttons["powerup"][0].interactable);
        Assert.True(Player_Move.invulnerability);
        Frames(1);
        Assert.Equal(20f, Player.GetComponent<Rigidbody>().velocity.x);
        Frames(100);
        Assert.False(Player_Move.invulnerability);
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
        Scenes.Set(Move, "life", 50f);
        RunTo(91.2f);
        Assert.Equal("Ammo,Shield,Health", Icons);
        Frames(60);
        Assert.Equal(1f, Scenes.Life.fillAmount);
        Assert.Equal("Ammo,Shield", Icons);
        for (int i = 0; i < 300 && Icons.Contains("Shield"); i++) Frames(1);
        Assert.Equal(1f, Scenes.Life.fillAmount);
        Scenes.Set(Move, "bullets", 1);
        Press(KeyCode.X);
        Assert.Equal("", Icons);
        Assert.Equal("melee", Scenes.ShootSymbol.sprite.name);
    }
}

public static class ComponentQueries
{
    public static T[] GetComponentsInChildrenActive<T>(this GameObject root) =>
        Enumerable.Range(0, root.transform.childCount).Select(root.transform.GetChild)
            .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
}
