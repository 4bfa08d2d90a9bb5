/*
 * Serializable settings for one enemy wave: the prefab, spawn timing and enemy counts.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Wave
{
    public GameObject enemy;
    public float spawninterval;
    public float nextspawn;
    public int noOfEnemies;
    public int maxNoOfEnemies;
}
