/*
 * Builds the objects that the game's scripts expect. These are inactive prefab templates, two
 * heroes with their weapon, camera and text objects, and a MapGenerator wired to those prefabs and
 * heroes. Build must run before anything else because it calls Engine.NewScene, which empties the
 * scene list that every new GameObject joins. Prefab makes the templates, Hero fills in a Player,
 * and Child nests objects, so turning a hero's Weapon object carries the blade and the knocked
 * arrow with it. The templates never act themselves; Instantiate copies them, and each copy starts
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene that the scripts expect, with its prefabs, built as the engine would load it; the art is
/// blank sprites. The first frame played on it generates the map.
/// </summary>
public class DungeonScene
{
    /// <summary>
    /// Inactive templates: FindObjectsOfType, FindGameObjectsWithTag, the contact check and the
    /// raycast all skip them, so they only act through their copies.
    /// </summary>
    public GameObject Corner, Wall, Door, Coin, Heart, Arrow, Jar, Slime;
    public Player Hero1, Hero2;
    public MapGenerator Map;

    public static DungeonScene Build()
    {
        // Must come first: each GameObject constructor adds itself to the engine's object list,
        // and NewScene empties that list along with routines, contacts, held input and any loaded
        // scene name.
        Engine.NewScene();
        var scene = new DungeonScene();
        scene.Corner = Prefab("Corner", solid: true);
        scene.Wall = Prefab("Wall", solid: true);
        // A door is passed through, so its collider is a trigger.
        scene.Door = Prefab("Door", solid: false);
        scene.Coin = Prefab("Coin", solid: false);
        scene.Coin.AddComponent<CoinPickup>();
        scene.Heart = Prefab("Heart", solid: false);
        scene.Heart.AddComponent<HeartPickup>();

        // A solid box with a body: Engine.Frame moves it by its velocity and reports
        // OnCollisionEnter2D against other solid boxes, or OnTriggerEnter2D against triggers.
        scene.Arrow = Prefab("Arrow", solid: true);
        scene.Arrow.tag = "Weapon";
        scene.Arrow.AddComponent<Rigidbody2D>();
        // Shrinks the default 1×1 box so that an arrow overlaps only what lies close to its line
        // of flight.
        scene.Arrow.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
        scene.Arrow.AddComponent<Arrow>();

        scene.Jar = Prefab("Jar", solid: true);
        // The loot entries are templates, so anything dropped is a fresh copy of the coin or the
        // heart.
        scene.Jar.AddComponent<Jar>().Loot = new[] { scene.Coin, scene.Heart };

        scene.Slime = Prefab("Slime", solid: true);
        // The body makes the slime move by its velocity each frame and counts it as a moving side
        // in the contact check.
        scene.Slime.AddComponent<Rigidbody2D>();
        var slime = scene.Slime.AddComponent<Slime>();
        slime.WalkSprite = new Sprite { name = "slime walk" };
        slime.WalkSprite2 = new Sprite { name = "slime walk 2" };
        slime.Speed = 1.5f;
        // The tests bear these out: a slime 3 units away chases, one 4.5 away stays put, and one
        // arrow hit leaves Health at 2.
        slime.SiteRange = 4;
        slime.Health = 3;
        slime.Loot = new[] { scene.Coin, scene.Heart };

        scene.Hero1 = Hero("Hero 1", scene.Arrow);
        // Only Hero1 starts under control; Hero2 carries the bow.
        scene.Hero1.Active = true;
        scene.Hero2 = Hero("Hero 2", scene.Arrow);
        scene.Hero2.HasBow = true;
        // Each hero points at the other, so control can pass in both directions.
        scene.Hero1.OtherPlayer = scene.Hero2;
        scene.Hero2.OtherPlayer = scene.Hero1;

        scene.Map = new GameObject("Map").AddComponent<MapGenerator>();
        scene.Map.Corner = scene.Corner;
        scene.Map.Wall = scene.Wall;
        scene.Map.Door = scene.Door;
        scene.Map.Actors = new[] { scene.Slime, scene.Jar };
        scene.Map.player1 = scene.Hero1.gameObject;
        scene.Map.player2 = scene.Hero2.gameObject;
        return scene;
    }

    // An inactive template with a box collider and a sprite.
    private static GameObject Prefab(string name, bool solid)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        // Solid boxes block Physics2D.Raycast, which skips triggers. A contact with a trigger on
        // either side is sent as OnTriggerEnter2D rather than OnCollisionEnter2D.
        prefab.AddComponent<BoxCollider2D>().isTrigger = !solid;
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return prefab;
    }

    private static Player Hero(string name, GameObject arrowPrefab)
    {
        var hero = new GameObject(name) { tag = "Player" };
        // The body lets knockback velocity move the hero, and it makes the hero's child colliders
        // count as moving through HasBody's walk up the parents.
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<BoxCollider2D>();
        hero.AddComponent<SpriteRenderer>();
        var player = hero.AddComponent<Player>();
        player.idleSprite = new Sprite { name = "idle" };
        player.WalkSprite = new Sprite { name = "walk" };
        player.WalkSprite2 = new Sprite { name = "walk 2" };
        player.BowNormalSprite = new Sprite { name = "bow" };
        player.BowKnockedSprite = new Sprite { name = "bow knocked" };
        // Crosses a room, 16 units, in about three seconds.
        player.WalkSpeed = 5;
        player.ArrowPrefab = arrowPrefab;

        player.Weapon = Child("Weapon", hero, new Vector3(0, 0, 0));
        // The blade reaches 1.75 ahead, past the 1-unit ray that hides the weapon.
        var blade = Child("WeaponSprite", player.Weapon, new Vector3(1, 0, 0));
        blade.tag = "Weapon";
        player.WeaponSprite = blade.AddComponent<SpriteRenderer>();
        var edge = blade.AddComponent<BoxCollider2D>();
        edge.size = new Vector2(1.5f, 0.5f);
        edge.isTrigger = true;
        // The blade box starts disabled; the sword tests find it enabled only while Mouse0 is held
        // and stamina allows a swing.
        edge.enabled = false;
        // Knocked close enough that a fired arrow first overlaps its shooter.
        player.ArrowKnocked = Child("ArrowKnocked", player.Weapon, new Vector3(0.3f, 0, 0));
        player.ArrowKnocked.SetActive(false);

        var view = new GameObject(name + " Camera");
        // At z = -10 the camera sits behind the 2D plane; ScreenToWorldPoint adds the mouse z of 0
        // to this depth.
        view.transform.position = new Vector3(0, 0, -10);
        player.myCamera = view.AddComponent<Camera>();
        view.AddComponent<PlayerCamera>().player = hero;

        // These Text objects hold the values that Program prints and that the tests compare, such
        // as "60/100" and "x3".
        player.staminaText = new GameObject(name + " Stamina").AddComponent<Text>();
        player.healthText = new GameObject(name + " Health").AddComponent<Text>();
        player.moneyText = new GameObject(name + " Money").AddComponent<Text>();
        return player;
    }

    /// <summary>
    /// The parent is set before localPosition, so the child's world position is derived from the
    /// parent's position and rotation.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }
}
