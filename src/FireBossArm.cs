using UnityEngine;

public class FireBossArm : MonoBehaviour
{
    public float curHealth = 50f;

    void Update()
    {
        // Lowered by the weapons' lasers.
        if (curHealth <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
