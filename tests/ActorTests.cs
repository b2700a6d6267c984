/*
 * Checks how arrows, pickups, jars and slimes act on the scene built by DungeonScene. Each test
 * places copies of the templates with Put, plays frames with Play while holding the listed keys,
 * and then checks health, money, velocities and which objects remain. Swing and Shoot are the two
 * attack inputs that most tests share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ActorTests : SceneTest
{
    /// <summary>
    /// A one-frame press followed by a frame with nothing held, so the next swing starts from a
    /// fresh press.
    /// </summary>
    private void Swing()
    {
        Play(1, KeyCode.Mouse0);
        Play(1);
    }

    /// <summary>
    /// Five held frames knock an arrow, and the release frame fires it.
    /// </summary>
    private void Shoot()
    {
        Play(5, KeyCode.Mouse0);
        Play(1);
    }

    [Fact]
    public void Arrow_IsRemovedOnItsFirstContact()
    {
        UseBow();
        var slime = Put(scene.Slime, 4, 0, scene.Hero2).GetComponent<Slime>();
        Shoot();
        Play(20);
        Assert.Equal(0, Count<Arrow>());
        // One hit takes the slime from 3 health to 2; the knockback of (5, 0) points along the
        // arrow's flight.
        Assert.Equal(2, slime.Health);
        Near(new Vector2(5, 0), slime.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void Arrow_PassesItsShooterAndOtherArrows()
    {
        UseBow();
        Put(scene.Arrow, 2, 0, scene.Hero2);
        Shoot();
        Play(10);
        // Both arrows survive: the fired one passed its shooter and the placed arrow. After 10
        // more frames at 15 units/s, it is about 0.55 + 2.5 = 3.05 ahead of Hero2.
        Assert.Equal(2, Count<Arrow>());
        Assert.Contains(Object.FindObjectsOfType<Arrow>(), a => a.transform.position.x > scene.Hero2.transform.position.x + 3);
    }

    [Fact]
    public void Coin_GivesMoneyAndStaminaAndIsUsedUp()
    {
        var coin = Put(scene.Coin, 0.3f, 0);
        Play(1);
        Assert.Equal(6, hero.Money);
        Assert.Equal(110, hero.stamina);
        Assert.False(InScene(coin));
    }

    [Fact]
    public void Heart_HealsUpToMaxHealthAndIsUsedUpEvenAtFullHealth()
    {
        var heart = Put(scene.Heart, 0.3f, 0);
        Play(1);
        Assert.Equal(hero.MaxHealth, hero.Health);
        Assert.False(InScene(heart));

        // A heart heals one point: 3 becomes 4.
        hero.Health = 3;
        Put(scene.Heart, 0.3f, 0);
        Play(1);
        Assert.Equal(4, hero.Health);
    }

    [Fact]
    public void Jar_BreaksUnderTheSword()
    {
        var jar = Put(scene.Jar, 2, 0);
        Swing();
        Assert.False(InScene(jar));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void Loot_DropsHalfTheTimeAndNothingWhenThereIsNone(bool slime)
    {
        var prefab = slime ? scene.Slime : scene.Jar;
        // With a slime template at 1 health, every swing removes the actor, so each of the 20
        // rounds can drop loot.
        scene.Slime.GetComponent<Slime>().Health = 1;
        int Loot() => Count<CoinPickup>() + Count<HeartPickup>();
        for (int i = 0; i < 20; i++)
        {
            var actor = Put(prefab, 2, 0);
            Swing();
            Assert.False(InScene(actor));
        }
        // A count strictly between 0 and 20 shows that loot neither always nor never drops.
        Assert.InRange(Loot(), 1, 19);

        int before = Loot();
        // Editing the templates changes every later copy, because Instantiate copies the
        // components as they stand.
        scene.Jar.GetComponent<Jar>().Loot = scene.Slime.GetComponent<Slime>().Loot = new GameObject[0];
        var broken = Put(prefab, 2, 0);
        Swing();
        Assert.False(InScene(broken));
        Assert.Equal(before, Loot());
    }

    [Fact]
    public void Slime_ChasesAHeroInSightWithItsWalkCycle()
    {
        var slime = Put(scene.Slime, 3, 0).GetComponent<Slime>();
        Play(20);
        // Placed 3 away and chasing at Speed 1.5 for 20 frames (1/3 s), the slime closes 0.5
        // units, ending 2.5 away.
        Near(hero.transform.position + new Vector3(2.5f, 0, 0), slime.transform.position);
        Assert.Same(slime.WalkSprite2, slime.GetComponent<SpriteRenderer>().sprite);
        Play(12);
        Assert.Same(slime.WalkSprite, slime.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void Slime_IgnoresHeroesOutOfSightAndChasesTheNearer()
    {
        // At 4.5 units, the hero is beyond the slime's SiteRange of 4.
        var idle = Put(scene.Slime, 4.5f, 0);
        Play(10);
        Near(hero.transform.position + new Vector3(4.5f, 0, 0), idle.transform.position);

        scene.Hero2.transform.position = hero.transform.position + new Vector3(0, 3, 0);
        var chaser = Put(scene.Slime, 2, 2);
        Play(1);
        // From (2, 2), Hero2 at (0, 3) lies √5 ≈ 2.24 away and the hero at (0, 0) lies about 2.83
        // away, so the slime heads for Hero2 along (-2, 1) at speed 1.5.
        Near(new Vector3(-2, 1, 0).normalized * 1.5f, chaser.GetComponent<Rigidbody2D>().velocity);
        // A longer 1/30 s frame leaves the velocity unchanged, showing that it does not scale with
        // deltaTime.
        Engine.Frame(1f / 30);
        Near(new Vector3(-2, 1, 0).normalized * 1.5f, chaser.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void Slime_IsHurtKnockedBackAndStunnedByTheSwordAndRemovedAtNoHealth()
    {
        var slime = Put(scene.Slime, 2, 0).GetComponent<Slime>();
        Play(1, KeyCode.Mouse0);
        Assert.Equal(2, slime.Health);
        Near(new Vector2(5, 0), slime.GetComponent<Rigidbody2D>().velocity);
        Play(1);
        // Still exactly (5, 0) a frame later: while stunned, the slime does not steer.
        Assert.Equal(new Vector2(5, 0), slime.GetComponent<Rigidbody2D>().velocity);

        slime.Health = 1;
        Play(1, KeyCode.Mouse0);
        Assert.False(InScene(slime.gameObject));
    }

    [Fact]
    public void Slime_HurtsAndKnocksBackAHeroItTouches()
    {
        // At 0.9 apart, the two 1-unit boxes overlap, since their half-widths sum to 1. The slime
        // takes one health and pushes the hero away along -x.
        Put(scene.Slime, 0.9f, 0);
        Play(1);
        Assert.Equal(4, hero.Health);
        Assert.Equal(new Vector2(-5, 0), hero.GetComponent<Rigidbody2D>().velocity);
    }
}
