using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;

    bool isLoading;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    public void loadScene(string scene, bool anim = true)
    {
        // Requests made while a load is running are ignored; isLoading is never reset, and only
        // the scene change clears this instance.
        if (isLoading == false)
        {
            StartCoroutine(AsynchronousLoad(scene, anim));
        }
    }

    public void reloadScene()
    {
        if (isLoading == false)
        {
            StartCoroutine(AsynchronousLoad(SceneManager.GetActiveScene().name));
        }
    }

    IEnumerator AsynchronousLoad(string scene, bool anim = true)
    {
        isLoading = true;
        float startTime = Time.time;

        //FadeOut
        float t = UILoadingManager.instance.animTime + 0.1f;
        float dTime = 0.0f;

        if (anim)
        {
            UILoadingManager.instance.fadeImage.canvasRenderer.SetAlpha(0.0f);

            while (dTime < t)
            {
                float percent = dTime / t;
                UILoadingManager.instance.fadeImage.canvasRenderer.SetAlpha(percent);
                yield return null;
                dTime += Time.unscaledDeltaTime;
            }
        }

        // Forced to full alpha so a skipped or short fade still hides the scene.
        UILoadingManager.instance.fadeImage.canvasRenderer.SetAlpha(1f);
        UILoadingManager.instance.loadingAnim.SetActive(true);
        UILoadingManager.instance.loadingText.SetActive(true);

        // One frame lets the loading UI draw before the load begins.
        yield return null;

        // The Application loads the Scene in the background at the same time as the current Scene.
        //This is particularly well suited for games that have long transitions between Scenes -
        //you can keep the player entertained with a animation / music until the new Scene is ready.
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);

        //Wait until the last operation fully loads to return anything
        //Don't switch automatically thhe scene nor play the sound if specified
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // [0, 0.9] > [0, 1]
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            UILoadingManager.instance.progressImage.fillAmount = progress;

            //Check if we have loaded 90% of progress and we are not running too early
            if (ao.progress == 0.9f)
            {
                yield return new WaitForEndOfFrame();
                ao.allowSceneActivation = true;

                UILoadingManager.instance.progressImage.fillAmount = 1f;
            }

            yield return null;
        }
    }
}
