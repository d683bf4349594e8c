/*
 * Runs the second intro scene. Update scrolls the backgrounds and wraps them, while the Imessage
 * coroutine opens two bars, shows four localized messages one at a time and waits for a key after
 * each. It then closes the bars, enables the player movement script and loads "Level 1-2". The
 * coroutine's waits use unscaled or real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroManagerPart2 : MonoBehaviour
{
    public GameObject UI;

    public GameObject barreHaut;
    public GameObject barreBas;

    public GameObject nextMessageImage;

    public GameObject text;
    public GameObject cargos;

    public GameObject[] backgrounds;
    public float backgroundSpeed;
    public MoveObject moveObjectPlayerScript;
    public GameObject fallPlanet;
    

    SFXManager sfx;
    Vector3 pos;

    void Start()
    {
        sfx = GetComponentInChildren<SFXManager>();
        nextMessageImage.SetActive(false);

        // The four story texts in display order; after the one at index 2, the cargo appears.
        string[] tab = {
               LocalizationManager.instance.GetLocalizedValue("Intro1"),
                LocalizationManager.instance.GetLocalizedValue("Intro2"),
                LocalizationManager.instance.GetLocalizedValue("Intro3"),
                LocalizationManager.instance.GetLocalizedValue("Intro4"),
            };
         

        addMessage(tab);

    }


    void Update()
    {
        foreach (GameObject background in backgrounds) {
            pos = background.transform.position;
            pos.y += backgroundSpeed * Time.deltaTime;
            // Each background wraps once it reaches 38.4: 74.4 is subtracted, for example 38.5
            // becomes -35.9, giving an endless vertical scroll.
            if (pos.y >= 38.4f) {
                pos.y -= 74.4f;
            }
            background.transform.position = pos;
        }
    }


    void lauchGame() {
        SceneLoader.instance.loadScene("Level 1-2");
    }

    public void addMessage(string[] messages) {
        StartCoroutine(Imessage(messages));
    }

    IEnumerator Imessage(string[] messages) {

        RectTransform bbRT = barreBas.GetComponent<RectTransform>();
        RectTransform bhRT = barreHaut.GetComponent<RectTransform>();

        nextMessageImage.SetActive(false);
        UI.SetActive(true);
        barreBas.SetActive(true);
        barreHaut.SetActive(true);
        // The bars open by scaling y from 0 to 1 over 0.5 s of unscaled time, with both bars
        // sharing the bottom bar's scale.
        Vector3 initialScale = new Vector3(1, 0, 1);
        bbRT.localScale = initialScale;
        bhRT.localScale = bbRT.localScale;

        float timeForMove = 0.5f;
        float dTime = 0;

        while (dTime < timeForMove) {

            float percent = dTime / timeForMove;

            bbRT.localScale = Vector3.Lerp(initialScale, Vector3.one, percent);
            bhRT.localScale = bbRT.localScale;

            yield return null;

            dTime += Time.unscaledDeltaTime;
        }

        // Snapped to exact values because the last loop step can stop short of 1.
        bbRT.localScale = Vector3.one;
        bhRT.localScale = bbRT.localScale;

        yield return new WaitForSecondsRealtime(1);

        text.SetActive(true);

        Text t = text.GetComponentInChildren<Text>();
        t.text = string.Empty;
        t.font = LocalizationManager.instance.getFont();

     
        int messageNb = 0;
        foreach (string message in messages) {
            nextMessageImage.SetActive(false);
            if (SaveManager.instance.saveState.defilText) {
                //DefilText            
                sfx.playClip(0);
                
                // Same transparent-tail reveal as the main intro, at one character per 0.025 s;
                // any key press sets j past the end and finishes the reveal at once.
                for (int j = 0; j < message.Length; j++) {


                    t.text = message.Substring(0, j);
                    t.text += "<color=#00000000>";
                    t.text += message.Substring(j, message.Length - j);
                    t.text += "</color>";
                    yield return new WaitForSecondsRealtime(0.025f);                    
                    if (!sfx.isPlaying()) {
                        sfx.playClip(0);
                    }
                    if (GamepadInput.AnyKey()) {
                        j = 999;
                    }
                }
                sfx.stopClip();             
            }


            //Affiche le message sans defilement
            t.text = message;
            yield return new WaitForSecondsRealtime(0.5f);

            //Affiche l'indice pour lire le message suivant et attend un appui sur a
            nextMessageImage.SetActive(true);
            // Waits for a key release, not a press, before moving on.
            while (!GamepadInput.AnyKeyUp()) {
                yield return null;
            }
            nextMessageImage.SetActive(false);

            // After the third message, every child of cargos is activated.
            if (messageNb == 2) {
                for (int i = 0; i < cargos.transform.childCount; i++) {
                    GameObject itemsRenduAuChariot = cargos.transform.GetChild(i).gameObject;
                    itemsRenduAuChariot.SetActive(true);
                }
            }

            messageNb++;
        }


        yield return new WaitForSecondsRealtime(0.5f);
        text.SetActive(false);

        // Hands control to the player movement script and shows fallPlanet before the bars close.
        moveObjectPlayerScript.enabled = true;
        fallPlanet.SetActive(true);

        initialScale = Vector3.one;
        Vector3 targetScale = new Vector3(1, 0, 1);

        bbRT.localScale = initialScale;
        bhRT.localScale = bbRT.localScale;

        dTime = 0;

        // Closing mirrors the opening, scaling y from 1 back to 0 over the same 0.5 s.
        while (dTime < timeForMove) {

            float percent = dTime / timeForMove;

            bbRT.localScale = Vector3.Lerp(initialScale, targetScale, percent);
            bhRT.localScale = bbRT.localScale;

            yield return null;

            dTime += Time.unscaledDeltaTime;
        }

        bbRT.localScale = targetScale;
        bhRT.localScale = bbRT.localScale;


        // One more frame passes with the bars at zero height before they are deactivated.
        yield return null;
        barreBas.SetActive(false);
        barreHaut.SetActive(false);



        yield return new WaitForSecondsRealtime(1);

        lauchGame();

    }
}
