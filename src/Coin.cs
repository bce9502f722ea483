using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public float lifeTime = 1f;

    public IEnumerator CheckDelete()
    {
        // The coin pops out of the box and falls for a while, then goes back to its pool.
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
