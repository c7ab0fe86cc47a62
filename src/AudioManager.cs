/*
 * Plays background music on one channel and sound effects on a fixed pool of channels. All clips
 * are loaded once from the Audio/SFX and Audio/BGM resource folders into a static dictionary keyed
 * by clip name. Awake creates the channels, so it must run before any play call. When the pool is
 * full, an effect reuses the first idle channel in play order, or else the oldest one. Fades are
 * coroutines that change the volume every frame by a rate times SceneManager.RtDt.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Shared by all instances and scenes; clip names must be unique across both folders, since Add
    /// throws on a repeated key.
    /// </summary>
    private static Dictionary<string, AudioClip> LoadedAudioClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Later Awake calls, such as in a new scene, skip the load because of this flag.
    /// </summary>
    private static bool AudioLoaded = false;

    private AudioSource bgmChannel;
    /// <summary>
    /// Read once in Awake to size the pool; findSfxChannelIndex and StopAll expect the list to
    /// still hold this many channels.
    /// </summary>
    public int NUM_SFX_CHANNELS = 3;
    public float DEFAULT_BGM_VOLUME = 1.0f;
    public float DEFAULT_SFX_VOLUME = 1.0f;
    public bool MUSIC_ON = true;
    private List<AudioSource> sfxChannels = new List<AudioSource>();
    /// <summary>
    /// Channel indices in the order they were handed out, oldest first; reaching NUM_SFX_CHANNELS
    /// entries marks the pool as full.
    /// </summary>
    private List<int> activeSfxChannels = new List<int>();

    private static AudioManager instance = null;
    public static AudioManager Instance
    {
        get { return instance; }
    }

    public void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        
        preloadAudio();

        for (int i = 0; i < NUM_SFX_CHANNELS; i++)
        { 
            // A separate AudioSource per channel lets several effects overlap.
            AudioSource source = gameObject.AddComponent<AudioSource>(); 
            source.playOnAwake = false;
            sfxChannels.Add (source);
        }
        bgmChannel = gameObject.AddComponent<AudioSource>();
        bgmChannel.playOnAwake = false;
        bgmChannel.loop = true;
        bgmChannel.volume = DEFAULT_BGM_VOLUME;
    }

    private void preloadAudio()
    { 
        if (AudioLoaded)
        {
            return;
        }
        AudioClip[] tmpClips = Resources.LoadAll<AudioClip>("Audio/SFX/");
        for (int i = 0, tmpCount = tmpClips.Length; i < tmpCount; i++)
        {
            LoadedAudioClips.Add(tmpClips[i].name, tmpClips[i]);
        }

        tmpClips = Resources.LoadAll<AudioClip>("Audio/BGM/");
        for (int i = 0, tmpCount = tmpClips.Length; i < tmpCount; i++)
        {
            LoadedAudioClips.Add(tmpClips[i].name, tmpClips[i]);
        }
        AudioLoaded = true;
    }

    //Sfx
    public int PlaySfx(string name, float volume = -1, float pitch = 1.0f)
    {
        // A volume of -1 means DEFAULT_SFX_VOLUME, and the returned index can be passed to
        // StopSfx. An unknown clip name makes the dictionary lookup throw.
        int index = findSfxChannelIndex();

        if (volume == -1)
        {
            volume = DEFAULT_SFX_VOLUME;
        }

        sfxChannels[index].clip = LoadedAudioClips[name];
        sfxChannels[index].pitch = pitch;
        sfxChannels[index].volume = volume;
        sfxChannels[index].Play();

        // The channel stays listed after it finishes, until findSfxChannelIndex takes it for
        // reuse.
        activeSfxChannels.Add(index);
        return index;
    }

    public void StopSfx(int channelIndex)
    {
        sfxChannels[channelIndex].Stop();
    }

    private int findSfxChannelIndex()
    {
        // With 3 channels, the first three calls return 0, 1 and 2 from the count. On the fourth
        // call the first listed channel that has stopped is reused; if all three are still
        // playing, activeSfxChannels[0] is cut off and reused.
        int count = activeSfxChannels.Count;
        if (count >= NUM_SFX_CHANNELS)
        {
            //find in-active channel
            int foundChannelIndex = -1;
            int foundActiveChannelIndex = -1;
            for (int i = 0; i < count; i++)
            {
                int index = activeSfxChannels[i];
                if (!sfxChannels[index].isPlaying)
                {
                    foundChannelIndex = index;
                    foundActiveChannelIndex = i;
                    break;
                }
            }

            if (foundChannelIndex < 0)
            {
                foundChannelIndex = activeSfxChannels[0];
                foundActiveChannelIndex = 0;
            }

            // Removing the entry here lets PlaySfx add it again at the end, which keeps the list
            // ordered oldest to newest.
            activeSfxChannels.RemoveAt(foundActiveChannelIndex);
            return foundChannelIndex;
        }
        else
        {
            // Indices were handed out 0, 1, 2 in order, so while the pool is not full the next
            // unused one equals the count.
            return count;
        }
    }
    
    public void PlayBgm(string name, bool loop = true, float volume = -1, float delay = 0)
    { 
        // With MUSIC_ON false the call is ignored, and whatever is on the channel keeps its state.
        if (!MUSIC_ON)
        {
            return;
        }

        if (bgmChannel.isPlaying)
        {
            bgmChannel.Stop();
        }
        // Any negative volume selects the default; 0 is kept, which is how FadeInBgm starts a
        // track silent.
        if (volume < 0)
        {
            volume = DEFAULT_BGM_VOLUME;
        }
        bgmChannel.clip = LoadedAudioClips[name];
        bgmChannel.volume = volume;
        bgmChannel.loop = loop;
        if (delay > 0)
        {
            bgmChannel.PlayDelayed(delay);
        }
        else
        {
            bgmChannel.Play();
        }
    }

    /// <summary>
    /// Sets the music volume to the given level, or the default when negative. An ms of 0 applies
    /// it at once; otherwise the volume fades up from silence over ms milliseconds.
    /// </summary>
    public void RestoreBgm(int ms = 0, float volume = -1)
    {
        if (volume < 0)
        {
            volume = DEFAULT_BGM_VOLUME;
        }
        if (ms == 0)
        {
            bgmChannel.volume = volume;
        }
        else
        {
            StartCoroutine(fadeInBgmCoroutine(ms, volume));
        }
    }

    public bool IsPlayingBgm(string name)
    { 
        // The && stops before reading the clip when nothing is playing.
        return bgmChannel.isPlaying && bgmChannel.clip.name == name;
    }

    public void StopBgm()
    {
        bgmChannel.Stop();
    }

    public void FadeOutBgm(int ms, bool stop = true)
    {
        if (!bgmChannel.isPlaying)
        {
            return;
        }
        // With no follow-up track, the coroutine only fades out, then stops the music and resets
        // the volume if stop is true.
        StartCoroutine(fadeOutBgmCoroutine(ms, null, -1, true, stop));
    }

    public void FadeOutBgmInto(string name, int ms, float volume = -1, bool loop = true)
    {
        // Nothing is playing, so there is nothing to fade. The new track starts at once at the
        // default volume, looping, and the given volume and loop are ignored.
        if (!bgmChannel.isPlaying)
        {
            PlayBgm(name);
            return;
        }
        StartCoroutine(fadeOutBgmCoroutine(ms, name, volume, loop));
    }

    private IEnumerator fadeOutBgmCoroutine(int ms, string fadeInto = null, float fadeIntoVolume = -1, bool fadeIntoLoop = true, bool stop = true)
    { 
        float volume = bgmChannel.volume;
        // Example: volume 0.8 over 500 ms gives 0.5 s and a rate of 1.6, so a step of 0.016
        // removes about 0.0256 per frame. An ms of 0 makes the rate infinite, so the volume drops
        // to 0 on the first step.
        float secs = (float) ms / 1000;
        float rate = volume / secs;

        while (volume > 0)
        {
            float t = SceneManager.RtDt;
            float dec = rate * t;
            volume -= dec;
            if (volume < 0)
            {
                volume = 0;
            }
            bgmChannel.volume = volume;
            yield return null;
        }

        // Resetting the volume after stopping readies the channel for the next PlayBgm; with stop
        // false, the track keeps playing at volume 0.
        if (stop)
        { 
            bgmChannel.Stop();
            bgmChannel.volume = DEFAULT_BGM_VOLUME;
        }

        if (fadeInto != null)
        {
            // The next track starts only after the old one has fully faded out.
            PlayBgm(fadeInto, fadeIntoLoop, fadeIntoVolume);
        }

    }

    public void FadeInBgm(string name, int ms, bool loop = true, float volume = -1, float delay = 0)
    { 

        // If this track is already playing, it is neither restarted nor faded.
        if (IsPlayingBgm(name))
        {
            return;
        }

        // Starts at volume 0 with the given delay. The fade begins right away, so part of it can
        // pass during the delay.
        PlayBgm(name, loop, 0, delay);
        StartCoroutine(fadeInBgmCoroutine(ms, volume));
    }

    private IEnumerator fadeInBgmCoroutine(int ms, float volume = -1)
    { 
        
        // Always starts from silence, whatever the current volume. Only exactly -1 maps to the
        // default here.
        float volumeFrom = bgmChannel.volume = 0;
        float volumeTo = volume == -1 ? DEFAULT_BGM_VOLUME : volume;

        float secs = (float) ms / 1000;
        float rate = volumeTo / secs;
        
        float v = volumeFrom;
        // A target of 0 ends the loop at once, and ms 0 reaches the target on the first step.
        while (v < volumeTo)
        {
            float t = SceneManager.RtDt;
            float inc = rate * t;
            v += inc;
            if (v > volumeTo)
            {
                v = volumeTo;
            }
            bgmChannel.volume = v;
            yield return null;
        }
    }

    public void StopAll()
    { 
        // activeSfxChannels is left as is, so the stopped channels are the first ones picked for
        // reuse.
        bgmChannel.Stop();
        for (int i = 0; i < NUM_SFX_CHANNELS; i++)
        {
            sfxChannels[i].Stop();
        }
    }
}
