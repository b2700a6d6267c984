/*
 * Coin collected by trigger or contact with a "Player"-tagged object: the coin is removed and that
 * player gains one money and ten stamina, which is not capped at maxStamina.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Destroy takes effect at the end of the frame, so the reward lines below still run.
            Destroy(gameObject);
            collision.gameObject.GetComponent<Player>().Money++;
            collision.gameObject.GetComponent<Player>().stamina += 10;
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Destroy(gameObject);
            collision.gameObject.GetComponent<Player>().Money++;
            collision.gameObject.GetComponent<Player>().stamina += 10;
        }
    }
}
