/*
 * Keeps one music player alive across scenes and lets each scene choose its track. The first
 * instance to Awake becomes the singleton and survives scene loads. A copy placed in a later
 * scene, in its Start, asks that singleton to switch to the copy's levelMusic when it differs from
 * the current track, then destroys itself. Tracks are loaded from Resources by path and looped.
 * Pitch and the chosen track are held in statics, so they carry over between scenes.
 */
using UnityEngine;

//singleton
public class PersistantManager : MonoBehaviour
{
    private static PersistantManager instance;
    public static PersistantManager Instance { get { return instance; } }

    private AudioSource audioSource;
    public MUSIC_TYPES levelMusic;   
    private AudioClip audioClip;
    /// <summary>
    /// Guards the first-time branch of Start so the opening track is started only once.
    /// </summary>
    private static bool startOnce;
    private static MUSIC_TYPES currentMusic;
    /// <summary>
    /// Kept between clip changes and applied again in startCurrentMusic; starts at normal pitch.
    /// </summary>
    private static float pitch = 1;

    public enum MUSIC_TYPES
    {
        NONE,   //go silent
        FIELD1,
        FIELD2,
        CAVE,
        BOSS1,
        BOSS2,
        SMB,
        CITY,
        LOBBY,
        LOBBY2,
        INTRO,
        CREDITS,
        BOSS3
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Debug.Log("Created persistant manager..");
            // Only the first instance is kept across loads; later copies leave instance unchanged
            // and are removed in Start.
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        //multiple adjacent scenes
        if (instance != null && instance != this)
        {
            // Compares against the static currentMusic, so moving between scenes that use the same
            // track keeps it playing instead of restarting it.
            if (currentMusic != levelMusic)
            {
                Instance.changeMusic(levelMusic);
            }
            Destroy(this.gameObject);
        }
        else //first time create
        {
            if (startOnce)
            {
                return;
            }
            startOnce = true;
            currentMusic = levelMusic;
            startCurrentMusic();
        }
    }

    //called by game manager to change music speed - only if speed is not different
    public void changeMusicSpeed(float newTimeScale)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        // Pitch is the reciprocal of the time scale: a scale of 0.5 gives pitch 2, and a scale of
        // 2 gives pitch 0.5. The AudioSource is only touched when the value actually changes.
        float newPitch = 1 / newTimeScale;
        if (pitch != newPitch)
        {
            pitch = newPitch;
            Debug.Log("Changing music pitch:" + pitch);
            audioSource.pitch = pitch;
        }
    }

    //called to change level music
    public void changeMusic(MUSIC_TYPES newMusic)
    {
        // Always restarts playback, even for the same track; Start leaves out unchanged tracks
        // before calling this.
        currentMusic = newMusic;
        startCurrentMusic();
    }

    //given an enum, returns the string to load a new audio clip for music
    public string getStringFromMusicType (MUSIC_TYPES type)
    {
        // Maps each track to a Resources path; a new MUSIC_TYPES value needs a case here, or it
        // takes the default branch, the same as NONE.
        switch (type)
        {
            case MUSIC_TYPES.NONE:
                return string.Empty;
            case MUSIC_TYPES.BOSS1:
                return "SFX/Music/NinjaGroove1";
            case MUSIC_TYPES.BOSS2:
                return "SFX/Music/artistb_boss";
            case MUSIC_TYPES.BOSS3:
                return "SFX/Music/artistc_CyborgNinja";
            case MUSIC_TYPES.FIELD1:
                return "SFX/Music/artista_field";
            case MUSIC_TYPES.FIELD2:
                return "SFX/Music/artistd_field2";
            case MUSIC_TYPES.CAVE:
                return "SFX/Music/artiste_cave";
            case MUSIC_TYPES.CITY:
                return "SFX/Music/artistf_city";
            case MUSIC_TYPES.SMB:
                return "SFX/Music/NinjaGrooveSMB";
            case MUSIC_TYPES.LOBBY:
                return "SFX/Music/artistd_lobby";
            case MUSIC_TYPES.LOBBY2:
                return "SFX/Music/artistd_lobby2";
            case MUSIC_TYPES.INTRO:
                return "SFX/Music/artistd_intro_dramatic";
            case MUSIC_TYPES.CREDITS:
                return "SFX/Music/artistd_farewell-princess";
            default:
                return string.Empty;
        }
    }

    //start changed music - stop current one - load new one based on this enum
    private void startCurrentMusic()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        // Stops the old clip first, so if no clip loads the source stays silent instead of playing
        // the previous track.
        audioSource.Stop();
        try
        {
            audioClip = Resources.Load(getStringFromMusicType(currentMusic)) as AudioClip;
            if (audioClip != null)
            {
                // Applies the stored pitch and the global music volume so the new track matches
                // the current game speed and options setting.
                audioSource.pitch = pitch;
                audioSource.clip = audioClip;
                audioSource.volume = GameModeManager.MUSIC_VOLUME;
                audioSource.loop = true;
                audioSource.Play();
            }
            else
            {
                audioSource.Stop();
            }
        }
        catch(UnityException e)
        {
            Debug.LogWarning("Music won't be played..." + e.ToString());
        }
    }

    //pause / unpause for menus
    public void pauseMusic(bool pause)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        if (pause)
        {
            audioSource.Pause();
        }
        else
        {
            audioSource.UnPause();
        }
    }

    //set music volume
    public void setMusicVolumne(float volume)
    {
        GameModeManager.MUSIC_VOLUME = volume;
        // Uses audioSource directly, so it depends on one of the other methods having already
        // fetched the component.
        audioSource.volume = volume;
    }
}
