/*
 * Takes hits off the enemy's health and destroys its object at zero or below.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float health = 10f;
    public float attackDamage = 10f;

    public void TakeDamage(float amount)
    {
        health -= amount;
        if (health <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
