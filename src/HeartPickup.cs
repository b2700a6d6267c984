/*
 * Heart collected by trigger or contact with a "Player"-tagged object; the heart always
 * disappears, but it restores one health only when the player is below MaxHealth.
 */
using UnityEngine;

public class HeartPickup : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Destroy(gameObject);
            var player = collision.gameObject.GetComponent<Player>();
            
            // The null check covers tagged objects without a Player component; a player at full
            // health still uses up the heart.
            if(player != null && player.Health < player.MaxHealth) {
                player.Health++;
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Destroy(gameObject);
            var player = collision.gameObject.GetComponent<Player>();

            if (player != null && player.Health < player.MaxHealth)
            {
                player.Health++;
            }
        }
    }
}
