/*
 * Moves the object from cross-platform joystick or keyboard axes and keeps the camera and health
 * bar following it every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class TurretControllerScript : MonoBehaviour
{
    [SerializeField] public RectTransform healthBar;
    public Camera cam;
    public float walkspeed = 10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 dir = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
        // Normalizing gives straight and diagonal movement the same walkspeed, and zero input
        // normalizes to zero, which stops the body.
        gameObject.GetComponent<Rigidbody2D>().velocity = dir.normalized * walkspeed;

        // The camera keeps its own z depth while its x and y track the object.
        cam.transform.position = new Vector3(transform.position.x, transform.position.y, cam.transform.position.z);
        // The health bar sits 0.5 units left of and 0.7 above the object.
        healthBar.position = new Vector3(transform.position.x - 0.5f, transform.position.y + 0.7f, transform.position.z);

    }
}
