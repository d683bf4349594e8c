using UnityEngine;

/// <summary>
/// The music of the menu and levels: a base music and one layer per power pair, with the music's
/// frequency bands kept in _bandBuffer for the lights.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public AudioSource music;
    /// <summary>
    /// One layer per power pair: 0-1, 2-3 and 4-5.
    /// </summary>
    public AudioSource[] powerLayers;

    public float[] _bandBuffer = new float[6];

    private float[] samples = new float[64];
    private float[] bufferDecrease = new float[6];

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        music.Play();
        for (int i = 0; i < powerLayers.Length; i++)
        {
            powerLayers[i].Play();
        }
        setVolume(false);
    }

    /// <summary>
    /// Sets the sources from the save's music volume; a power layer plays only when the slot holds
    /// a power of its pair and the level does not disable it. mute sets every source to 0.
    /// </summary>
    public void setVolume(bool mute)
    {
        float volume = mute ? 0f : SaveManager.instance.saveState.musicVolume;
        Slot slot = SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot];

        music.volume = volume;

        bool[] disabled = new bool[3];
        if (LevelManager.instance != null)
        {
            disabled[0] = LevelManager.instance.disableDoubleJumpDashMusic;
            disabled[1] = LevelManager.instance.disablePassTroughFloorDoorMusic;
            disabled[2] = LevelManager.instance.disableMinimizeTeleportMusic;
        }

        for (int i = 0; i < powerLayers.Length; i++)
        {
            bool owned = slot.powers[i * 2] || slot.powers[i * 2 + 1];
            powerLayers[i].volume = (owned && !disabled[i]) ? volume : 0f;
        }
    }

    void Update()
    {
        music.GetSpectrumData(samples, 0, FFTWindow.Blackman);

        // Band i averages 2^i samples, so the six bands cover the first 63 samples.
        int count = 0;
        for (int i = 0; i < _bandBuffer.Length; i++)
        {
            int width = 1 << i;
            float average = 0f;
            for (int j = 0; j < width; j++)
            {
                average += samples[count];
                count++;
            }
            average /= width;

            // A value as high or higher is taken at once; a lower one falls back a little more each
            // frame.
            if (average >= _bandBuffer[i])
            {
                _bandBuffer[i] = average;
                bufferDecrease[i] = 0.005f;
            }
            else
            {
                _bandBuffer[i] = Mathf.Max(average, _bandBuffer[i] - bufferDecrease[i]);
                bufferDecrease[i] *= 1.2f;
            }
        }
    }
}
