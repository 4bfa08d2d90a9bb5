/*
 * Holds a turret's cost, which TileScript checks against GM money and then subtracts from it.
 */
using UnityEngine;

public class TurretPrice : MonoBehaviour
{
    public int price = 5;
}
