/*
 * Runs a placed weapon or player-controlled unit that finds the nearest enemy, aims at it and
 * fires bullets or a damaging laser, while taking damage from enemies that collide with it. Start
 * schedules a target search every half second, which fills the target fields that Update then
 * reads each frame to aim, shoot and drive the health bar. The controllerTurret flag picks between
 * the placed-weapon and controlled-unit behaviour in both the search and Update. When a controlled
 * unit's health runs out, the game manager's GameEnd is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Weapons : MonoBehaviour
{
    [HideInInspector]
    public float weaponCurHealth;
    public GameObject turretObject;
    [SerializeField]
    public RectTransform healthBar;
    public Transform effect;
    [Header("Shooting")]
    public Transform target;
    /// <summary>
    /// Enemy component of the current target; null when the target has none, such as a boss arm.
    /// </summary>
    private Enemy targetEnemy;
    public Transform partToRotate;
    public Transform bulletPrefab;
    public Transform firePoint;
    /// <summary>
    /// Kept between searches and never cleared, so an empty search leaves the previous pick here.
    /// </summary>
    private GameObject nearestEnemy;
    private GameObject gm;
    private bool bossLevel;
    /// <summary>
    /// Seconds left before the next bullet; it starts at zero, so the first shot fires on the first
    /// frame that has a target.
    /// </summary>
    private float fireCountdown;
    public bool useLaser;
    public LineRenderer lineRenderer;
    /// <summary>
    /// Chooses the controlled-unit branch in Update and the UpdateTarget2 search instead of
    /// UpdateTarget.
    /// </summary>
    public bool controllerTurret = false;
    private GameObject[] arms;
    /// <summary>
    /// Scratch buffer for joining the enemy and arm lists on boss levels.
    /// </summary>
    private GameObject[] temp;
    [Header("Movement (Optional)")]
    public bool mobile;
    private GameObject nearestTriggerTile;
    private Transform walkTarget;
    private Animator anim;
    private AudioManager audman;
    [Header("Stats")]
    public int price = 5;
    public float weaponMaxHealth = 30f;
    public float range = 4.5f;
    public float fireRate = 1f;
    public float damageOverTime = 10f;
    public float walkspeed = 10f;

    void Start()
    {
        audman = FindObjectOfType<AudioManager>();
        audman.Play("TurretSpawn");
        gm = GameObject.FindGameObjectWithTag("GM");
        bossLevel = gm.GetComponent<GM>().bossLevel;
        if (!controllerTurret)
        {
            // Re-scanning every 0.5 seconds instead of every frame keeps the tag searches cheap;
            // the first scan runs right away.
            InvokeRepeating("UpdateTarget", 0f, 0.5f);
        }
        else
        {
            InvokeRepeating("UpdateTarget2", 0f, 0.5f);
        }
        Transform spawnEffect = Instantiate(effect, transform.position, transform.rotation);
        // The spawn effect clone is removed two seconds after it appears.
        Destroy(spawnEffect.gameObject, 2f);
        if (useLaser)
        {
            lineRenderer.sortingOrder = 1;
        }
        anim = GetComponent<Animator>();
        weaponCurHealth = weaponMaxHealth;
    }

    void Update()
    {
        // Runs before the death check, so the bar also shows the final value.
        SetHealth(weaponCurHealth, weaponMaxHealth);
        if (!controllerTurret)
        {
            if (weaponCurHealth <= 0)
            {
                if (turretObject != null)
                {
                    Destroy(turretObject);
                }
                Destroy(transform.gameObject);
            }
            if (mobile)
            {
                // Keeps the bar at a fixed offset of half a unit left and 0.7 above the moving
                // unit.
                healthBar.position = new Vector3(transform.position.x - 0.5f, transform.position.y + 0.7f, transform.position.z);
            }
            if (walkTarget == null && mobile)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // Mobile units stop when the last search found no enemy at all.
                anim.SetBool("moving", false);
            }
            //Move towards the walk target (Optional)
            if (mobile && walkTarget != null)
            {
                Vector2 dir = walkTarget.position - transform.position;
                // Normalizing keeps the speed at walkspeed units/s at any distance and frame rate.
                GetComponent<Rigidbody2D>().velocity = dir.normalized * walkspeed;
                // The added 180 degrees turns the sprite's negative x axis toward the walk target;
                // a target straight to the right gives atan2 of 0 and a rotation of 180.
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180));
            }
            //Check if there is a target in range
            if (target == null)
            {
                if (useLaser)
                {
                    if (lineRenderer.enabled == true)
                    {
                        lineRenderer.enabled = false;
                    }
                }
                return;
            }
            //Look at target with specified parts
            Vector2 targetDir = target.position - transform.position;
            partToRotate.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg + 180));
            //Shoot at nearest target
            if (!useLaser)
            {
                if (fireCountdown <= 0f)
                {
                    Shoot();
                    // The interval is the inverse of fireRate: 1 gives one shot per second and 2
                    // gives one every 0.5 seconds. A fireRate of zero makes the countdown
                    // infinite, so no later shot fires.
                    fireCountdown = 1f / fireRate;
                }
                // Decremented in the same frame as the reset, so the interval is counted from the
                // shot's frame.
                fireCountdown -= Time.deltaTime;
            }
            else
            {
                // The laser has no countdown; it draws and deals damage every frame a target
                // exists.
                Laser();
            }
        }
        else
        {
            if (weaponCurHealth <= 0)
            {
                if (turretObject != null)
                {
                    Destroy(turretObject);
                }
                // Losing the controlled unit ends the game rather than just removing the object.
                gm.GetComponent<GM>().GameEnd();
                Destroy(transform.gameObject);
            }
            //Set animation
            if (GetComponent<Rigidbody2D>().velocity == Vector2.zero)
            {
                anim.SetBool("moving", false);
            }
            else
            {
                anim.SetBool("moving", true);
                //Set moving rotation; with no input the unit keeps its heading
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y,
                    GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
            }
            //Check if there is a target in range
            if (target == null)
            {
                return;
            }
            //Look at target with specified parts
            Vector2 dir = target.position - transform.position;
            partToRotate.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180));
            //Shoot at nearest target
            if (fireCountdown <= 0f)
            {
                Shoot();
                fireCountdown = 1f / fireRate;
            }
            fireCountdown -= Time.deltaTime;
        }
    }
    //Setting up a Laser
    private void Laser()
    {
        //Draw a line from the fire point to the target
        if (lineRenderer.enabled == false)
        {
            lineRenderer.enabled = true;
        }
        // Index 1 is the fire point end and index 0 the target end of the beam.
        lineRenderer.SetPosition(1, firePoint.position);
        lineRenderer.SetPosition(0, target.position);
        //Deal damage to enemy over time
        if (targetEnemy != null)
        {
            // Scaling by deltaTime makes damageOverTime a per-second rate: with 10 and a 0.02
            // second frame, 0.2 damage is dealt.
            targetEnemy.TakeDamage(damageOverTime * Time.deltaTime);
        }
        else if (target.tag == "Arm")
        {
            // Boss arms have no Enemy component, so their health field is lowered directly.
            target.GetComponent<FireBossArm>().curHealth -= damageOverTime * Time.deltaTime;
        }
    }
    //Setting the nearest target based on distance
    private void UpdateTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (bossLevel)
        {
            arms = GameObject.FindGameObjectsWithTag("Arm");
            // On boss levels the arms join the candidate list, so the weapon can target them like
            // enemies.
            if (arms != null)
            {
                temp = new GameObject[enemies.Length + arms.Length];
                enemies.CopyTo(temp, 0);
                arms.CopyTo(temp, enemies.Length);
                enemies = temp;
            }
        }
        float shortestDistance = Mathf.Infinity;
        foreach (GameObject enemy in enemies)
        {
            float distToEnemy = Vector2.Distance(enemy.transform.position, transform.position);
            // Strict less-than keeps the first candidate found when two are equally close.
            // Distance is measured in 2D, so z is ignored.
            if (distToEnemy < shortestDistance)
            {
                shortestDistance = distToEnemy;
                nearestEnemy = enemy;
            }
        }
        // With no candidates shortestDistance stays infinite and this test fails, even though
        // nearestEnemy may still hold an earlier pick.
        if (nearestEnemy != null && shortestDistance <= range)
        {
            target = nearestEnemy.transform;
            targetEnemy = target.GetComponent<Enemy>();
        }
        else
        {
            target = null;
        }
        //Set animation and walk target if the unit is mobile
        if (nearestEnemy != null && mobile)
        {
            // Mobile units walk toward the nearest enemy even when it is beyond firing range, then
            // shoot once it comes within range.
            walkTarget = nearestEnemy.transform;
            anim.SetBool("moving", true);
        }
        else
        {
            walkTarget = null;
        }
    }
    //Setting the nearest target based on distance
    private void UpdateTarget2()
    {
        // Same search as UpdateTarget, but it sets no walk target, since this unit is moved by its
        // player.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (bossLevel)
        {
            arms = GameObject.FindGameObjectsWithTag("Arm");
            if (arms != null)
            {
                temp = new GameObject[enemies.Length + arms.Length];
                enemies.CopyTo(temp, 0);
                arms.CopyTo(temp, enemies.Length);
                enemies = temp;
            }
        }
        float shortestDistance = Mathf.Infinity;
        foreach (GameObject enemy in enemies)
        {
            float distToEnemy = Vector2.Distance(enemy.transform.position, transform.position);
            if (distToEnemy < shortestDistance)
            {
                shortestDistance = distToEnemy;
                nearestEnemy = enemy;
            }
        }
        if (nearestEnemy != null && shortestDistance <= range)
        {
            target = nearestEnemy.transform;
            targetEnemy = target.GetComponent<Enemy>();
        }
        else
        {
            target = null;
        }
    }
    //Draw range of weapons in the Unity scene
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Unity calls this only in the editor and only while the object is selected.
        Gizmos.DrawWireSphere(transform.position, range);
    }
    //Instantiate bullet based on weapon fire points
    void Shoot()
    {
        audman.Play("TurretShoot");
        Instantiate(bulletPrefab, firePoint.position, firePoint.rotation);
    }
    //Take damage from enemies that collide with the weapon
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            if (collision.gameObject.GetComponent<Enemy>() != null)
            {
                weaponCurHealth -= collision.gameObject.GetComponent<Enemy>().attackDamage;
            }
            // The hit sound plays for any Enemy-tagged collider, even when no Enemy component
            // supplied damage.
            audman.Play("TurretHit");
        }
    }
    //Update health bar
    private void SetHealth(float _cur, float _max)
    {
        // Health as a fraction of maximum, for example 15 of 30 gives 0.5, which becomes the bar's
        // x scale.
        float _value = _cur / _max;
        healthBar.localScale = new Vector3(_value, healthBar.localScale.y, healthBar.localScale.z);
    }
}
