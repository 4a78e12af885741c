/*
 * Exposes the most recently awakened instance through the static manager field.
 */
using UnityEngine;

public class EnemyManager3D : MonoBehaviour
{
    public static EnemyManager3D manager;

    private void Awake()
    {
        manager = this;
    }
}
