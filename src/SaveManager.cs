/*
 * Keeps all persistent progress in one SaveState that is loaded from MyPlayerPrefs in Awake and
 * written back by save. load restores the state and, in gameplay scenes, records which gems and
 * repair materials the slot held on entry. Start then places the player through setPlayer. save
 * adds played time and deaths, rolls collectables back to that entry snapshot on death, serializes
 * the whole state and checks trophy conditions. SaveState and Slot form the serialized tree, and
 * Serialize with SaveStateBinder converts it to and from bytes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveManager : MonoBehaviour
{
    public static SaveManager instance { get; set; }

    public bool demo = false;
    public bool invincible = false;

    public SaveState saveState;

    /// <summary>
    /// Copies of the slot's gems and repairMat flags taken by load. save(dead: true) restores the
    /// slot from them, so pickups collected since entering the scene are lost on death.
    /// </summary>
    public bool[] gemsAtLoading;
    public bool[] batteryAtLoading;

    /// <summary>
    /// The earliest Time.time at which save may write. It starts at the Awake time and moves to 0.5
    /// s after each write.
    /// </summary>
    float waitTime;

    void Awake()
    {
  
        // Each Awake overwrites the static instance, so lookups reach the most recently awoken
        // manager.
        instance = this;

        waitTime = Time.time;

        // load returns immediately while timeScale is 0, and loadNewLevel sets it to 0 before
        // switching scenes, so it must be restored before load runs.
        Time.timeScale = 1f;

        load();

        // Paired with the removal in OnDestroy, so a destroyed manager is not called back on later
        // scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    // Use this for initialization
    void Start()
    {

        // setPlayer runs only outside these eight menu, intro and ending scenes. These are the
        // same names at which load stops early, so the spawn data load prepares is present
        // whenever setPlayer reads it.
        if (SceneManager.GetActiveScene().name != "Menu" && SceneManager.GetActiveScene().name != "Logos" && SceneManager.GetActiveScene().name != "Intro" && SceneManager.GetActiveScene().name != "Intro2" && SceneManager.GetActiveScene().name != "End" && SceneManager.GetActiveScene().name != "End2" && SceneManager.GetActiveScene().name != "Intro NG+" && SceneManager.GetActiveScene().name != "End NG+")
        {
            setPlayer();
        }

        if(SceneManager.GetActiveScene().name != "Logos")
        {
            MusicManager.instance.setVolume(false);
        }
    }

    void Update()
    {
        invincible = CheatManager.IsGodMode;

    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Clears held axes and buttons so input still held from the previous scene does not carry
        // into the new one.
        Input.ResetInputAxes();
    }

    public void save(bool dead = false)
    {
        // Throttles writes. A save at t = 10 sets waitTime to 10.5, so a call at 10.3 returns
        // without writing and one at 10.6 writes.
        if (Time.time < waitTime)
        {
            return;
        }
        else
        {
            waitTime = Time.time + 0.5f;
        }

        //Save the time
        if (GameManager.instance != null)
        {
            // Only the time since the last save is added to the total. For example, slot time 100
            // and GameManager time 130 add 30 to the total, and the slot becomes 130.
            saveState.totalPlayedTime += (GameManager.instance.playedTime - saveState.slot[saveState.currentSlot].playedTime);
            saveState.slot[saveState.currentSlot].playedTime = GameManager.instance.playedTime;
        }

        if (dead)
        {
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements(16); //Dead Trophy
            saveState.totalDeath += 1;
            saveState.slot[saveState.currentSlot].death += 1;

            //If more than 20 deaths, unlock trophy
            if (saveState.slot[saveState.currentSlot].death >= 20)
            {
                TrophiesAchievementsManager.instance.unlockTrophiesAchievements(11); //Haunted Trophy
            }

            // Counts are rebuilt from the snapshot rather than decremented. For example, a
            // snapshot of true, false, true gives gemsCount 2.
            saveState.slot[saveState.currentSlot].gemsCount = 0;
            for (int i = 0; i < gemsAtLoading.Length; i++)
            {
                saveState.slot[saveState.currentSlot].gems[i] = gemsAtLoading[i];

                if (gemsAtLoading[i])
                {
                    saveState.slot[saveState.currentSlot].gemsCount++;
                }

            }

            saveState.slot[saveState.currentSlot].repairMatCount = 0;
            for (int i = 0; i < batteryAtLoading.Length; i++)
            {
                saveState.slot[saveState.currentSlot].repairMat[i] = batteryAtLoading[i];

                if (batteryAtLoading[i])
                {
                    saveState.slot[saveState.currentSlot].repairMatCount++;
                }

            }
        }

        //sauvegarde dans les prefs
        MyPlayerPrefs.SetData(Serialize.serialize<SaveState>(saveState), "save_2PFE");

        MyPlayerPrefs.ScheduleSave();

        // Trophy checks run after every write that passes the throttle, reading the state just
        // saved.
        checkPlatine();
        checkGems();
        checkDoubleGems();
    }

    public void checkPlatine()
    {
        //check trophees
        if (SaveManager.instance.saveState.trophies[0] == true)
        {
            return;
        }

        bool unlockTrophy = true;
        // Index 0 is the trophy this method awards, so only 1 onward are checked, and a single
        // false among them blocks it.
        for (int i = 1; i < SaveManager.instance.saveState.trophies.Length; i++)
        {
            if (SaveManager.instance.saveState.trophies[i] == false)
            {
                unlockTrophy = false;
            }
        }

        if (unlockTrophy) { TrophiesAchievementsManager.instance.unlockTrophiesAchievements(0); }
    }

    public void checkGems()
    {
        if (instance.saveState.slot[instance.saveState.currentSlot].gemsCount >= 50)
        {
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements(10); // Burning Trophy
        }
    }

    public void checkDoubleGems()
    {
        if (instance.saveState.slot[instance.saveState.currentSlot].gems[49] == true)
        {
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements(17); //Sauna
        }
        if (instance.saveState.slot[instance.saveState.currentSlot].gems[54] == true)
        {
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements(18); //Steam
        }
        if (instance.saveState.slot[instance.saveState.currentSlot].gems[59] == true)
        {
            TrophiesAchievementsManager.instance.unlockTrophiesAchievements(19); //Pressing
        }
    }

    public void load()
    {
		// A frozen timescale means a scene change is under way, so the current saveState is kept
		// untouched.
		if(Time.timeScale == 0f)
		{
			return;
		}

        //Load from pref
        if (MyPlayerPrefs.HasData("save_2PFE"))
        {
            // If the stored bytes cannot be read, Serialize.deserialize replaces them with a fresh
            // save.
            saveState = Serialize.deserialize<SaveState>(MyPlayerPrefs.GetData("save_2PFE"));
        }
        else
        {
            Debug.Log("New Save");
            saveState = new SaveState();

            // Writes the new state at once so HasData finds it on the next load.
            save();
        }

        // The constructor's default "xx", a language FontManager does not know, or a name shorter
        // than three characters all fall back to FontManager's current language and id.
        if(saveState.language == "xx" || FontManager.instance.checkIfExist(saveState.language) == false || saveState.language.Length < 3)
        {
            saveState.languageId = FontManager.instance.currentLanguageId;
            saveState.language = FontManager.instance.currentLanguage;
        }

        // Non-gameplay scenes stop here, leaving the level name, spawn index and collectable
        // snapshots as they were.
        if (SceneManager.GetActiveScene().name == "Menu" || SceneManager.GetActiveScene().name == "Logos" || SceneManager.GetActiveScene().name == "Intro" || SceneManager.GetActiveScene().name == "Intro2" || SceneManager.GetActiveScene().name == "End" || SceneManager.GetActiveScene().name == "End2" || SceneManager.GetActiveScene().name == "Intro NG+" || SceneManager.GetActiveScene().name == "End NG+")
        {
            return;
        }

        Debug.Log("Scene to Load :" + saveState.slot[saveState.currentSlot].levelName + "/" + saveState.slot[saveState.currentSlot].positionIdInLevel);

        // Entering a different level starts at spawn 0, while reloading the saved level keeps the
        // stored spawn index.
        if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName(saveState.slot[saveState.currentSlot].levelName))
        {
            saveState.slot[saveState.currentSlot].positionIdInLevel = 0;
        }

        saveState.slot[saveState.currentSlot].levelName = SceneManager.GetActiveScene().name;

        //Placer le player sur le bon spawn point
        Debug.Log("Place player");

        if (GameManager.instance != null)
        {
            GameManager.instance.playedTime = saveState.slot[saveState.currentSlot].playedTime;
        }

        // Copied element by element, so later changes to the slot's arrays do not alter the
        // snapshot.
        gemsAtLoading = new bool[saveState.slot[saveState.currentSlot].gems.Length];
        for (int i = 0; i < saveState.slot[saveState.currentSlot].gems.Length; i++)
        {
            gemsAtLoading[i] = saveState.slot[saveState.currentSlot].gems[i];
        }

        batteryAtLoading = new bool[saveState.slot[saveState.currentSlot].repairMat.Length];
        for (int i = 0; i < saveState.slot[saveState.currentSlot].repairMat.Length; i++)
        {
            batteryAtLoading[i] = saveState.slot[saveState.currentSlot].repairMat[i];
        }

        //for multibox
        if (saveState.slot[saveState.currentSlot].levelVisited == null)
        {
            saveState.slot[saveState.currentSlot].levelVisited = new bool[24];
            for (int i = 0; i < saveState.slot[saveState.currentSlot].levelVisited.Length; i++)
            {
                saveState.slot[saveState.currentSlot].levelVisited[i] = false;
            }
        }

        // Copies the inspector's demo flag into the state so the next save stores it.
        saveState.demo = demo;
    }

    public void setPlayer()
    {
        // Without a player, it logs, pauses the editor and quits.
        if (PlayerController.instance != null)
        {
            Debug.Log("Scene Loaded :" + saveState.slot[saveState.currentSlot].levelName + "/" + saveState.slot[saveState.currentSlot].positionIdInLevel);

            PlayerController.instance.movingAllowed = saveState.slot[saveState.currentSlot].movingAllowed;
            PlayerController.instance.jumpingAllowed = saveState.slot[saveState.currentSlot].jumpingAllowed;

            setPlayerPowers();

            LevelManager levelManager = FindObjectOfType<LevelManager>();

            // positionIdInLevel must be a valid index into the LevelManager's levelLoaderTrigger
            // array.
            Vector3 spawnPosition = levelManager.levelLoaderTrigger[saveState.slot[saveState.currentSlot].positionIdInLevel].startPoint.transform.position;

            // A start point to the left of its parent makes the player face left. The flip is
            // delayed by 0.05 s through Invoke rather than applied at once.
            if (levelManager.levelLoaderTrigger[saveState.slot[saveState.currentSlot].positionIdInLevel].startPoint.transform.localPosition.x < 0) { Invoke("setPlayerDirection", 0.05f); }

            // Spawns outside a ladder are lowered by 0.39 units.
            if (levelManager.levelLoaderTrigger[saveState.slot[saveState.currentSlot].positionIdInLevel].inLadder == false) spawnPosition.y -= 0.39f;

            PlayerController.instance.transform.position = spawnPosition;

            Debug.Log("player at :" + PlayerController.instance.transform.position);

            //DeadzoneCamera
            DeadzoneCamera.instance.setCameraAtStart(PlayerController.instance.transform.position);
        }
        else
        {
            Debug.Log("Erreur chargement - pas de joueur trouvé");
            Debug.Break();
            Application.Quit();
        }
    }

    /// <summary>
    /// The player's power flags follow the slot's powers 0 to 5.
    /// </summary>
    public void setPlayerPowers()
    {
        PlayerController.instance.doubleJumpAllowed = saveState.slot[saveState.currentSlot].powers[0];
        PlayerController.instance.dashingAllowed = saveState.slot[saveState.currentSlot].powers[1];
        PlayerController.instance.passTroughAllowed = saveState.slot[saveState.currentSlot].powers[2];
        PlayerController.instance.passDoorsAllowed = saveState.slot[saveState.currentSlot].powers[3];
        PlayerController.instance.minimizeAllowed = saveState.slot[saveState.currentSlot].powers[4];
        PlayerController.instance.teleportAllowed = saveState.slot[saveState.currentSlot].powers[5];
    }

    private void setPlayerDirection()
    {
        // A negative ScaleX mirrors the skeleton horizontally.
        PlayerController.instance.skeletonAnimation.Skeleton.ScaleX = -1f;
    }

    IEnumerator IsetPlayer()
    {
        // Waits one frame before placing the player.
        yield return null;
        setPlayer();
    }

    public void deleteSave()
    {
    }

    public void loadNewLevel()
    {
        // Freezes scaled time during the transition. The next SaveManager's Awake sets it back to
        // 1.
        Time.timeScale = 0f;

        Debug.Log("Loading Scene : " + saveState.slot[saveState.currentSlot].levelName);

        // Passing false skips the fade-out.
        SceneLoader.instance.loadScene(SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].levelName, false);
    }

    public void newSave()
    {

        // Replaces every slot and setting, not just the current slot, then writes the result.
        saveState = new SaveState();

        save();
    }
}

[System.Serializable]
public class SaveState
{
    public Slot[] slot;
    public int currentSlot;
    public int comingfrom;

    public string language;
    public int languageId;

    public float SFXVolume;
    public float musicVolume;
    public float vibrationLevel;
    public bool defilText;

    public float totalPlayedTime;
    public float totalDeath;
    public int totalGems;

    public int maxGemsNormal;
    public int maxGemsNG;
    public int[] powerUsed;

    public float timeAnyNormal;
    public List<int> powerOrderAnyNormal;

    public float timeAnyNG;
    public List<int> powerOrderAnyNG;

    public float time100Normal;
    public List<int> powerOrder100Normal;

    public float time100NG;
    public List<int> powerOrder100NG;

    public bool demo;

    public bool[] trophies;

    public SaveState()
    {
        // Eight slots, so currentSlot must be in the range 0 to 7.
        slot = new Slot[8];
        currentSlot = 0;

        comingfrom = (int)PanelLogic.Nothing;

        // load swaps this "xx" for FontManager's current language on first load.
        language = "xx";
        languageId = 99;

        SFXVolume = 0.5f;
        musicVolume = 0.5f;
        vibrationLevel = 0.5f;
        defilText = true;

        totalPlayedTime = 0f;
        totalDeath = 0f;
        totalGems = 0;

        maxGemsNormal = 0;
        maxGemsNG = 0;
        timeAnyNormal = 0f;
        timeAnyNG = 0f;
        time100Normal = 0f;
        time100NG = 0f;
        powerOrderAnyNormal = new List<int>();
        powerOrderAnyNG = new List<int>();
        powerOrder100Normal = new List<int>();
        powerOrder100NG = new List<int>();

        // 20 trophies: checkPlatine awards 0 once 1 to 19 are all set.
        trophies = new bool[20];

        demo = false;

        for (int i = 0; i < slot.Length; i++)
        {
            slot[i] = new Slot();
        }

        for (int i = 0; i < trophies.Length; i++)
        {
            trophies[i] = false;
        }
    }

}

[System.Serializable]
public class Slot
{
    public bool newgameplus;

    public string levelName;
    public int positionIdInLevel;

    public bool movingAllowed;
    public bool jumpingAllowed;

    public int gemsCount;
    public int repairMatCount;
    public bool[] gems;

    public bool[] powers;

    public bool[] repairMat;

    public bool[] messages;

    public bool inLadder;

    public float playedTime;
    public bool displayDetector;

    public int death;

    //multibox
    public int powersCount;
    public List<int> powerOrder;
    public bool[] levelVisited;
    public bool mapAllowed;

    public Slot()
    {
        newgameplus = false;

        // A new slot starts in "Level 1-2" at spawn 0, with moving and jumping disabled.
        levelName = "Level 1-2";
        positionIdInLevel = 0;


        movingAllowed = false;
        jumpingAllowed = false;

        gemsCount = 0;
        repairMatCount = 0;
        // 100 gem flags; checkDoubleGems reads indexes 49, 54 and 59.
        gems = new bool[100];

        // Six power flags: setPlayerPowers maps them one to one, and PowersManager reads them in
        // pairs.
        powers = new bool[6];

        // Three repair-material flags, matching RepairMaterialsManager's ids 0 to 2.
        repairMat = new bool[3];

        messages = new bool[100];

        inLadder = false;

        playedTime = 0f;
        displayDetector = false;

        death = 0;

        powersCount = 0;
        powerOrder = new List<int>();
        levelVisited = new bool[27];
        mapAllowed = false;

        for (int i = 0; i < gems.Length; i++)
        {
            gems[i] = false;
        }

        for (int i = 0; i < powers.Length; i++)
        {
            powers[i] = false;
        }

        for (int i = 0; i < repairMat.Length; i++)
        {
            repairMat[i] = false;
        }

        for (int i = 0; i < messages.Length; i++)
        {
            messages[i] = false;
        }

        for (int i = 0; i < levelVisited.Length; i++)
        {
            levelVisited[i] = false;
        }
    }

}

//sérializer pour enregistrer les données
public static class Serialize
{
    /// <summary>
    /// An extension method: BinaryFormatter writes the object graph into a memory stream, and the
    /// stream's bytes are returned.
    /// </summary>
    public static byte[] serialize<T>(this T toSerialize)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, toSerialize);

        return ms.ToArray();
    }
    public static T deserialize<T>(this byte[] toDeserialize)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(toDeserialize);
        // Every type named in the data is resolved through SaveStateBinder, so types outside its
        // list fail the read.
        bf.Binder = new SaveStateBinder();

        try
        {
            return (T)bf.Deserialize(ms);
        }
        catch (System.Exception)
        {
            // On any read failure, newSave replaces saveState with a fresh state and saves it. The
            // bytes are then read from prefs and deserialized again, and an exception from that
            // second attempt propagates to the caller.
            SaveManager.instance.newSave();

            ms = new MemoryStream(MyPlayerPrefs.GetData("save_2PFE"));
            return (T)bf.Deserialize(ms);
        }
    }
}

//only lets the save data types be read back
sealed class SaveStateBinder : System.Runtime.Serialization.SerializationBinder
{
    static readonly System.Type[] allowedTypes = { typeof(SaveState), typeof(Slot), typeof(Slot[]), typeof(bool[]), typeof(int[]), typeof(List<int>) };

    public override System.Type BindToType(string assemblyName, string typeName)
    {
        // Resolves the name together with its assembly. A type that cannot be resolved, or one not
        // in the list (a List<string>, for example), throws instead of binding.
        System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
        if (type != null && System.Array.IndexOf(allowedTypes, type) >= 0)
        {
            return type;
        }
        throw new System.Runtime.Serialization.SerializationException("Unexpected type in save data: " + typeName);
    }
}
