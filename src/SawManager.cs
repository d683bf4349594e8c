/*
 * Moves a saw's collision transform back and forth between this object's position and endPoint at
 * a constant speed. Start picks one axis and a signed speed from the offset between the two
 * points. Update advances a private position while the game state allows it and writes it to
 * sawCollision. When the position passes the current target, changeTarget or changeTargetOnY
 * reverses the speed, reflects the overshoot, swaps the target between the two points and mirrors
 * the Spine skeleton.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class SawManager : MonoBehaviour
{

    public float speedBySecond = 3f;
    public Transform endPoint;
    public Transform sawCollision;

    public bool moveOnX;

    Transform startPoint;
    Transform targetPoint;

    Vector3 pos;

    SkeletonAnimation skeletonAnimation;

    // Use this for initialization
    void Start()
    {
        // startPoint is this object's own Transform, so the start of the track follows wherever
        // this object sits.
        startPoint = transform;
        targetPoint = endPoint;

        pos = sawCollision.position;

        moveOnX = false;

        // The vertical test runs after the horizontal one, so any vertical offset overrides it.
        // For example, an end point up and to the right gives vertical motion with positive speed.
        // If the points coincide, motion is vertical with the speed sign left as set in the
        // inspector.
        if (targetPoint.position.x > startPoint.position.x)
        {
            speedBySecond = Mathf.Abs(speedBySecond);
            moveOnX = true;
        }
        else if (targetPoint.position.x < startPoint.position.x)
        {
            speedBySecond = Mathf.Abs(speedBySecond) * -1f;
            moveOnX = true;
        }

        if (targetPoint.position.y > startPoint.position.y)
        {
            speedBySecond = Mathf.Abs(speedBySecond);
            moveOnX = false;
        }
        else if (targetPoint.position.y < startPoint.position.y)
        {
            speedBySecond = Mathf.Abs(speedBySecond) * -1f;
            moveOnX = false;
        }

        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
    }

    // to view endpoint
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, endPoint.position);
    }

    // Update is called once per frame
    void Update()
    {
        // Motion runs only in the play, dead, map and upgrade states, and always runs when there
        // is no GameManager.
        if (GameManager.instance != null && GameManager.instance.gameState != GameManager.GameState.play && GameManager.instance.gameState != GameManager.GameState.dead && GameManager.instance.gameState != GameManager.GameState.map && GameManager.instance.gameState != GameManager.GameState.upgrade)
        {
            return;
        }

        if (moveOnX)
        {
            pos.x += speedBySecond * Time.deltaTime;

            // The sign test makes passing the target count only while moving toward it, so a
            // freshly reflected position does not trigger a second reversal.
            if (pos.x > targetPoint.position.x && Mathf.Sign(speedBySecond) > 0)
            {
                changeTarget();
            }
            else if (pos.x < targetPoint.position.x && Mathf.Sign(speedBySecond) < 0)
            {
                changeTarget();
            }
        }
        else
        {
            pos.y += speedBySecond * Time.deltaTime;

            if (pos.y > targetPoint.position.y && Mathf.Sign(speedBySecond) > 0)
            {
                changeTargetOnY();
            }
            else if (pos.y < targetPoint.position.y && Mathf.Sign(speedBySecond) < 0)
            {
                changeTargetOnY();
            }
        }

        sawCollision.position = pos;
    }

    void changeTarget()
    {
        speedBySecond *= -1;

        // Reflects the overshoot back inside the track; for example target 5, pos 5.2 gives 4.8
        // after the speed turns negative.
        pos.x = 2f * targetPoint.position.x - pos.x;


        // The overshoot is reflected around the old target before the target is swapped. Heading
        // to endPoint gives ScaleX 1, and heading back to the start gives -1.
        if (targetPoint == startPoint)
        {
            targetPoint = endPoint;
            skeletonAnimation.Skeleton.ScaleX = 1;
        }
        else
        {
            targetPoint = startPoint;
            skeletonAnimation.Skeleton.ScaleX = -1;
        }
    }

    void changeTargetOnY()
    {
        speedBySecond *= -1;

        // Same reflection on y; for example, target 2 and pos 2.1 give 1.9.
        pos.y = 2f * targetPoint.position.y - pos.y;


        if (targetPoint == startPoint)
        {
            targetPoint = endPoint;
            skeletonAnimation.Skeleton.ScaleX = 1;
        }
        else
        {
            targetPoint = startPoint;
            skeletonAnimation.Skeleton.ScaleX = -1;
        }
    }
}
