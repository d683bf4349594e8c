/*
 * Drives an orthographic camera that follows a player-tagged target through a deadzone, sets its
 * zoom from input, game state and grounded state, and keeps the view inside per-area limit
 * rectangles. Each Update first either draws the animated corner-line overlay or places edge
 * markers for approaching saws. It then picks a target zoom, computes a goal position in
 * smoothPos, and eases the camera toward that position. setCameraAtStart jumps straight to a
 * clamped position using the same limit logic. addLinesUI, the IaddLinesUI coroutine and
 * removeLinesUI share the overlay state through the corner fields and two progress flags.
 */
using System.Collections;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(Camera))]
public class DeadzoneCamera : MonoBehaviour {
  /// <summary>
  /// Set by whichever instance last ran Awake, so other scripts can reach the camera without a
  /// lookup.
  /// </summary>
  public static DeadzoneCamera instance;
  public GameObject target;
  /// <summary>
  /// Range of target offsets, in world units relative to the camera centre, that cause no camera
  /// movement. It is applied only while targetZoom equals initialZoom.
  /// </summary>
  public Rect deadzone;
  public Vector3 smoothPos;
  public float followSpeed = 4f;
  public float cameraZoomSpeed = 10f;
  public float cameraNoGroundedSpeed = 5f;
  public float mandatoryZoomValue = 4f;
  /// <summary>
  /// World-space area rectangles. The first one containing the target bounds the view, and a single
  /// entry applies wherever the target is.
  /// </summary>
  public Rect[] limits;
  /// <summary>
  /// x is the closest allowed orthographic size and y the widest. Zoom targets chosen from input or
  /// grounded state are clamped to this range.
  /// </summary>
  public Vector2 cameraZoom;
  protected Camera _camera;
  protected Vector3 _currentVelocity;
  private float initialZoom;
  private float targetZoom;
  public bool mandatoryZoom = false; 
  public bool UIlinesActivated = false;
  /// <summary>
  /// InProgress stops addLinesUI from restarting the reveal coroutine. Finish lets addLinesUI
  /// redraw every line each frame once the reveal has ended.
  /// </summary>
  private bool UIlinesInProgress = false, UIlinesFinish = false;
  public LineRenderer[] lines;
  public Vector2 linesGap;
  public Vector2 linesGapUpgrade;
  public Vector2 linesGapMap;
  public Vector2 linesGapPause;
  /// <summary>
  /// Overlay points recomputed by addLinesUI each frame and read by the coroutine, so the animation
  /// follows camera moves. checkForImmediateRisk also overwrites downLeft and upRight with the
  /// unpadded view corners.
  /// </summary>
  private Vector3 startPos, downLeft, downRight, upLeft, upRight;
  public float currentTimeforZoomOut;
  public float zoomOutTime = 0.25f;
  public EnemyManager em;
  public GameObject riskPrefab;
  /// <summary>
  /// Marker objects indexed like LevelManager.instance.saws; a null slot means no marker is shown
  /// for that saw.
  /// </summary>
  private GameObject[] risks;
  private float localX, localY;
  private float distance;
  private Vector3 current;
  /// <summary>
  /// Horizontal look-ahead that builds while the stick is held and drops to zero on release. It is
  /// kept between -4 and 4.
  /// </summary>
  private float lookBehindValue;

  void Awake() {
    instance = this;
    // Falls back to the Player tag, so Start can read the target position.
    if (target == null) {
      target = GameObject.FindGameObjectWithTag("Player");
    }
  }

  void Start() {
    currentTimeforZoomOut = 0f;
    smoothPos = target.transform.position;
    smoothPos.z = transform.position.z;
    _currentVelocity = Vector3.zero;
    _camera = GetComponent<Camera>();
    transform.position = new Vector3(smoothPos.x, smoothPos.y, transform.position.z);
    // Repeats the reset above and then clamps to the limits, so the first frame already shows a
    // valid area.
    setCameraAtStart(target.transform.position);
    initialZoom = _camera.orthographicSize;
    targetZoom = initialZoom;
    mandatoryZoom = false;

    if (!_camera.orthographic) {
      Debug.LogError("deadzone script require an orthographic camera!");
      Destroy(this);
    }
    // One marker slot per saw, so risks[i] pairs with saws[i] in checkForImmediateRisk.
    risks = new GameObject [LevelManager.instance.saws.Length];
  }

  /// <summary>
  /// Snaps the camera to playerTarget without easing. The position is clamped into the first limit
  /// rectangle that contains the target object, or into the only rectangle if there is just one.
  /// </summary>
  public void setCameraAtStart(Vector3 playerTarget) {
    smoothPos = playerTarget;
    smoothPos.z = transform.position.z;
    _currentVelocity = Vector3.zero;
    _camera = GetComponent<Camera>();

    var size = new Rect();
    size.min = new Vector2(smoothPos.x - _camera.aspect * _camera.orthographicSize, smoothPos.y - _camera.orthographicSize);
    size.max = new Vector2(smoothPos.x + _camera.aspect * _camera.orthographicSize, smoothPos.y + _camera.orthographicSize);

    for (int i = 0; i < limits.Length; ++i) {
      if (limits[i].Contains(target.transform.position) || limits.Length == 1) {
        // Example: a limit from (0,0) to (40,20), with orthographic size 5 and aspect 1.6, gives a
        // 16x10 view. The centre must then stay between (8,5) and (32,15).
        Vector3 min = limits[i].min + (size.size * 0.5f);
        Vector3 max = limits[i].max - (size.size * 0.5f);
        min.z = max.z = smoothPos.z;

        // clamp @smoothPos between min & max
        smoothPos = Vector3.Max(smoothPos, min);
        smoothPos = Vector3.Min(smoothPos, max);
        break;
      }
    }

    transform.position = smoothPos;
  }

  /// <summary>
  /// Each frame runs the overlay or risk markers, then zoom, then movement. Movement uses unscaled
  /// time, so the camera keeps easing when the time scale is zero.
  /// </summary>
  void Update() {
    if (UIlinesActivated) {
      addLinesUI();
    } else {
      checkForImmediateRisk();
    }
    // In the text state the size is forced to 3; otherwise mandatoryZoom uses mandatoryZoomValue.
    // Both skip the cameraZoom clamp and ease at a third of cameraZoomSpeed.
    if (mandatoryZoom || GameManager.instance.gameState == GameManager.GameState.text) {
      if (GameManager.instance.gameState == GameManager.GameState.text) {
        targetZoom = 3f;
      } else {
        targetZoom = mandatoryZoomValue;
      }

      // *** *** ZOOM *** ***
      _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetZoom, Time.deltaTime * cameraZoomSpeed / 3f);
    } else {
      // Holding down with no horizontal input, off a ladder, for zoomOutTime seconds zooms most of
      // the way out. With cameraZoom (3,7) the target becomes 3 + 0.75 × 4 = 6.
      if ((GamepadInput.GetAxisVertical() < -0.5f) && (GamepadInput.GetAxisHorizontal() == 0f) && !PlayerController.instance.isLaddering) {
        currentTimeforZoomOut += Time.deltaTime;
        if (currentTimeforZoomOut >= zoomOutTime) {
          targetZoom = Mathf.Lerp(cameraZoom.x, cameraZoom.y, 0.75f);
        }
      } else {
        currentTimeforZoomOut = 0f;
        // Zoom out aims at the widest size, zoom in at the closest.
        if (GamepadInput.ZoomOutDown()) {
          targetZoom = cameraZoom.y;
        } else if (GamepadInput.ZoomInDown()) {
          targetZoom = cameraZoom.x;
        } else if (PlayerController.instance.isGrounded || PlayerController.instance.isOnLadder) {
          targetZoom = initialZoom;
        } else {
          targetZoom += Time.deltaTime * cameraNoGroundedSpeed / 10f;
        }
      }

      targetZoom = Mathf.Clamp(targetZoom, cameraZoom.x, cameraZoom.y);

      // *** *** ZOOM *** ***
      _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetZoom, Time.deltaTime * cameraZoomSpeed);
    }

    // *** *** MOVE *** ***
    if (em != null) {
      // With an enemy manager set, the camera frames the midpoint between the enemy collision
      // object and the target, and no look-ahead is applied.
      localX = (em.enemyCollision.transform.position.x + target.transform.position.x) / 2f - transform.position.x;
      localY = (em.enemyCollision.transform.position.y + target.transform.position.y) / 2f - transform.position.y;
    } else {
      localX = target.transform.position.x - transform.position.x;
      localY = target.transform.position.y - transform.position.y;
      if (GamepadInput.GetAxisHorizontal() == 0) {
        lookBehindValue = 0f;
      } else {
        // At full stick the look-ahead grows 1.2 units per second, reaching the ±4 cap after about
        // 3.3 seconds.
        lookBehindValue += GamepadInput.GetAxisHorizontal() * Time.deltaTime * 1.2f;
        lookBehindValue = Mathf.Clamp(lookBehindValue, -4f, 4f);
      }
      localX += lookBehindValue;
    }

    // Any zoom other than the starting size centres directly on the target and ignores the
    // deadzone. Full zoom-in or a forced zoom raises the aim by one unit, and holding down lowers
    // it by four.
    if (targetZoom != initialZoom) {
      smoothPos.x = target.transform.position.x;
      smoothPos.y = target.transform.position.y;
      if (mandatoryZoom || targetZoom == cameraZoom.x) {
        smoothPos.y++;
      }
      if ((GamepadInput.GetAxisVertical() < -0.5f) && (GamepadInput.GetAxisHorizontal() == 0f) && !PlayerController.instance.isLaddering &&
           mandatoryZoom == false && GameManager.instance.gameState != GameManager.GameState.text) {
        smoothPos.y -= 4f;
      }
    } else {
      // Starting from the current position, only the overshoot past a deadzone edge is added.
      // Example: with xMax 1, localX 2.5 moves smoothPos.x right by 1.5, while localX 0.4 leaves
      // it unchanged.
      smoothPos = transform.position;
      if (localX < deadzone.xMin) {
        smoothPos.x += localX - deadzone.xMin;
      } else if (localX > deadzone.xMax) {
        smoothPos.x += localX - deadzone.xMax;
      }
      if (localY < deadzone.yMin) {
        smoothPos.y += localY - deadzone.yMin;
      } else if (localY > deadzone.yMax) {
        smoothPos.y += localY - deadzone.yMax;
      }
    }

    var size = new Rect();
    size.min = new Vector2(smoothPos.x - _camera.aspect * _camera.orthographicSize, smoothPos.y - _camera.orthographicSize);
    size.max = new Vector2(smoothPos.x + _camera.aspect * _camera.orthographicSize, smoothPos.y + _camera.orthographicSize);

    // current is the start of the lerp. Clamping it as well as smoothPos stops the camera from
    // easing in from outside the area when the view size or area changes.
    current = transform.position;
    for (int i = 0; i < limits.Length; ++i) {
      if (limits[i].Contains(target.transform.position) || limits.Length == 1) {
        Vector3 min = limits[i].min + (size.size * 0.5f);
        Vector3 max = limits[i].max - (size.size * 0.5f);
        min.z = max.z = smoothPos.z;

        // clamp @smoothPos between min & max
        smoothPos = Vector3.Max(smoothPos, min);
        smoothPos = Vector3.Min(smoothPos, max);
        if (current.x < min.x) {
          current.x = min.x;
        }
        if (current.y < min.y) {
          current.y = min.y;
        }
        if (current.x > max.x) {
          current.x = max.x;
        }
        if (current.y > max.y) {
          current.y = max.y;
        }
        break;
      }
    }

    // *** *** MOVE *** ***
    float speed = Mathf.Max(Mathf.Abs(localX), Mathf.Abs(localY)) / followSpeed;
    if (GameManager.instance.gameState == GameManager.GameState.text || GameManager.instance.gameState == GameManager.GameState.map ||
        Mathf.Abs(_camera.orthographicSize - targetZoom) > 0.5f) {
      speed *= 2f;
    }

    transform.position = Vector3.Lerp(current, smoothPos, Time.unscaledDeltaTime * speed);
  }

  /// <summary>
  /// Moves the point a Time.deltaTime fraction toward a random offset of up to ±0.5 in x and ±0.3
  /// in y, giving a slight per-frame jitter.
  /// </summary>
  private Vector2 addRandom(Vector2 _v) {
    Vector2 vv = _v;
    vv.x += Random.Range(-0.5f, 0.5f);
    vv.y += Random.Range(-0.3f, 0.3f);
    return Vector2.Lerp(_v, vv, Time.deltaTime);
  }

  /// <summary>
  /// Called every frame while UIlinesActivated is set. The corners sit inside the visible view,
  /// inset by linesGap, at z -9. At least six LineRenderers are required, and indices 4 and 5 use
  /// three positions each.
  /// </summary>
  public void addLinesUI() {
    downLeft = new Vector3(transform.position.x - (_camera.aspect * _camera.orthographicSize) + linesGap.x, transform.position.y - (_camera.orthographicSize) + linesGap.y, -9f);
    downRight = new Vector3(transform.position.x + (_camera.aspect * _camera.orthographicSize) - linesGap.x, transform.position.y - (_camera.orthographicSize) + linesGap.y, -9f);
    upLeft = new Vector3(transform.position.x - (_camera.aspect * _camera.orthographicSize) + linesGap.x, transform.position.y + (_camera.orthographicSize) - linesGap.y, -9f);
    upRight = new Vector3(transform.position.x + (_camera.aspect * _camera.orthographicSize) - linesGap.x, transform.position.y + (_camera.orthographicSize) - linesGap.y, -9f);
    startPos = target.transform.position;

    // Outside pause, the start point sits 0.64 in front of the player, with the sign of the
    // skeleton's ScaleX giving the facing.
    if (GameManager.instance.gameState != GameManager.GameState.pause) {
      startPos.x += Mathf.Sign(PlayerController.instance.skeletonAnimation.Skeleton.ScaleX) * 0.64f; 
    }
    startPos.y += 0.22f; 

    startPos = addRandom(startPos);
    downLeft = addRandom(downLeft);
    downRight = addRandom(downRight);
    upLeft = addRandom(upLeft);
    upRight = addRandom(upRight);

    // After the reveal, all six lines are redrawn each frame so they track the moving, jittered
    // corners.
    if (UIlinesFinish) {
      lines[0].SetPosition(0, startPos);
      lines[0].SetPosition(1, downLeft);

      lines[1].SetPosition(0, startPos);
      lines[1].SetPosition(1, upRight);

      lines[2].SetPosition(0, startPos);
      lines[2].SetPosition(1, downRight);

      lines[3].SetPosition(0, startPos);
      lines[3].SetPosition(1, upLeft);

      lines[4].SetPosition(0, downLeft);
      lines[4].SetPosition(1, upLeft);
      lines[4].SetPosition(2, upRight);
            
      lines[5].SetPosition(0, upRight);
      lines[5].SetPosition(1, downRight);
      lines[5].SetPosition(2, downLeft);
    }

    // On the first call, every line is shown collapsed onto the start point and the reveal starts.
    // The coroutine sets UIlinesInProgress before its first yield, so the next frame does not
    // restart it.
    if (!UIlinesInProgress) {
      for (int i = 0; i < lines.Length; ++i) {
        lines[i].gameObject.SetActive(true);
      }

      lines[0].SetPosition(0, startPos);
      lines[0].SetPosition(1, startPos);

      lines[1].SetPosition(0, startPos);
      lines[1].SetPosition(1, startPos);

      lines[2].SetPosition(0, startPos);
      lines[2].SetPosition(1, startPos);

      lines[3].SetPosition(0, startPos);
      lines[3].SetPosition(1, startPos);
    
      lines[4].SetPosition(0, startPos);
      lines[4].SetPosition(1, startPos);
      lines[4].SetPosition(2, startPos);
       
      lines[5].SetPosition(0, startPos);
      lines[5].SetPosition(1, startPos);
      lines[5].SetPosition(2, startPos);

      StartCoroutine("IaddLinesUI");
    }
  }

  private IEnumerator IaddLinesUI() {
    UIlinesInProgress = true;
    UIlinesFinish = false;

    float timeForMove = 0.2f;
    float dTime = 0f;
    float percent;
    while (dTime < timeForMove) {
      percent = dTime / timeForMove;
      Debug.Log(this.transform.position);
      lines[0].SetPosition(0, startPos);
      lines[0].SetPosition(1, Vector3.Lerp(startPos, downLeft, percent));
      lines[1].SetPosition(0, startPos);
      lines[1].SetPosition(1, Vector3.Lerp(startPos, upRight, percent));

      yield return null;
      dTime += Time.unscaledDeltaTime;
    }

    lines[4].SetPosition(0, downLeft);
    lines[4].SetPosition(1, downLeft);
    lines[4].SetPosition(2, downLeft);

    lines[5].SetPosition(0, upRight);
    lines[5].SetPosition(1, upRight);
    lines[5].SetPosition(2, upRight);

    dTime = 0f;
    while (dTime < timeForMove) {
      percent = dTime / timeForMove;

      lines[0].SetPosition(0, startPos);
      lines[0].SetPosition(1, downLeft);
      lines[1].SetPosition(0, startPos);
      lines[1].SetPosition(1, upRight);

      lines[2].SetPosition(0, startPos);
      lines[2].SetPosition(1, Vector3.Lerp(startPos, downRight, percent));
      lines[3].SetPosition(0, startPos);
      lines[3].SetPosition(1, Vector3.Lerp(startPos, upLeft, percent));
      
      lines[4].SetPosition(0, downLeft);
      lines[4].SetPosition(1, Vector3.Lerp(downLeft, upLeft, percent));
      lines[4].SetPosition(2, Vector3.Lerp(downLeft, upLeft, percent));
      
      lines[5].SetPosition(0, upRight);
      lines[5].SetPosition(1, Vector3.Lerp(upRight, downRight, percent));
      lines[5].SetPosition(2, Vector3.Lerp(upRight, downRight, percent));

      yield return null;
      dTime += Time.unscaledDeltaTime;
    }

    dTime = 0f;
    while (dTime < timeForMove) {
      percent = dTime / timeForMove;

      lines[0].SetPosition(0, startPos);
      lines[0].SetPosition(1, downLeft);
      lines[1].SetPosition(0, startPos);
      lines[1].SetPosition(1, upRight);

      lines[2].SetPosition(0, startPos);
      lines[2].SetPosition(1, downRight);
      lines[3].SetPosition(0, startPos);
      lines[3].SetPosition(1, upLeft);

      lines[4].SetPosition(0, downLeft);
      lines[4].SetPosition(1, upLeft);
      lines[4].SetPosition(2, Vector3.Lerp(upLeft, upRight, percent));
      
      lines[5].SetPosition(0, upRight);
      lines[5].SetPosition(1, downRight);
      lines[5].SetPosition(2, Vector3.Lerp(downRight, downLeft, percent));

      yield return null;
      dTime += Time.unscaledDeltaTime;
    }
    lines[0].SetPosition(0, startPos);
    lines[0].SetPosition(1, downLeft);
    lines[1].SetPosition(0, startPos);
    lines[1].SetPosition(1, upRight);
    

    lines[2].SetPosition(0, startPos);
    lines[2].SetPosition(1, downRight);

    lines[3].SetPosition(0, startPos);
    lines[3].SetPosition(1, upLeft);

    lines[4].SetPosition(0, downLeft);
    lines[4].SetPosition(1, upLeft);
    lines[4].SetPosition(2, upRight);
    
    lines[5].SetPosition(0, upRight);
    lines[5].SetPosition(1, downRight);
    lines[5].SetPosition(2, downLeft);

    // One more frame passes before UIlinesFinish is set, so addLinesUI takes over only after the
    // final shape has been drawn.
    yield return null;
    UIlinesFinish = true;
  }

  /// <summary>
  /// Hides the lines and clears all flags, so the next activation replays the reveal from the
  /// start.
  /// </summary>
  public void removeLinesUI() {
    for (int i = 0; i < lines.Length; ++i) {
      lines[i].gameObject.SetActive(false);
    }
    UIlinesInProgress = false;
    UIlinesFinish = false;
    UIlinesActivated = false;
  }

  /// <summary>
  /// For each horizontally moving saw within the view's vertical span, places a marker on the left
  /// edge when the saw is outside by less than speedBySecond units. Each marker is created once per
  /// saw and then moved.
  /// </summary>
  private void checkForImmediateRisk() {
    downLeft = new Vector3(transform.position.x - (_camera.aspect * _camera.orthographicSize), transform.position.y - _camera.orthographicSize, 0f);
    upRight = new Vector3(transform.position.x + (_camera.aspect * _camera.orthographicSize), transform.position.y + _camera.orthographicSize, 0f);

    for (int i = 0; i < LevelManager.instance.saws.Length; ++i) {
      if (LevelManager.instance.saws[i].moveOnX) {
        if (LevelManager.instance.saws[i].transform.position.y >= downLeft.y && LevelManager.instance.saws[i].transform.position.y <= upRight.y) {
          // Distance the saw's collision object lies left of the left edge; it is positive only
          // while the saw is outside.
          distance = downLeft.x - LevelManager.instance.saws[i].sawCollision.transform.position.x;
          if (distance < LevelManager.instance.saws[i].speedBySecond && distance > 0) {
            if (risks[i] == null) {
              risks[i] = Instantiate(riskPrefab, new Vector3(downLeft.x, LevelManager.instance.saws[i].transform.position.y, 0f), Quaternion.identity);
            } else {
              risks[i].transform.position = new Vector3(downLeft.x, LevelManager.instance.saws[i].transform.position.y, 0f);
            }
          } else {
            distance = LevelManager.instance.saws[i].sawCollision.transform.position.x - upRight.x;
            if (distance < -LevelManager.instance.saws[i].speedBySecond && distance > 0) {
              if (risks[i] == null) {
                risks[i] = Instantiate(riskPrefab, new Vector3(upRight.x, LevelManager.instance.saws[i].transform.position.y, 0f), Quaternion.identity);
              } else {
                risks[i].transform.position = new Vector3(upRight.x, LevelManager.instance.saws[i].transform.position.y, 0f);
              }
            } else {
              // Any existing marker for this saw is destroyed and its slot cleared, so a later
              // approach creates a fresh one.
              if (risks[i] != null) {
                Destroy(risks[i]);
                risks[i] = null;
              }
            }
          }
          continue;
        }
        // A saw outside the view's vertical span loses its marker.
        if (risks[i] != null) {
          Destroy(risks[i]);
          risks[i] = null;
        }
      }
    }
  }
}
