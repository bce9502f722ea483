using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Unit : MonoBehaviour
{
    public float lifeTime = 2f;
    public float fadeTime = 0.5f;

    public IEnumerator CheckDelete()
    {
        // The ball fades out after a while and goes back to its pool, faded.
        yield return new WaitForSeconds(lifeTime);
        GetComponent<SpriteRenderer>().DOFade(0f, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        gameObject.SetActive(false);
    }
}
