/*
 * A grid tile that tracks whether a stationary weapon sits on it and reacts to clicks. An enemy
 * entering a free tile switches it to triggerSprite, and clicking it then restores the default
 * sprite and plays a short particle effect. Any weapon touching the tile also restores the default
 * sprite. While a buyable is selected, hovering grays the tile, and a click buys that turret here
 * if GM money covers its price and the tile is free.
 */
using UnityEngine;

public class TileScript : MonoBehaviour
{
    public Sprite triggerSprite;
    public Sprite defaultSprite;

    public bool occupied;
    Transform occupiedWeapon;
    public Transform iceTileParticles;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Unity reports a destroyed object as null, so the tile frees itself once its weapon is
        // destroyed.
        if (occupiedWeapon == null)
        {
            occupied = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy" && !occupied)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = triggerSprite;
        }

        if (collision.gameObject.tag == "Weapon")
        {
            // Only weapons whose mobile flag is false claim the tile, while mobile ones just reset
            // its sprite.
            if (!collision.gameObject.GetComponent<Weapons>().mobile)
            {
                occupiedWeapon = collision.gameObject.transform;
                occupied = true;
            }
            gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Weapon")
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Weapon")
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
        }
    }

    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The sprite doubles as state, so a click only does something after an enemy has set
            // triggerSprite.
            if (gameObject.GetComponent<SpriteRenderer>().sprite == triggerSprite)
            {
                CreateIceTile();
            }
        }

        if (GameObject.FindGameObjectWithTag("Buyables").GetComponent<BuyablesScript>().buyableSelected != null)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.gray;

            // Buying needs a left click this frame, money at least equal to the selected prefab's
            // TurretPrice, and a free tile.
            if (Input.GetMouseButtonDown(0) && GameObject.FindGameObjectWithTag("GM").GetComponent<GM>().money >= GameObject.FindGameObjectWithTag("Buyables").GetComponent<BuyablesScript>().buyableSelected.GetComponent<TurretPrice>().price && !occupied)
            {
                PurchaseTurret();
            }
        }
    }

    void OnMouseExit()
    {
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void PurchaseTurret()
    {
        Instantiate(GameObject.FindGameObjectWithTag("Buyables").GetComponent<BuyablesScript>().buyableSelected, transform.position, transform.rotation);
        // The price is looked up again after spawning and subtracted from GM money.
        GameObject.FindGameObjectWithTag("GM").GetComponent<GM>().money -= GameObject.FindGameObjectWithTag("Buyables").GetComponent<BuyablesScript>().buyableSelected.GetComponent<TurretPrice>().price;
    }

    void CreateIceTile()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
        Transform particles = Instantiate(iceTileParticles, transform.position, transform.rotation);
        // The particle copy is removed after one second.
        Destroy(particles.gameObject, 1f);
    }
}
