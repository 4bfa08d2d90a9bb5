using UnityEngine;

public class IceBrushScript : MonoBehaviour
{
    Vector3 mousePos;
    public Sprite defaultSprite;
    public Transform iceTileParticles;

    void Start()
    {
        // Order 1 draws the brush above sprites on order 0.
        transform.GetComponent<SpriteRenderer>().sortingOrder = 1;
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // This replaces the depth taken from the camera with a fixed z.
        mousePos.z = 10.0f;
        transform.position = mousePos;
    }

    private void Update()
    {
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 10.0f;
        transform.position = mousePos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //if trigger on tile, set to that tile
        if (collision.gameObject.tag == "Tile" && collision.gameObject.GetComponent<SpriteRenderer>().sprite != defaultSprite) //if trigger object is a tile that is not already triggered
        {
            collision.gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
            Transform particles = Instantiate(iceTileParticles, transform.position, transform.rotation); //instantiate and destroy
            // Particles are removed after one second.
            Destroy(particles.gameObject, 1.0f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Exit repeats the enter check, so a tile missed on entry still changes when the brush
        // leaves it. The sprite test stops a tile being converted twice.
        if (collision.gameObject.tag == "Tile" && collision.gameObject.GetComponent<SpriteRenderer>().sprite != defaultSprite) //if trigger object is a tile that is not already triggered
        {
            collision.gameObject.GetComponent<SpriteRenderer>().sprite = defaultSprite;
            Transform particles = Instantiate(iceTileParticles, transform.position, transform.rotation); //instantiate and destroy
            Destroy(particles.gameObject, 1.0f);
        }
    }
}
