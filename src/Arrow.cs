using UnityEngine;

/// <summary>
/// Projectile fired by Player; it removes itself on its first contact with anything except another
/// arrow or the player that fired it.
/// </summary>
public class Arrow : MonoBehaviour
{
    private Rigidbody2D rbody;

    public Player player { get; set; }

    // Start is called before the first frame update
    private void Start()
    {
        rbody = GetComponent<Rigidbody2D>(); 
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // player must be set right after Instantiate, before any collision, or this reads a null
        // reference.
        if (collision.gameObject.GetComponent<Arrow>() == null && collision.gameObject != player.gameObject)
        {
            Destroy(gameObject);
        }
    }
}
