/*
 * Runs the alternative ending from Start on Invoke timers. The spaceship plays an explosion
 * animation and the first child object is shown at 3 seconds. Four localized messages are then
 * typed and hidden in turn, the ship switches to a looping idle and later accelerates with a
 * sound. A separate end text appears at 22 seconds and the continue-or-menu panel at 24. Messages
 * share one text object through IAddtext, while the end text uses textEnd.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using System.Collections;

public class EndNGPManager : MonoBehaviour {
  public GameObject spaceship;
  public GameObject text;
  public GameObject textEnd;
  public GameObject UIContinueOrMenu;

  private SFXManager sfx;
  private SkeletonAnimation spaceshipSkeletonAnimation;
  private Spine.AnimationState spaceshipSpineAnimationState;

  void Start() {
    spaceshipSkeletonAnimation = spaceship.GetComponentInChildren<SkeletonAnimation>();
    spaceshipSpineAnimationState = spaceshipSkeletonAnimation.AnimationState;
    sfx = GetComponentInChildren<SFXManager>();
    text.GetComponentInChildren<Text>().text = string.Empty;
    textEnd.GetComponentInChildren<Text>().text = string.Empty;

    // Calls are listed out of time order; Invoke fires each by its own delay, for example addText1
    // at 5 seconds right after removeText at 4.5.
    Invoke("spaceshipExplosionAnim", 1.333f);
    Invoke("addText0", 0.5f);
    Invoke("removeText", 4.5f);
    Invoke("Explosion", 3f);
    Invoke("spaceshipIdleAnim", 6f);
    Invoke("addText1", 5f);
    Invoke("removeText", 7f);
    Invoke("addText2", 7.5f);
    Invoke("removeText", 14f);
    Invoke("addText3", 14.5f);
    Invoke("removeText", 21f);
    Invoke("spaceshipAccelerationAnim", 21f);
    Invoke("addTextEnd", 22f);
    Invoke("displayUIContinueOrMenu", 24f);
  }

  void Update() {

  }

  private void displayUIContinueOrMenu() {
    UIContinueOrMenu.SetActive(true);
  }

  public void menu() {
    SceneLoader.instance.loadScene("Menu", true);
  }

  public void loadNGP() {
    // From this ending, loadNGP goes straight to "Level 1-0".
    SceneLoader.instance.loadScene("Level 1-0", true);
  }

  private void spaceshipAccelerationAnim() {
    sfx.playClip(3);
    spaceshipSpineAnimationState.SetAnimation(0, "Acceleration", false);
  }

  private void Explosion() {
    // Requires a child at index 0, which is shown as the explosion.
    transform.GetChild(0).gameObject.SetActive(true);
  }

  private void spaceshipExplosionAnim() {
    spaceshipSpineAnimationState.SetAnimation(0, "Explosion", false);
  }

  private void spaceshipIdleAnim() {
    spaceshipSpineAnimationState.SetAnimation(0, "IdleNoPlanet", true);
  }

  private void removeText() {
    text.SetActive(false);
  }

  private void addText0() {
    StartCoroutine(IAddtext("EndNGP0"));
  }

  private void addText1() {
    StartCoroutine(IAddtext("EndNGP1"));
  }

  private void addText2() {
    StartCoroutine(IAddtext("EndNGP2"));
  }

  private void addText3() {
    StartCoroutine(IAddtext("EndNGP3"));
  }

  private IEnumerator IAddtext(string s) {
    string message = LocalizationManager.instance.GetLocalizedValue(s);
    Text t = text.GetComponentInChildren<Text>();
    t.text = string.Empty;
    text.SetActive(true);
    t.font = LocalizationManager.instance.getFont();

    if (SaveManager.instance.saveState.defilText) {
      sfx.playClip(0);

      for (int i = 0; i < message.Length; ++i) {
        // Same reveal as EndManager: visible prefix, then the rest in a transparent colour tag,
        // one character per 2/60 seconds of real time.
        t.text = message.Substring(0, i);
        t.text += "<color=#00000000>";
        t.text += message.Substring(i, message.Length - i);
        t.text += "</color>";
        yield return new WaitForSecondsRealtime(2f / 60f);
        if (!sfx.isPlaying())
          sfx.playClip(0);
      }
      sfx.stopClip();
      t.text = message;
    } else {
      t.text = message;
    }
  }

  private void addTextEnd() {
    StartCoroutine("IAddtextEnd");
  }

  /// <summary>
  /// Types textEnd with the same reveal but without sound. No timer hides textEnd, so it stays
  /// visible under the continue-or-menu panel.
  /// </summary>
  private IEnumerator IAddtextEnd() {
    string message = LocalizationManager.instance.GetLocalizedValue("TheEnd");
    Text t = textEnd.GetComponentInChildren<Text>();
    t.text = string.Empty;
    textEnd.SetActive(true);
    t.font = LocalizationManager.instance.getFont();

    if (SaveManager.instance.saveState.defilText) {
      for (int i = 0; i < message.Length; ++i) {
        t.text = message.Substring(0, i);
        t.text += "<color=#00000000>";
        t.text += message.Substring(i, message.Length - i);
        t.text += "</color>";
        yield return new WaitForSecondsRealtime(2f / 60f);
      }
      t.text = message;
    } else {
      t.text = message;
    }
  }
}
