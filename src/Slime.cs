/*
 * Enemy that chases the nearest player within SiteRange and trades hits by contact. Update cycles
 * two walk sprites and, unless stunned, sets the velocity straight toward the target or to zero. A
 * "Weapon"-tagged touch starts TakeDamage and knocks the slime back; a "Player"-tagged touch
 * starts the player's own TakeDamage and knocks the player away. TakeDamage stuns for 0.25 s so
 * the knockback is not overwritten by chasing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Slime : MonoBehaviour
{
    public float Speed = 1;
    public float SiteRange = 2;
    /// <summary>
    /// Set in the Inspector; left at 0, the first hit kills.
    /// </summary>
    public int Health;

    private Rigidbody2D rbody;
    private SpriteRenderer spriteRend;
    private BoxCollider2D boxCollider2D;

    public Sprite WalkSprite;
    public Sprite WalkSprite2;

    private float walkTimer = 0;

    /// <summary>
    /// Found once in Start, so only players present and tagged at that point are ever chased.
    /// </summary>
    private GameObject[] players;
    public GameObject[] Loot;

    private bool Stunned = false;

    // Start is called before the first frame update
    void Start()
    {
        rbody = GetComponent<Rigidbody2D>();
        spriteRend = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        players = GameObject.FindGameObjectsWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        GameObject target = null;
        walkTimer += Time.deltaTime;
        // Alternates sprites every 0.25 s: WalkSprite2 once the timer passes 0.25, then WalkSprite
        // and a reset at 0.5.
        if (walkTimer > .25 * 2)
        {
            spriteRend.sprite = WalkSprite;
            walkTimer = 0;
        }
        else if (walkTimer > .25)
        {
            spriteRend.sprite = WalkSprite2;
        }

        foreach (var player in players)
        {
            if((player.transform.position - transform.position).magnitude < SiteRange)
            {
                // Keeps the closest player inside SiteRange; with none in range the target stays
                // null and the slime stops.
                if (target == null || (player.transform.position - transform.position).magnitude < (target.transform.position - transform.position).magnitude)
                    target = player;
            }
        }
        if (!Stunned)
        {
            if (target != null)
            {
                rbody.velocity = (target.transform.position - transform.position).normalized * Speed;
            }
            else
            {
                rbody.velocity = new Vector2(0, 0);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Weapon")
        {
            StartCoroutine("TakeDamage");
            // Knockback at speed 5 away from the weapon; it lasts only because TakeDamage has
            // already set Stunned by the time this line runs.
            rbody.velocity = (gameObject.transform.position - collision.gameObject.transform.position).normalized * 5;
        }
        else if (collision.gameObject.tag == "Player")
        {
            // Started on the Player component so the coroutine runs on the player; the knockback
            // then lasts while that player is stunned.
            collision.gameObject.GetComponent<Player>().StartCoroutine("TakeDamage");
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = (collision.gameObject.transform.position - gameObject.transform.position).normalized * 5;
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Weapon")
        {
            StartCoroutine("TakeDamage");
            rbody.velocity = (gameObject.transform.position - collision.gameObject.transform.position).normalized * 5;
        }
        else if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Player>().StartCoroutine("TakeDamage");
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = (collision.gameObject.transform.position - gameObject.transform.position).normalized * 5;
        }
    }

    public IEnumerator TakeDamage()
    {
        Health--;
        if(Health <= 0)
        {
            // One-in-two chance of a drop, as in Jar.
            if (Random.Range(0, 2) == 1 && Loot.Length != 0)
                Instantiate(Loot[Random.Range(0, Loot.Length)], transform.position, transform.rotation);
            Destroy(gameObject);
        }
        Stunned = true;
        yield return new WaitForSeconds(.25f);
        Stunned = false;
    }
}
