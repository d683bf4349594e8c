/*
 * Plays the opening cutscene as a fixed timeline: Start schedules every step with Invoke, in
 * seconds from scene start. The spaceship view shows a text and accelerates, then is swapped for
 * the cockpit view, which shows a second text, an alarm, and a collision with a shake, before the
 * Intro2 scene loads at 20 s. When the save's defilText option is on, IAddtext reveals the texts
 * letter by letter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;


public class IntroManager : MonoBehaviour {

    public GameObject spaceship;
    public GameObject cockpit;

    public GameObject text;
    public GameObject text2;



    public AnimationCurve shakingCurveOnY;

    SFXManager sfx;

    SkeletonGraphic spaceshipSkeletonAnimation;
    private Spine.AnimationState spaceshipSpineAnimationState;

    SkeletonGraphic cockpitSkeletonAnimation;
    private Spine.AnimationState cockpitSpineAnimationState;

    private void Start() {
        sfx = GetComponentInChildren<SFXManager>();

        // Both texts are emptied first so nothing shows before their reveal starts.
        text.GetComponentInChildren<Text>().text = string.Empty;
        text2.GetComponentInChildren<Text>().text = string.Empty;

        spaceship.SetActive(true);
        cockpit.SetActive(false);

        spaceshipSkeletonAnimation = spaceship.GetComponentInChildren<SkeletonGraphic>();
        spaceshipSpineAnimationState = spaceshipSkeletonAnimation.AnimationState;

        cockpitSkeletonAnimation = cockpit.GetComponentInChildren<SkeletonGraphic>();
        cockpitSpineAnimationState = cockpitSkeletonAnimation.AnimationState;

        // Invoke delays run on scaled time, while the reveal waits on real time.
        Invoke("addText", 1);
        Invoke("removeText", 4);

        Invoke("spaceshipAccelerationAnim", 5);

        Invoke("cockpitIdleAnim", 7);
        Invoke("addText2", 8);
        Invoke("removeText2", 14);

        Invoke("cockpitAlarmAnim", 16);
        Invoke("cockpitCollisionAnim", 18);

        Invoke("lauchIntro2", 20);


    }


    private void Update() {
        
    }

    void spaceshipAccelerationAnim() {
        sfx.playClip(2);
        spaceshipSpineAnimationState.SetAnimation(0, "Acceleration", false);
    }

    void cockpitIdleAnim() {
        spaceship.SetActive(false);
        cockpit.SetActive(true);
        
        cockpitSpineAnimationState.SetAnimation(0, "Idle", true);
        // The first child of this object is shown only during the cockpit scenes; the collision
        // hides it again.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    void cockpitAlarmAnim() {
        sfx.playClip(3);

        cockpitSpineAnimationState.SetAnimation(0, "Alarm", true);
    }

    void cockpitCollisionAnim() {
        sfx.playClip(1);


        cockpitSpineAnimationState.SetAnimation(0, "Collision", true);
        StartCoroutine("IShake");
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void lauchIntro2() {
        SceneLoader.instance.loadScene("Intro2");
    }

    void addExplosion() {
        sfx.playClip(1);

    }

    void removeExplosion() {

    }



    void removeText2() {
        text2.SetActive(false);
    }

    void removeText() {
        text.SetActive(false);
    }

    void addText() {
        StartCoroutine(IAddtext(LocalizationManager.instance.GetLocalizedValue("Intro0a"), text.GetComponentInChildren<Text>()));
    }

    void addText2() {
        StartCoroutine(IAddtext(LocalizationManager.instance.GetLocalizedValue("Intro0b"), text2.GetComponentInChildren<Text>()));
    }



    IEnumerator IAddtext(string message, Text t) {

        t.font = LocalizationManager.instance.getFont();
        // With letter-by-letter text turned off, the whole text is written at once.
        if (SaveManager.instance.saveState.defilText) {
            sfx.playClip(0);
            // Each step shows the first j characters and keeps the rest inside a fully transparent
            // color tag, so the whole text is laid out from the start and words do not jump.
            // Example: "Hi!" at j = 1 becomes "H<color=#00000000>i!</color>". One character
            // appears per 1/30 s of real time.
            for (int j = 0; j < message.Length; j++) {
                t.text = message.Substring(0, j);
                t.text += "<color=#00000000>";
                t.text += message.Substring(j, message.Length - j);
                t.text += "</color>";
                yield return new WaitForSecondsRealtime(1f / 30f);
                // The typing clip is restarted whenever it ends, so it plays through the whole
                // reveal.
                if (!sfx.isPlaying()) {
                    sfx.playClip(0);
                }
            }
            sfx.stopClip();
        }
        // The loop never uncovers the last character; this final assignment shows the complete
        // text in both modes.
        t.text = message;

    }


    IEnumerator IShake() {

        RectTransform rt = cockpit.GetComponent<RectTransform>();
        float timeForMove = 2;
        float dTime = 0;

        // Rotates the cockpit by the curve value times 10 degrees for 2 s of scaled time, sampling
        // the curve from 0 to just under 1; the rotation is reset afterwards.
        while (dTime < timeForMove) {

            float percent = dTime / timeForMove;

            rt.rotation = Quaternion.Euler(0, 0, shakingCurveOnY.Evaluate(percent)*10);
            Debug.Log(shakingCurveOnY.Evaluate(percent) + " / " + rt.localPosition.y);

            yield return null;

            dTime += Time.deltaTime;
        }

        rt.rotation = Quaternion.identity;
    }


  

}
