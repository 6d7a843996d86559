/*
 * Spawns one random prefab from boom at this object's position and rotation every second, starting
 * immediately.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomEx : MonoBehaviour
{
    public GameObject[] boom;

    public virtual void Start()
    {
        InvokeRepeating("Boom", 0f, 1f);
    }

    public virtual void Boom()
    {
        Instantiate(boom[UnityEngine.Random.RandomRange(0, boom.Length)], transform.position, transform.rotation);
    }

    public virtual void Main() { }
}
