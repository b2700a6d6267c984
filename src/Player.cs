/*
 * Drives one of two player characters, of which only the Active one reads input; Q hands control
 * to OtherPlayer through ToggleActive. Each frame both players check whether they are close enough
 * to win, regenerate stamina and refresh their UI text. The active one aims its weapon at the
 * mouse, hides the weapon when something is directly in front, swings the sword or fires the bow
 * at a stamina cost, moves with WASD and steps through a walk animation. Slime starts TakeDamage,
 * whose short stun lets knockback take effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    private Rigidbody2D rbody;
    private SpriteRenderer spriteRend;
    private BoxCollider2D boxCollider2D;

    //Sprites
    public Sprite idleSprite;
    public Sprite WalkSprite;
    public Sprite WalkSprite2;
    public Sprite BowKnockedSprite;
    public Sprite BowNormalSprite;


    public GameObject Weapon;
    public SpriteRenderer WeaponSprite;
    public GameObject ArrowKnocked;
    public GameObject ArrowPrefab;

    public int Health = 5;
    public int MaxHealth = 5;
    public int GemCount { get; set; }
    public int ArrowCount { get; set; }
    public int Money = 5;

    public float WalkSpeed = 600;
    public float JumpForce = 400;

    public float walkTimer = 0;

    public Player OtherPlayer;
    /// <summary>
    /// Cleared on both players for the rest of the frame when control is handed over, so the same Q
    /// press is not also read by the partner's Update and handed straight back.
    /// </summary>
    private bool CanToggle = true;

    public int playerId;

    public bool Active = false;
    public bool HasBow = false;

    private bool Stunned = false;

    /// <summary>
    /// Regenerates at 10 per second up to maxStamina. Sword use drains 30 per second and each arrow
    /// costs 20, and both need more than 20 to start. Coin pickups can push it above maxStamina.
    /// </summary>
    public float stamina = 100;
    public float maxStamina = 100;

    public Camera myCamera;

    public Text staminaText;
    public Text healthText;
    public Text moneyText;

    private bool UsingSword = false;

    // Start is called before the first frame update
    private void Start()
    {
        rbody = GetComponent<Rigidbody2D>();
        spriteRend = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        ArrowCount = 4;
    }

    // Update is called once per frame
    private void Update()
    {
        if((OtherPlayer.transform.position - transform.position).magnitude < 4)
        {
            SceneManager.LoadScene("WinScene");
        }
        if(stamina < maxStamina)
        {
            stamina += 10 * Time.deltaTime;
        }
        staminaText.text = Mathf.Floor(stamina) + "/" + Mathf.Floor(maxStamina);
        healthText.text = "x" + Health;
        moneyText.text = "x" + Money;
        // An inactive player's velocity is zeroed every frame, so knockback from a slime does not
        // move it.
        if (!Active)
        {
            rbody.velocity = new Vector2(0, 0);
            spriteRend.sprite = idleSprite;
            walkTimer = 0;
        }
        else
        {
            // Uses last frame's aim, because the rotation is set below. The own-collider test is
            // needed because by default a ray that starts inside a collider reports that collider
            // as its hit.
            var weaponHit = Physics2D.Raycast(transform.position, Weapon.transform.rotation * Vector2.right, 1);
            bool blocked = weaponHit.collider != null && weaponHit.collider != boxCollider2D;
            bool moving = false;

            Vector3 worldMousePos = myCamera.ScreenToWorldPoint(Input.mousePosition);
            // Atan2 of player minus mouse points away from the cursor, so 180 degrees is added:
            // mouse straight right gives 180 + 180 = 360, mouse straight above gives -90 + 180 =
            // 90. The result is floored to whole degrees.
            Weapon.transform.rotation = Quaternion.AngleAxis(Mathf.Floor(180 + Mathf.Atan2(transform.position.y - worldMousePos.y, transform.position.x - worldMousePos.x) * Mathf.Rad2Deg), transform.forward);

            // Flips when aiming into the right half (angle below 90 or above 270), so the
            // unflipped sprite is shown while aiming left.
            spriteRend.flipX = !(Weapon.transform.rotation.eulerAngles.z > 90 && Weapon.transform.rotation.eulerAngles.z < 270);
            if (blocked)
            {
                Weapon.SetActive(false);
            }
            else
                Weapon.SetActive(true);

            if (!HasBow)
            {
                // A swing starts only with more than 20 stamina and lasts while the button is
                // held; with regeneration the net drain is 20 per second, so a full 100 lasts
                // about five seconds.
                if(Input.GetMouseButtonDown(0) && stamina > 20)
                {
                    UsingSword = true;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    UsingSword = false;
                    WeaponSprite.color = new Color(.4f, .4f, .4f, 1);
                    WeaponSprite.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                }
                if(stamina < 1)
                {
                    UsingSword = false;
                    WeaponSprite.color = new Color(.4f, .4f, .4f, 1);
                    WeaponSprite.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                }

                if (UsingSword)
                {
                    stamina -= 30 * Time.deltaTime;
                    WeaponSprite.color = new Color(1, 1, 1, 1);
                    WeaponSprite.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                }
            }

            // Stunned is set by TakeDamage for 0.25 s; skipping input keeps a knockback velocity
            // set elsewhere from being overwritten.
            if (!Stunned)
            {
                if (Input.GetKey(KeyCode.D))
                {
                    rbody.velocity = new Vector2(WalkSpeed, rbody.velocity.y);
                    moving = true;
                }
                else if (Input.GetKey(KeyCode.A))
                {
                    rbody.velocity = new Vector2(-WalkSpeed, rbody.velocity.y);
                    moving = true;
                }
                else
                {
                    rbody.velocity = new Vector2(0, rbody.velocity.y);
                }

                if (Input.GetKey(KeyCode.W))
                {
                    rbody.velocity = new Vector2(rbody.velocity.x, WalkSpeed);
                    moving = true;
                }
                else if (Input.GetKey(KeyCode.S))
                {
                    rbody.velocity = new Vector2(rbody.velocity.x, -WalkSpeed);
                    moving = true;
                }
                else
                {
                    rbody.velocity = new Vector2(rbody.velocity.x, 0);
                }
            }

            if (moving)
            {
                walkTimer += Time.deltaTime;
            }
            else
            {
                if (!Stunned)
                {
                    rbody.velocity = new Vector2(0, 0);
                }
                spriteRend.sprite = idleSprite;
                walkTimer = 0;
            }

            if (CanToggle && Input.GetKeyDown(KeyCode.Q))
            {
                StartCoroutine("ToggleActive");
            }

            

            if (HasBow)
            {
                
                if (!blocked && stamina > 20)
                {
                    if (Input.GetMouseButton(0))
                    {
                        ArrowKnocked.SetActive(true);
                        WeaponSprite.sprite = BowKnockedSprite;
                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        ArrowKnocked.SetActive(false);
                        // The arrow is pushed with a force of 750 along the aim and is given this
                        // player so that it is not destroyed on hitting its shooter.
                        var arrow = GameObject.Instantiate(ArrowPrefab, ArrowKnocked.transform.position, Weapon.transform.rotation);
                        arrow.GetComponent<Rigidbody2D>().AddForce(Weapon.transform.rotation * Vector2.right * 750);
                        arrow.GetComponent<Arrow>().player = this;
                        stamina -= 20;

                        WeaponSprite.sprite = BowNormalSprite;
                    }
                }
                else
                {
                    ArrowKnocked.SetActive(false);
                }
            }

            // A 0.5 s walk cycle, checked from the largest threshold down: WalkSprite2 after 0.125
            // s, idle after 0.25, WalkSprite after 0.375, then idle and a restart after 0.5.
            if (walkTimer > .25 * 2)
            {
                spriteRend.sprite = idleSprite;
                walkTimer = 0;
            }
            else if (walkTimer > .25 * 1.5)
            {
                spriteRend.sprite = WalkSprite;
            }
            else if (walkTimer > .25)
            {
                spriteRend.sprite = idleSprite;
            }
            else if (walkTimer > .25 * .5)
            {
                spriteRend.sprite = WalkSprite2;
            }
        }
    }

    

    /// <summary>
    /// Started by name from Slime. Loads the game over scene once health reaches zero, and
    /// otherwise stuns for 0.25 s.
    /// </summary>
    public IEnumerator TakeDamage()
    {
        Health--;
        healthText.text = "x" + Health;
        if(Health <= 0)
        {
            SceneManager.LoadScene("GameOver");
            Destroy(gameObject);
        }
        Stunned = true;
        yield return new WaitForSeconds(.25f);
        Stunned = false;
    }

    /// <summary>
    /// StartCoroutine runs this synchronously up to the yield, so both flags are set before the
    /// partner's Update runs this frame; they reset after the frame ends.
    /// </summary>
    public IEnumerator ToggleActive()
    {
        OtherPlayer.Active = true;
        Active = false;
        CanToggle = false;
        OtherPlayer.CanToggle = false;
        yield return new WaitForEndOfFrame();
        CanToggle = true;
        OtherPlayer.CanToggle = true;
    }
}
