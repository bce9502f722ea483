// Working replacement for EZ Object Pools (Asset Store): PoolSize inactive copies of Template, handed out in turn.
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools;

public class EZObjectPool : MonoBehaviour
{
    public GameObject Template;
    public int PoolSize;
    readonly List<GameObject> objects = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < PoolSize; i++)
        {
            var copy = Instantiate(Template);
            copy.SetActive(false);
            objects.Add(copy);
        }
    }

    public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
    {
        obj = objects.Find(o => !o.activeSelf);
        if (obj == null)
            return false;
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.SetActive(true);
        return true;
    }
}
