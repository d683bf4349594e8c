/*
 * Each test loads level 1-2 through the shared GameTest helpers, advances frames or seconds, and
 * checks audio-driven behaviour. The first test covers the sound-effect source's volume and clip
 * ids, and the music and power-layer volumes, including after the two volume switches. The second
 * plays a generated tone so that the music bands jump at once, decay after a stop, and move a
 * light's intensity. The third checks that a flickering light's scale keeps changing while staying
 * in range.
 */
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    [Fact]
    public void J19_SfxPlayByIdAtTheSfxVolumeAndMusicLayersFollowThePowers()
    {
        Level("Level 1-2", s => { Walking(s); s.powers[2] = true; });
        SFXManager sfx = Hero.sfx;
        Assert.Equal(0.5f, sfx.GetComponent<AudioSource>().volume);
        sfx.playClip(2);
        Assert.True(sfx.isPlayingSame(2));
        Assert.False(sfx.isPlayingSame(1));
        // The clip played with id 2 must have ended within 0.3 seconds for isPlaying to turn
        // false.
        Seconds(0.3f);
        Assert.False(sfx.isPlaying());

        MusicManager music = MusicManager.instance;
        Assert.Equal(0.5f, music.music.volume);
        // With powers[2] set before the load, only the second power layer plays, at the same 0.5
        // as the music.
        Assert.Equal(0f, music.powerLayers[0].volume);
        Assert.Equal(0.5f, music.powerLayers[1].volume);
        Assert.Equal(0f, music.powerLayers[2].volume);
        LevelManager.instance.disablePassTroughFloorDoorMusic = true;
        music.setVolume(false);
        Assert.Equal(0f, music.powerLayers[1].volume);
        music.setVolume(true);
        Assert.Equal(0f, music.music.volume);
    }

    [Fact]
    public void MusicBandsRiseAtOnceFallSlowlyAndDriveTheLight()
    {
        Level("Level 1-2", Walking);
        MusicManager music = MusicManager.instance;
        Light lamp = Find<LightChangesFromAudio>().GetComponent<Light>();
        Seconds(0.5f);
        Assert.Equal(0f, music._bandBuffer[1]);
        Assert.Equal(1f, lamp.intensity);

        var tone = new float[44100 * 2];
        // Three cycles every 128 samples is about 1034 Hz at 44100 Hz. Two seconds of tone keeps
        // it playing through the one-frame and half-second waits that follow.
        for (int i = 0; i < tone.Length; i++) tone[i] = (float)System.Math.Sin(2 * System.Math.PI * i * 3 / 128.0);
        AudioClip clip = AudioClip.Create("tone", tone.Length, 1, 44100, false);
        clip.SetData(tone, 0);
        music.music.clip = clip;
        music.music.Play();
        Frames(1);
        // The band reacts within one frame of the tone starting.
        Assert.True(music._bandBuffer[2] > 0.1f);
        Seconds(0.5f);
        Assert.InRange(lamp.intensity, 1.1f, 1.2f);

        music.music.Stop();
        Frames(1);
        float high = music._bandBuffer[2];
        // One frame after the stop the band still holds most of its level; five frames later it is
        // lower, so it falls gradually.
        Assert.True(high > 0.05f);
        Frames(5);
        Assert.True(music._bandBuffer[2] < high);
        Seconds(2f);
        Assert.Equal(0f, music._bandBuffer[2]);
        // Two decimal places of precision allow for a trace of the band left in the light.
        Assert.Equal(1f, lamp.intensity, 2);
    }

    [Fact]
    public void AFlickeringLightWandersWithinItsRange()
    {
        Level("Level 1-2", Walking);
        LightFlickeringManager flicker = Find<LightFlickeringManager>();
        float min = 100, max = 0;
        for (int i = 0; i < 300; i++)
        {
            Frames(1);
            min = Mathf.Min(min, flicker.transform.localScale.x);
            max = Mathf.Max(max, flicker.transform.localScale.x);
        }
        // Over 300 frames the x scale must stay between 9 and 11 and must change at least once.
        Assert.True(min >= 9f && max <= 11f && max > min);
    }
}
