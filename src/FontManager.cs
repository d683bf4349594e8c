    /*
     * Chooses a game language from the operating system's language and exposes it as both an enum
     * name and an integer through a single static instance. Awake keeps the first instance as the
     * shared one and maps six supported system languages to LanguageId. Any other system language
     * falls back to English. checkIfExist lets other code test whether a string names a LanguageId
     * member.
     */
    using UnityEngine;
    using UnityEngine.UI;

public class FontManager : MonoBehaviour
{
    public static FontManager instance;

    public int currentLanguageId;
    public string currentLanguage;

    public Font asianFont;
    public Font euFont;
    public Font euMenuFont;
    public enum LanguageId
        {
            English = 0,
            French = 1,
            German = 2,
            Russian = 3,
            Spanish = 4,
            Japanese = 5,
            END = 6,
        }
    void Awake()
    {
        // The first instance becomes the shared one and any later copy's GameObject is destroyed,
        // but the language lookup below still runs on that copy in the same Awake.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        if (Application.systemLanguage == SystemLanguage.English)
        {
            SetLanguage(LanguageId.English);
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            SetLanguage(LanguageId.Spanish);
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            SetLanguage(LanguageId.Russian);
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            SetLanguage(LanguageId.German);
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            SetLanguage(LanguageId.French);
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            SetLanguage(LanguageId.Japanese);
        }
        else
        {
            SetLanguage(LanguageId.English);
        }
    }



    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stores the choice twice, so callers can use either the member name (for example "German") or
    /// its number (2).
    /// </summary>
    private void SetLanguage(LanguageId id)
    {
        currentLanguage = id.ToString();
        currentLanguageId = (int)id;
    }
    public bool checkIfExist(string val)
    {
        // Enum.IsDefined on a string matches member names exactly and is case-sensitive, so
        // "german" is false while "German" and "END" are true.
        if (System.Enum.IsDefined(typeof(LanguageId), val))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
