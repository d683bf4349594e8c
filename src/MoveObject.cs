/*
 * Waits startTime seconds of scaled time, then shows the sprite if there is one. It then moves the
 * object from where it stands to destination along animCurve over moveTime seconds of unscaled
 * time, and finally snaps it exactly to destination.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    Vector3 origin;
    public AnimationCurve animCurve;
    public float startTime;
    public float moveTime = 10;
    public Vector3 destination;

    private void Start()
    {
        StartCoroutine("IMove");
    }
    private System.Collections.IEnumerator IMove()
    {
        yield return new WaitForSeconds(startTime);
        if (GetComponent<SpriteRenderer>() != null)
            GetComponent<SpriteRenderer>().enabled = true;

        origin = transform.localPosition;
        float dTime = 0;
        while (dTime < moveTime)
        {
            float percent = animCurve.Evaluate(dTime / moveTime);
            transform.localPosition = Vector3.Lerp(origin, destination, percent);
            yield return null;
            dTime += Time.unscaledDeltaTime;
        }
        transform.localPosition = destination;
    }
}
