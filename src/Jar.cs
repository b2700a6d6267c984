/*
 * Breakable jar: a trigger or contact with a "Weapon"-tagged object destroys it, with a one-in-two
 * chance of first spawning one random prefab from Loot at its position.
 */
using UnityEngine;

public class Jar : MonoBehaviour
{
    public GameObject[] Loot;


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Weapon")
        {
            // Random.Range with ints excludes the upper bound, so this gives 0 or 1; the length
            // check keeps an empty Loot from being indexed.
            if (Random.Range(0, 2) == 1 && Loot.Length != 0)
                Instantiate(Loot[Random.Range(0, Loot.Length)], transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Weapon")
        {
            if (Random.Range(0, 2) == 1 && Loot.Length != 0)
                Instantiate(Loot[Random.Range(0, Loot.Length)], transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
