/*
 * Shows a splash image, using a separate sprite on Japanese systems, then loads the scene named by
 * _nextScene after a delay. Start begins loading saved preferences unless _ignoreLoading is set.
 * Update counts the delay down only once that load reports done, so the wait starts after loading
 * finishes.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{

    public float _waitTime;
    public string _nextScene;
    private float _retryScheduled = 0.0f;
    public bool _ignoreLoading = false;
    public Sprite _jpLogo;
	
	void Start ()
	{   
        if ((IsJapanese() == true)&&
            (_jpLogo != null))
        {
            //switch image                   
            GetComponent<SpriteRenderer>().sprite = _jpLogo;
        }
        // Resets the time scale so the deltaTime-based countdown runs even if a previous scene
        // paused time.
        Time.timeScale = 1;
        if (!_ignoreLoading)
        {
            MyPlayerPrefs.Load(false);
        }
    }

    void Update()
    {        
        if ((_ignoreLoading == true)||
            (MyPlayerPrefs.isLoaded()==true))
        {
            // A negative _waitTime marks the jump as done, so the scene loads only once.
            if (_waitTime >= 0)
            {                
                _waitTime -= Time.deltaTime;
                if (_waitTime < 0)
                    JumpTo();
            }
        }
    }

    void JumpTo()
    {
        Debug.Log("Going to " + _nextScene);
        SceneManager.LoadScene(_nextScene);
    }
    private static bool IsJapanese()
    {
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return true;
        }
        return false;
    }
}
