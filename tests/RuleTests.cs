/*
 * Xunit tests that boot the game through the GameTest helpers, step it frame by frame with
 * simulated input, and assert on controllers, UI, materials and the save file. Most tests start
 * from Boot; the store and delete-data tests instead write the save file, reset the Engine and
 * register scenes themselves before loading. FallIntoTheGap is the shared way to end a run.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Ends a run by putting the player at x 265 and stepping until the result panel shows. The
    /// 300-frame cap keeps a run that never ends from hanging the test, but nothing asserts that
    /// the panel appeared.
    /// </summary>
    static void FallIntoTheGap()
    {
        Player.transform.position = new Vector3(265, 0, 0);
        for (int i = 0; i < 300 && !Scenes.ResultPanel.activeSelf; i++) Frames(1);
    }

    [Fact]
    public void TopSpeedRisesOncePerDistanceStepAndStopsAfterTheLast()
    {
        Boot();
        // Pairs of x position and expected top speed. Both 260 and 270 give 11, so speed changes
        // only at step boundaries. Both 1060 and 2100 give 17, so it stops rising after the last
        // step.
        foreach (var (x, speed) in new[] { (240f, 10f), (260f, 11f), (270f, 11f), (510f, 13f), (760f, 15f), (1060f, 17f), (2100f, 17f) })
        {
            Player.transform.position = new Vector3(x, 0, 0);
            Frames(1);
            Assert.Equal(speed, PlayerChaser.maxSpeedForChaser);
        }
    }

    [Fact]
    public void LeaderboardGetsOnlyABeatenHighScoreWhileConnected()
    {
        // A stored high score of 100000 is not beaten by this run. The shown score is distanceRun
        // divided by 3 and truncated, so 300 units shows "100".
        Boot("tutorialSeen=1 highScore=100000");
        FallIntoTheGap();
        Assert.Equal(((int)(Player_Move.distanceRun / 3f)).ToString(), Scenes.ResultScore.text);
        Assert.Equal(100000, Save.highScore);
        // Zeroing the high score lets the second run beat it. With loginForAchievements off, the
        // new best is saved but nothing reaches Service.scores.
        Save.highScore = 0;
        GameController.loginForAchievements = false;
        Click("restart");
        Frames(1);
        FallIntoTheGap();
        Assert.Equal(Scenes.ResultScore.text, Save.highScore.ToString());
        Assert.Empty(Service.scores);
    }

    [Fact]
    public void AnEnemyHurtsOnceOnTouchMeleeOnlyOnTheGroundAndTrapsHurt()
    {
        Boot();
        // Enemy fire, both power-ups and the power-up drop are switched off, so life changes only
        // through touch, melee and the trap.
        foreach (var enemy in Scenes.Enemies) enemy.GetComponentInChildren<WeaponProperties>().StopShooting();
        GameObject.Find("AmmoPowerUp").SetActive(false);
        GameObject.Find("ShieldPowerUp").SetActive(false);
        Scenes.Set(Scenes.Level, "firstNumberOfEnemyDeathToGivePowerUp", 99);
        RunTo(80);
        Press(KeyCode.Space);
        Frames(5);
        // X pressed while airborne after the jump must leave the melee collider off.
        Press(KeyCode.X);
        Assert.False(Move.playerMeleeProperties.meleeCollider.enabled);
        RunTo(108.9f);
        Frames(100);
        // Life at 0.9 after 100 frames against the first enemy, with its flag set, shows that
        // touching it hurt only once.
        Assert.Equal(0.9f, Scenes.Life.fillAmount, 3);
        Assert.True(Scenes.Enemies[0].GetComponent<GenericEnemy>().iGaveDamageOnTouch);
        Press(KeyCode.X);
        Frames(20);
        Assert.Equal(0.5f, Player.GetComponentInChildren<Animator>().GetIKPositionWeight(AvatarIKGoal.RightHand));
        Scenes.Enemies[1].SetActive(false);
        Scenes.Enemies[2].SetActive(false);
        // With the other two enemies gone, the further drop to 0.7 can only come from the trap.
        RunTo(201);
        Assert.Equal(0.7f, Scenes.Life.fillAmount, 3);
    }

    [Fact]
    public void HandAimsAtTheEnemyOnlyWithinTheHandLimit()
    {
        Boot();
        RunTo(100);
        var enemy = Scenes.Enemies[0].transform;
        Frames(1);
        // In range, the hand's IK target sits 1.5 above the enemy. After the enemy is lifted 10
        // units, the hand falls back to the targetIK transform.
        Assert.Equal(enemy.position.y + 1.5f, Player.GetComponentInChildren<Animator>().GetIKPosition(AvatarIKGoal.RightHand).y, 3);
        enemy.position += new Vector3(0, 10, 0);
        Frames(1);
        Assert.Equal(Get<Transform>(Player.GetComponentInChildren<AnimatorIK>(), "targetIK").position.y, Player.GetComponentInChildren<Animator>().GetIKPosition(AvatarIKGoal.RightHand).y, 3);
    }

    [Fact]
    public void EnemyWeaponFiresCeilAmmoShotsThenReloads()
    {
        Boot();
        var weapon = Scenes.Enemies[0].GetComponentInChildren<WeaponProperties>();
        weapon.StopShooting();
        weapon.ammo = 2.5f;
        weapon.SettingsUpWeapon(Player.transform);
        int frames = 0;
        // Each frame counts as 0.02 seconds, so the range expects 320 to 330 frames. The cap of
        // 1000 stops a weapon that never reloads from looping forever.
        do { Frames(1); frames++; } while (!weapon.ReadyForShooting() && frames < 1000);
        Assert.InRange(frames * 0.02f, 6.4f, 6.6f);
    }

    [Fact]
    public void AShotFromAUsedUpPoolIsSkippedButSpent()
    {
        Boot();
        RunTo(81);
        // Activating five bullets uses up the pool, so the next request returns null.
        for (int i = 0; i < 5; i++) PoolingController.current.GetProjectileObject(ProjectileType.PlayerBullet).SetActive(true);
        Assert.Null(PoolingController.current.GetProjectileObject(ProjectileType.PlayerBullet));
        // The shot still spends ammo, and the icon drops to 4, yet no sixth bullet becomes active.
        Press(KeyCode.X);
        Assert.Equal("4", Scenes.Icons.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(5, GameObject.Find("Pool").GetComponentsInChildrenActive<PlayerBullet>().Length);
    }

    [Fact]
    public void StoreRestoresAdFreeOnlyWithAReceiptAndThenNoAdIsShown()
    {
        File.WriteAllText(save, "tutorialSeen=1");
        LevelController.pause = false;
        Engine.Reset(save);
        Engine.RegisterScene("MainMenu", () => Scenes.MainMenu());
        Engine.RegisterScene("PlayScene", Scenes.PlayScene);
        SceneManager.LoadScene("MainMenu");
        // The receipt is added before the first frame, so the store's restore sees the product ID
        // and records a purchase.
        UnityPurchasing.receipts.Add(Get<string>(Get<IAPController>(GameController.current, "iapController"), "productID"));
        Frames(1);
        Assert.Equal(1, Save.buySomething);
        SceneManager.LoadScene("PlayScene");
        Frames(1);
        FallIntoTheGap();
        Frames(50);
        // After the run ends and 50 more frames pass, neither ad counter may have moved.
        Assert.Equal(0, UM_AdManager.interstitialsShown + Advertisement.shows);
    }

    [Fact]
    public void DeleteDataWipesTheSaveAtBoot()
    {
        File.WriteAllText(save, "money=50\nhighScore=9");
        Engine.Reset(save);
        Engine.RegisterScene("MainMenu", () => Scenes.MainMenu(deleteData: true));
        SceneManager.LoadScene("MainMenu");
        // deleteData zeroes both values in memory and rewrites the file without the money key.
        Assert.Equal((0, 0), (Save.money, Save.highScore));
        Assert.DoesNotContain("money", File.ReadAllText(save));
    }

    [Fact]
    public void UvAnimationScrollsAndRotatesAboutItsPivot()
    {
        Boot();
        Frames(49);
        var material = Scenes.Props["UVProp"].GetComponent<Renderer>().materials[0];
        Assert.Equal(0.5f, material.GetTextureOffset("_MainTex").x, 3);
        var m = material.GetMatrix("_Rotation");
        // The matrix must map the point (1, 0.5), with zero z, to (0.5, 1).
        Assert.Equal(0.5f, m[0, 0] + m[0, 1] * 0.5f + m[0, 3], 3);
        Assert.Equal(1f, m[1, 0] + m[1, 1] * 0.5f + m[1, 3], 3);
    }

    [Fact]
    public void ColourAndFloatCyclesWrapToTheFirstValue()
    {
        Boot();
        Frames(127);
        var color = Scenes.Props["ColorProp"].GetComponent<Renderer>().sharedMaterial.GetColor("_Color");
        // After 127 frames the colour and glow cycles must be back at the first values. The
        // one-decimal rounding and tolerance absorb frame drift.
        Assert.Equal((0.5f, 0f, 0.5f), ((float)System.Math.Round(color.r, 1), color.g, (float)System.Math.Round(color.b, 1)));
        Assert.Equal(0.25f, Scenes.Props["FloatProp"].GetComponent<Renderer>().sharedMaterial.GetFloat("_Glow"), 1);
    }

    [Fact]
    public void PooledEffectGetsItsFullLifetimeEachTimeItIsReused()
    {
        Boot();
        var effect = PoolingController.current.GetEffectObject(ProjectileEffectsOnHit.EnemyBulletHit);
        effect.SetActive(true);
        Frames(20);
        effect.SetActive(false);
        // Reactivating the effect must restart its lifetime. It is still active 20 frames after
        // reuse, 40 after it first appeared, and gone within 6 more.
        effect.SetActive(true);
        Frames(20);
        Assert.True(effect.activeSelf);
        Frames(6);
        Assert.False(effect.activeSelf);
    }
}
