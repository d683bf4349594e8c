/*
 * Moves an enemy along a chain of waypoint transforms and switches it into a charge at the player
 * once the player comes close. FixedUpdate advances a private position pos, calls changeTarget
 * when a waypoint is reached, and copies pos to the collision transform each tick, while the
 * graphics child gets a small noise-driven wobble. Pauses work by setting wait and scheduling
 * stopWait with Invoke; once the enemy is attacking, stopWait also turns it toward the player. A
 * non-boss enemy destroys itself five seconds after its charge is armed, while a boss calls
 * bossDeath instead.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class EnemyManager : MonoBehaviour {

    /// <summary>
    /// Once set to true it is never reset, so the enemy stays in its charge until destroyed.
    /// </summary>
    private bool attackMode = false;
    public float speedBySecond = 3;
    public float speedAttackBySecond = 6;
    public float attackdistance = 8;
    public Transform[] points;
    public Transform enemyCollision;
    public Transform enemyGraphics;
    /// <summary>
    /// Seconds spent in the "Prepare" animation before the charge starts moving.
    /// </summary>
    public float waitTime = 0.5f;
    public bool loop;
    public bool boss;
    public GameObject[] activateOnDeath;

    private bool wait = false;

    private int targetId = 0;
    /// <summary>
    /// Walking direction through points: +1 forward, -1 backward.
    /// </summary>
    private int sens = 1;
    private Transform startPoint;
    private Transform targetPoint;
    /// <summary>
    /// Logical position of the enemy; it is written to enemyCollision each tick rather than read
    /// back from it.
    /// </summary>
    private Vector3 pos;
    private Vector3 direction;

    private SkeletonAnimation skeletonAnimation;
    private Spine.AnimationState spineAnimationState;

    private SFXManager sfx;

    private void Start() {

        // Start needs at least two points and a SkeletonAnimation child, since points[1] and the
        // skeleton are read without checks.
        skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        spineAnimationState = skeletonAnimation.AnimationState;

        startPoint = points[0];
        targetPoint = points[1];
        targetId = 1;
        sens = 1;
        enemyCollision.position = startPoint.position;
        pos = enemyCollision.position;
        direction = targetPoint.position - startPoint.position;
        direction.Normalize();

        // Facing rule used throughout: moving right (positive x) flips the skeleton with ScaleX
        // -1, otherwise ScaleX is 1.
        if (direction.x > 0) {
            skeletonAnimation.Skeleton.ScaleX = -1;
        }
        else {
            skeletonAnimation.Skeleton.ScaleX = 1;
        }

        sfx = GetComponentInChildren<SFXManager>();
    }

    /// <summary>
    /// Advances targetId by sens and handles the path ends. Example with four points on a
    /// non-looping path: targets go 1, 2, 3, then 4 is out of range so sens becomes -1 and the
    /// target becomes 2, then 1, 0, then -1 sends it forward again to 1. Each reversal pauses for
    /// 0.2 s.
    /// </summary>
    void changeTarget() {
        startPoint = targetPoint;
        targetId+=sens;

        if (targetId < 0) {
            sens = 1;
            targetId = 1;
            wait = true;
            Invoke("stopWait", 0.2f);
        } else if (targetId >= points.Length) {
            // A boss does not turn around at the last waypoint: it is held there and bossDeath
            // runs.
            if (!boss) {
                if (loop) {

                    // Looping paths jump from the last waypoint back to points[0] without a pause.
                    targetId = 0;
                }
                else {
                    sens = -1;
                    targetId = points.Length - 2;
                    wait = true;
                    Invoke("stopWait", 0.2f);
                }
            }
            else {
                targetId = points.Length - 1;
                bossDeath();
            }
        }

        targetPoint = points[targetId];
        // Aimed from the current pos rather than from startPoint, so the gap of up to one step
        // left before the waypoint is taken into account.
        direction = targetPoint.position - pos;
        direction.Normalize();

        if (direction.x > 0) {
            skeletonAnimation.Skeleton.ScaleX = -1;
        }
        else {
            skeletonAnimation.Skeleton.ScaleX = 1;
        }
    }

    /// <summary>
    /// Turns on each object in activateOnDeath, then removes this enemy after 0.01 s.
    /// </summary>
    void bossDeath() {
        for (int i = 0; i < activateOnDeath.Length; i++) {
            activateOnDeath[i].SetActive(true);
        }
        Destroy(gameObject, 0.01f);
    }

    /// <summary>
    /// Editor path preview: cyan lines through the points in order, plus a closing segment when
    /// loop is set.
    /// </summary>
    private void OnDrawGizmos() {
       
        Gizmos.color = Color.cyan;

        Vector3 previousPosition = points[0].position;

        for (int i = 1; i < points.Length; i++) {
            Vector3 currentPosition = points[i].position;
            Gizmos.DrawLine(previousPosition, currentPosition);
            previousPosition = currentPosition;
        }

        if (loop) {
            Gizmos.DrawLine(previousPosition, points[0].position);
        }
    }

    private void FixedUpdate() {

        // Movement runs only in the play, dead, map and upgrade states, so pause, text and end
        // freeze the enemy. With no GameManager it always runs.
        if (GameManager.instance != null && GameManager.instance.gameState != GameManager.GameState.play && GameManager.instance.gameState != GameManager.GameState.dead && GameManager.instance.gameState != GameManager.GameState.map && GameManager.instance.gameState != GameManager.GameState.upgrade) {
            return;
        }

        if (!attackMode) {
            if (!wait) {

                // The step per tick is speedBySecond times the tick length, for example 3 × 0.02 =
                // 0.06 units. When the waypoint is no farther than one step, the enemy does not
                // move that tick and picks the next target instead.
                if (Vector3.Distance(pos, targetPoint.position) > speedBySecond * Time.deltaTime) {
                    pos += speedBySecond * Time.deltaTime * direction;
                } else {
                    changeTarget();
                }
            }

            // Without a player only patrolling happens, and the graphics wobble is skipped as
            // well.
            if (PlayerController.instance == null) {
                enemyCollision.position = pos;
                return;
            }

            // Within twice attackdistance (16 units by default), a non-boss enemy registers itself
            // with DeadzoneCamera and story message 31 is queued once per save slot. The flag is
            // saved only when addMessage reports success, so a refused message is retried on the
            // next tick.
            if (!attackMode && Vector3.Distance(pos, PlayerController.instance.transform.position) < attackdistance * 2) {
                if (!boss) {
                    DeadzoneCamera.instance.em = this;
                }
                if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[31]) {

                    bool done = UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story31"), 5);
                    if (done) {
                        SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[31] = true;
                    }
                }
            } else if (DeadzoneCamera.instance.em == this) {
                DeadzoneCamera.instance.em = null;
            }
            // Inside attackdistance the charge is armed: the Prepare animation, clip 0, and a
            // waitTime pause, after which stopWait aims at the player and plays Attack.
            if (!attackMode && Vector3.Distance(pos, PlayerController.instance.transform.position) < attackdistance) {
                attackMode = true;
                spineAnimationState.SetAnimation(0, "Prepare", true);
                sfx.playClip(0);
                wait = true;
                Invoke("stopWait", waitTime);

                if (boss) {
                    Invoke("bossDeath", 5);
                } else {
                    Destroy(gameObject, 5f);
                }
            }
        } else if (!wait) {

            // During the charge a boss re-aims at the player every tick, while other enemies keep
            // the heading fixed by stopWait.
            if (boss) {

                direction = PlayerController.instance.transform.position - pos;
                direction.Normalize();

                if (direction.x > 0) {
                    skeletonAnimation.Skeleton.ScaleX = -1;
                } else {
                    skeletonAnimation.Skeleton.ScaleX = 1;
                }
            }
            // While the game is in the dead state, the charging enemy holds still.
            if (GameManager.instance == null || GameManager.instance.gameState != GameManager.GameState.dead) {
                pos += speedAttackBySecond * Time.deltaTime * direction;
            }
        }

        enemyCollision.position = pos;

        // Perlin noise over time gives each axis an offset of roughly -0.375 to 0.375 around the
        // collision position.
        graphicsPos.x = (Mathf.PerlinNoise(Time.time, 0) - 0.5f) * 0.75f;
        graphicsPos.y = (Mathf.PerlinNoise(0, Time.time) - 0.5f) * 0.75f;

        enemyGraphics.localPosition = graphicsPos;
    }


    /// <summary>
    /// Scratch vector for the wobble; its z stays 0.
    /// </summary>
    Vector3 graphicsPos = Vector3.zero;

    /// <summary>
    /// Ends a pause and clears the camera reference, whether or not this enemy set it. On the first
    /// call after the charge is armed, it fixes the charge direction toward the player.
    /// </summary>
    private void stopWait() {

        wait = false;
        DeadzoneCamera.instance.em = null;
        if (attackMode) {
            spineAnimationState.SetAnimation(0, "Attack", true);
            direction = PlayerController.instance.transform.position - pos;
            direction.Normalize();

            if (direction.x > 0) {
                skeletonAnimation.Skeleton.ScaleX = -1;
            } else {
                skeletonAnimation.Skeleton.ScaleX = 1;
            }

        }

    }
}
