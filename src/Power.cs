/*
 * Marks a team spawn point and picks a random spot up to 3 units off on x and z, at the point's
 * own height.
 */
using UnityEngine;

public class Power : MonoBehaviour
{
    [SerializeField] private float spawnRange = 3f;

    public Vector3 GetSpawnPosition()
    {
        return transform.position + new Vector3(Random.Range(-spawnRange, spawnRange), 0f, Random.Range(-spawnRange, spawnRange));
    }
}
