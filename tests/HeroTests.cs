/*
 * Checks the Player script on the active hero: movement, the walk cycle, aiming, sword and bow
 * stamina rules, passing control with Q, the UI text, winning, damage and the following camera.
 * Each test plays frames with held keys and compares positions, sprites and values, often through
 * Near for float results. Hero2 is used for the bow tests.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HeroTests : SceneTest
{
    /// <summary>
    /// The blade's box is enabled only while a swing is in progress.
    /// </summary>
    private BoxCollider2D Blade => hero.WeaponSprite.GetComponent<BoxCollider2D>();

    [Fact]
    public void Update_MovesTheActiveHeroWithWasdAndKeepsTheOtherStill()
    {
        Vector3 start = hero.transform.position, other = scene.Hero2.transform.position;
        Play(30, KeyCode.D, KeyCode.W);
        // WalkSpeed 5 for 30 frames (0.5 s) gives 2.5 on each axis, so a diagonal is not slowed.
        Near(start + new Vector3(2.5f, 2.5f, 0), hero.transform.position);
        Play(30, KeyCode.A, KeyCode.S);
        Near(start, hero.transform.position);
        Assert.Equal(other, scene.Hero2.transform.position);
        // The hero not under control neither moves nor leaves its idle sprite.
        Assert.Same(scene.Hero2.idleSprite, scene.Hero2.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void Update_ShowsTheWalkCycleInOrder()
    {
        var sprite = hero.GetComponent<SpriteRenderer>();
        Play(8, KeyCode.D);
        Assert.Same(hero.WalkSprite2, sprite.sprite);
        Play(8, KeyCode.D);
        Assert.Same(hero.idleSprite, sprite.sprite);
        Play(7, KeyCode.D);
        Assert.Same(hero.WalkSprite, sprite.sprite);
        // At 60 frames per second, the cycle shows walk 2 after 8 frames, idle after 16, walk
        // after 23 and idle again after 32, where walkTimer has just restarted.
        Play(9, KeyCode.D);
        Assert.Same(hero.idleSprite, sprite.sprite);
        Assert.InRange(hero.walkTimer, 0, 0.05f);
    }

    [Fact]
    public void Update_AimsAtTheMouseSeenThroughTheHerosCameraAndHidesTheWeaponWhenBlocked()
    {
        // 100 pixels left of centre is 100 × 10/600 ≈ 1.67 units to the left, which gives an angle
        // of 180°.
        Input.mousePosition = new Vector3(Screen.width / 2 - 100, Screen.height / 2, 0);
        Play(1);
        Assert.Equal(180, hero.Weapon.transform.rotation.eulerAngles.z);
        Assert.False(hero.GetComponent<SpriteRenderer>().flipX);
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height, 0);
        Play(1);
        Assert.Equal(90, hero.Weapon.transform.rotation.eulerAngles.z);
        // The blade's local offset of (1, 0), turned by 90°, lands 1 unit above the hero.
        Near(hero.transform.position + new Vector3(0, 1, 0), hero.WeaponSprite.transform.position);

        // The jar's box spans 0.7 to 1.7 above the hero, so the 1-unit ray reaches it. The hero's
        // own box holds the ray's origin, so the ray skips it.
        Put(scene.Jar, 0, 1.2f);
        Play(1);
        Assert.False(hero.Weapon.activeSelf);
    }

    [Fact]
    public void Sword_SwingsWhilePressedDrainingStamina()
    {
        Play(1, KeyCode.Mouse0);
        Assert.True(Blade.enabled);
        Play(59, KeyCode.Mouse0);
        // One second of swinging leaves stamina close to 80.
        Assert.InRange(hero.stamina, 79.5f, 80.5f);
        Play(1);
        Assert.False(Blade.enabled);
    }

    [Fact]
    public void Sword_NeedsMoreThan20StaminaAndStopsBelow1()
    {
        // Stamina regenerates before the check, so 15 stays at 20 or less for a few frames.
        hero.stamina = 15;
        Play(1, KeyCode.Mouse0);
        Assert.False(Blade.enabled);

        Play(1);
        hero.stamina = 21;
        Play(1, KeyCode.Mouse0);
        Assert.True(Blade.enabled);
        // Below 1, the swing stops even though the button is still held.
        hero.stamina = 0.5f;
        Play(1, KeyCode.Mouse0);
        Assert.False(Blade.enabled);
    }

    [Fact]
    public void Bow_FiresAKnockedArrowAlongTheAimOnRelease()
    {
        UseBow();
        var archer = scene.Hero2;
        Play(5, KeyCode.Mouse0);
        Assert.True(archer.ArrowKnocked.activeSelf);
        Assert.Same(archer.BowKnockedSprite, archer.WeaponSprite.sprite);
        Play(1);
        var arrow = Object.FindObjectsOfType<Arrow>()[0];
        Near(new Vector2(15, 0), arrow.GetComponent<Rigidbody2D>().velocity);
        // The arrow appears at ArrowKnocked's 0.3 offset and has already flown one frame: 15 ×
        // 1/60 = 0.25.
        Near(archer.transform.position + new Vector3(0.3f + 0.25f, 0, 0), arrow.transform.position);
        Assert.Same(archer, arrow.player);
        // Firing costs about 20 stamina, less the regeneration of that frame.
        Assert.InRange(archer.stamina, 80, 81);
        Assert.False(archer.ArrowKnocked.activeSelf);
    }

    [Fact]
    public void Bow_FiresNothingWith20OrLessStaminaOrWhileBlocked()
    {
        UseBow();
        scene.Hero2.stamina = 15;
        Play(5, KeyCode.Mouse0);
        Play(1);
        Assert.False(scene.Hero2.ArrowKnocked.activeSelf);

        scene.Hero2.stamina = 100;
        Put(scene.Jar, 1.2f, 0, scene.Hero2);
        Play(5, KeyCode.Mouse0);
        Play(1);
        Assert.Equal(0, Count<Arrow>());
        // With the jar 1.2 ahead blocking the shot, nothing is fired and no stamina is spent.
        Assert.Equal(100, scene.Hero2.stamina);
    }

    [Fact]
    public void Q_PassesControlOncePerPress()
    {
        Play(1, KeyCode.Q);
        Assert.True(scene.Hero2.Active);
        Assert.False(hero.Active);
        // Holding Q does not switch again, because only the frame the key goes down counts. The
        // key must be released before the next press hands control back.
        Play(10, KeyCode.Q);
        Assert.True(scene.Hero2.Active);
        Play(1);
        Play(1, KeyCode.Q);
        Assert.True(hero.Active);
        Assert.False(scene.Hero2.Active);
    }

    [Fact]
    public void Update_RegeneratesStaminaUpToItsMaximumAndShowsTheHerosValues()
    {
        hero.stamina = 50.5f;
        hero.Health = 3;
        hero.Money = 7;
        Play(60);
        // From 50.5, one second of regeneration shows as 60/100.
        Assert.Equal("60/100", hero.staminaText.text);
        Assert.Equal("x3", hero.healthText.text);
        Assert.Equal("x7", hero.moneyText.text);

        hero.stamina = 99.95f;
        Play(10);
        // Starting near the maximum, stamina stays capped at about 100.
        Assert.InRange(hero.stamina, 100, 100.2f);
    }

    [Fact]
    public void Update_LoadsWinSceneWhenTheHeroesMeet()
    {
        Assert.Null(SceneManager.loadedScene);
        // Heroes 3.9 apart count as having met.
        scene.Hero2.transform.position = hero.transform.position + new Vector3(3.9f, 0, 0);
        Play(1);
        Assert.Equal("WinScene", SceneManager.loadedScene);
    }

    [Fact]
    public void TakeDamage_CostsOneHealthAndStunsKeepingTheKnockback()
    {
        // StartCoroutine runs TakeDamage up to its first yield at once, so health and text change
        // before any frame. The velocity set after it stands in for a knockback.
        hero.StartCoroutine("TakeDamage");
        hero.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        Assert.Equal(4, hero.Health);
        Assert.Equal("x4", hero.healthText.text);
        Play(14, KeyCode.W);
        Assert.Equal(new Vector2(5, 0), hero.GetComponent<Rigidbody2D>().velocity);
        Play(2, KeyCode.W);
        // The stun holds the knockback for 14 frames; by frame 16 (about 0.27 s), W moves the hero
        // up at 5.
        Assert.Equal(new Vector2(0, 5), hero.GetComponent<Rigidbody2D>().velocity);
        Assert.Null(SceneManager.loadedScene);
    }

    [Fact]
    public void TakeDamage_AtNoHealthLoadsGameOverAndRemovesTheHero()
    {
        hero.Health = 1;
        hero.StartCoroutine("TakeDamage");
        // GameOver is requested at once, but the hero stays in the scene until the end of the next
        // frame, because Destroy is deferred.
        Assert.Equal("GameOver", SceneManager.loadedScene);
        Assert.True(InScene(hero.gameObject));
        Play(1);
        Assert.False(InScene(hero.gameObject));
        // The blade goes with the hero because it is a child of a destroyed object.
        Assert.False(InScene(hero.WeaponSprite.gameObject));
    }

    [Fact]
    public void Camera_FollowsTheHeroInsideTheRoomsWindow()
    {
        var view = hero.myCamera.transform;
        Vector3 centre = hero.transform.position;
        Near(centre, view.position);
        Assert.Equal(-10, view.position.z);
        hero.transform.position = centre + new Vector3(-2, 1, 0);
        Play(1);
        Near(centre + new Vector3(-2, 1, 0), view.position);
        hero.transform.position = centre + new Vector3(6, 3, 0);
        Play(1);
        // The camera's offset from the hero's start is held within ±4.3 on x and between -0.7 and
        // 1.7 on y, so (6, 3) becomes (4.3, 1.7).
        Near(centre + new Vector3(4.3f, 1.7f, 0), view.position);
        hero.transform.position = centre + new Vector3(-6, -3, 0);
        Play(1);
        Near(centre + new Vector3(-4.3f, -0.7f, 0), view.position);
    }
}
