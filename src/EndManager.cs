/*
 * Plays a fixed ending from Start: a sound, three localized messages shown and hidden on Invoke
 * timers, a switch to a looping idle animation at 3.333 seconds, and the continue-or-menu panel at
 * 15.5 seconds. Each message goes through IAddtext, which types it out when saveState.defilText is
 * set. menu and loadNGP load the next scene.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using System.Collections;

public class EndManager : MonoBehaviour {
  public GameObject spaceship;
  public GameObject text;
  public GameObject UIContinueOrMenu;

  private SFXManager sfx;
  private SkeletonGraphic spaceshipSkeletonAnimation;
  private Spine.AnimationState spaceshipSpineAnimationState;

  void Start() {
    spaceshipSkeletonAnimation = spaceship.GetComponentInChildren<SkeletonGraphic>();
    spaceshipSpineAnimationState = spaceshipSkeletonAnimation.AnimationState;
    sfx = GetComponentInChildren<SFXManager>();
    text.GetComponentInChildren<Text>().text = string.Empty;

    sfx.playClip(1);
    // Invoke schedules by delay, so the order of these calls does not matter; each message starts
    // 0.5 seconds after the previous one is hidden.
    Invoke("addText0", 0.5f);
    Invoke("removeText", 5f);
    Invoke("spaceshipIdleAnim", 3.333f);
    Invoke("addText1", 5.5f);
    Invoke("removeText", 10f);
    Invoke("addText2", 10.5f);
    Invoke("removeText", 14.5f);
    Invoke("displayUIContinueOrMenu", 15.5f);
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
    SceneLoader.instance.loadScene("Intro NG+", true);
  }

  private void spaceshipAccelerationAnim() {
    sfx.playClip(1);
    spaceshipSpineAnimationState.SetAnimation(0, "Acceleration", false);
  }

  private void spaceshipIdleAnim() {
    spaceshipSpineAnimationState.SetAnimation(0, "Idle", true);
  }

  private void removeText() {
    text.SetActive(false);
  }

  private void addText0() {
    StartCoroutine(IAddtext("End0"));
  }

  private void addText1() {
    StartCoroutine(IAddtext("End1"));
  }

  private void addText2() {
    StartCoroutine(IAddtext("End2"));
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
        // Shows the first i characters and wraps the rest in a fully transparent colour tag, so
        // the text keeps its final layout while characters appear. "Hi" at i=1 becomes
        // "H<color=#00000000>i</color>".
        t.text = message.Substring(0, i);
        t.text += "<color=#00000000>";
        t.text += message.Substring(i, message.Length - i);
        t.text += "</color>";
        yield return new WaitForSecondsRealtime(2f / 60f);
        // Restarts the typing sound whenever it has finished, so it loops for the whole message.
        if(!sfx.isPlaying())
          sfx.playClip(0);
      }
      sfx.stopClip();
      t.text = message;
    } else {
      t.text = message;
    }
  }
}
