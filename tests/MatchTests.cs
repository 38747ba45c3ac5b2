/*
 * Loads Game scenes from a number and a weapon, as in "scene Game 1 gun". It then moves simulated
 * time with "wait" to check movement, aiming, shooting, slashing, damage, skills, enemy behaviour
 * and a timed object. The expected numbers trace back to the scenes' own setup: a zombie at x 6,
 * bullet and slash damage of 5, and a default attack speed of 0.4.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : Host
{
    /// <summary>
    /// Looks up the player on each access, so after a scene load it returns the new player. Tests
    /// store it in a local while one scene stays loaded.
    /// </summary>
    static Controller Player => Find<Controller>("Player");

    [Fact]
    public void PlayerMovesWithTheAxesAndFacesTheMouse()
    {
        // With the mouse at x 5, right of the player, facing is y 0. One second of moving right
        // must cover more than 0.4.
        Do("scene Game 1 gun", "mouse 5 0", "move 1 0", "wait 1");
        Assert.True(Player.transform.position.x > 0.4f);
        Assert.Equal(true, Player.anim.parameters["walking"]);
        Assert.Equal(0f, Player.transform.eulerAngles.y);

        // With the mouse moved to x -5, facing turns to y 180. A 0.01 tolerance allows for float
        // rounding.
        Do("move 0 0", "mouse -5 0", "wait 0.1");
        Assert.Equal(false, Player.anim.parameters["walking"]);
        Assert.Equal(180f, Player.transform.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void GunShootsNoFasterThanAttackSpeedAndBulletsHurtAndGo()
    {
        Do("scene Game 1 gun", "wait 0.5");
        EnemyFollowPlayer zombie = Find<EnemyFollowPlayer>("Zombie");
        Transform camera = Find<Camera>("Main Camera").transform;
        // Pressing fires at once, and the camera kicks 1.5 back on x, away from the mouse at x 6.
        // By 0.3 s it has returned to x 0.
        Do("mouse 6 0 down");
        Assert.Equal(new Vector3(-1.5f, 0f, -10f), camera.position);
        Do("wait 0.3");
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);
        // Attack speed 0.4 allows one shot at the press and the next only once 0.4 s have passed.
        // That gives one bullet at 0.3 s and two at 0.46 s.
        Assert.Equal(1, Count("Bullet(Clone)"));
        Do("wait 0.16");
        Assert.Equal(2, Count("Bullet(Clone)"));
        Do("wait 0.2");
        // A fill of 0.9 means one bullet took a tenth of the zombie's health.
        Assert.Equal(0.9f, zombie.fill.fillAmount, 0.001f);
        // Four more seconds of firing kill the zombie, which deactivates it and logs "Enemy chet".
        Do("wait 4", "mouse 6 0 up");
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Contains("Enemy chet", output.ToString());
        // After 3.1 s with no firing no bullet is left, so each bullet removes itself within that
        // time.
        Do("wait 3.1");
        Assert.Equal(0, Count("Bullet(Clone)"));
    }

    [Fact]
    public void SwordSwingsToAlternateSidesAndItsSlashHurts()
    {
        // Walking right for 3.5 s brings the player within reach of the zombie at x 6 before it
        // swings.
        Do("scene Game 1 sword", "mouse 6 0", "move 1 0", "wait 3.5", "move 0 0");
        EnemyFollowPlayer zombie = Find<EnemyFollowPlayer>("Zombie");
        Do("mouse 6 0 down", "wait 0.1", "mouse 6 0 up");
        Assert.Equal(1f, Player.swordSprite.localScale.x);
        Assert.Equal(5f, Find<Bullet>("Slash(Clone)").damage);
        Do("wait 0.5", "mouse 6 0 down", "wait 0.1", "mouse 6 0 up");
        // The sword sprite's x scale flips from 1 to -1 between swings, so swings alternate sides.
        Assert.Equal(-1f, Player.swordSprite.localScale.x);
        Do("wait 0.3");
        // Two slashes of 5 give a fill of 0.8, in line with one bullet of 5 giving 0.9.
        Assert.Equal(0.8f, zombie.fill.fillAmount, 0.001f);
    }

    [Fact]
    public void DamageLowersHealthAndAtZeroTheLosePanelsShow()
    {
        Do("scene Game 1 gun", "wait 0.1");
        Controller player = Player;
        // 30 damage taken from 100 leaves a fill of 0.7. The next 70 brings health to exactly
        // zero.
        player.TakeDamage(30f);
        Assert.Equal(0.7f, player.healthBar.fillAmount);
        Assert.False(player.DeadUI.activeSelf);
        player.TakeDamage(70f);
        Assert.True(player.DeadUI.activeSelf && player.thongBaoThuaUI.activeSelf);
        Assert.False(player.gameObject.activeSelf);
    }

    [Fact]
    public void SkillsHealAndSpeedUpAndStrengthenOnlyOnceTheirBossIsGone()
    {
        // Alpha1 heals from the start and lifts HP to 110. Alpha2 and Alpha3 do nothing while
        // their bosses live, so damage stays 5 and attack speed 0.4.
        Do("scene Game 1 gun", "wait 0.1", "key Alpha1", "key Alpha2", "key Alpha3");
        Controller player = Player;
        Assert.Equal(110f, player.currentHP);
        Assert.Equal((5, 0.4f), (player.MyCurrentDamage.damage, player.MyCurrentDamage.attackspeed));

        // 50 damage removes each boss. After that, Alpha2 and Alpha3 raise damage to 20 and cut
        // attack speed to 0.2.
        Find<EnemyFollowPlayer>("Boss_Zombie").TakeDamage(50f);
        Find<EnemyFollowPlayer>("Boss_Fire").TakeDamage(50f);
        Do("wait 0.1", "key Alpha2", "key Alpha3");
        Assert.Equal((20, 0.2f), (player.MyCurrentDamage.damage, player.MyCurrentDamage.attackspeed));
        // After 90 seconds both boosts have worn off and the defaults return.
        Do("wait 90");
        Assert.Equal((5, 0.4f), (player.MyCurrentDamage.damage, player.MyCurrentDamage.attackspeed));
    }

    [Fact]
    public void EnemiesRunAtThePlayerInSightAndHurtOnTouch()
    {
        Do("scene Game 1 gun", "wait 1");
        EnemyFollowPlayer zombie = Find<EnemyFollowPlayer>("Zombie");
        PigGreenScript pig = Find<PigGreenScript>("PigGreen");
        // After one second the zombie still stands at its spawn (6, 0, 0) and is not running,
        // since the player at the origin is not in its sight.
        Assert.Equal(new Vector3(6f, 0f, 0f), zombie.transform.position);
        Assert.Equal(false, zombie.anim.parameters["run"]);
        // The monster stays within 1.9 of (18, 18).
        Assert.True(Vector2.Distance(Find<MonsterController>("Monster").transform.position, new Vector2(18f, 18f)) < 1.9f);

        // Six seconds moving down remove the pig and bring HP from 100 to 60. The route up and
        // then right costs 20 more, leaving 40.
        Do("move 0 -1", "wait 6");
        Assert.False(pig.gameObject.activeSelf);
        Assert.Equal(60f, Player.currentHP);
        Do("move 0 1", "wait 8", "move 1 0", "wait 6");
        Assert.Equal(40f, Player.currentHP);
    }

    [Fact]
    public void ShowTimeHidesItsObject()
    {
        // The object is found at 1.5 s while still active. By 2.1 s it must be hidden.
        Do("scene Game 1 gun", "wait 1.5");
        ShowTime showTime = Find<ShowTime>("BatDau");
        Do("wait 0.6");
        Assert.False(showTime.gameObject.activeSelf);
    }
}
