/*
 * Plays the game's sound effects and three looping music tracks from AudioSources that all sit on
 * one GameObject. Start builds a Hashtable from each SoundType to a nested Sound wrapper, which
 * owns a clip, a volume and up to three AudioSources. Start also registers the manager in a static
 * field that Sound uses to add more sources. PlaySound and PlayLoop look up the wrapper and hand
 * off to it, gated by playEffects, while StopLoop and Reset undo them. Muting flows from the Muted
 * property into every wrapper and the music sources. Music changes run as volume-fading coroutines
 * driven by unscaled time, and the music methods need Start to have run because the music sources
 * are created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

////////////////////////////////////////////
/// Sound Type References
/// 
public class SoundManager_BB : MonoBehaviour
{

    public enum SoundGroup {NONE = 0,

        Rotate,
        CardFlip,
        Match,
        GenClick
    }

    /// <summary>
    /// Start gives each value its own soundMap entry except NONE, BG_MUSIC and BG_BREAKOUT. For
    /// those three the Hashtable indexer returns null, so PlaySound, PlayLoop and StopLoop do
    /// nothing with them.
    /// </summary>
    public enum SoundType
    {
        NONE = 0,
        // VERSION F
        VID_Hose,
        UI_ClickLarge,
        UI_ClickMedium,
        UI_ClickSmall,
        UI_ChalkboardSlide,
        UI_Popup,
        UI_ChalkWaterFill,
        UI_ProfessorSpeak,
        UI_Firework,
        UI_Sparkle,
        UI_ScoreTickUp,
        UI_StarAppear1,
        UI_StarAppear2,
        UI_StarAppear3,
        UI_EarnHat,
        CON_Flick,
        CON_Fill,
        CON_Reload,
        CON_Discard,
        CON_Explode,
        CON_Damage,
        BAL_Grow2,
        BAL_Grow3,
        BAL_Grow4,
        BAL_Grow5,
        BAL_OverfillWarning,
        BAL_Burst1,
        BAL_Burst2,
        BAL_Burst3,
        BAL_Burst4,
        BAL_Burst5,
        BAL_BurstOverfill,
        WAT_Sizzle,
        WAT_Absorb_L,
        WAT_Absorb_P,
        WAT_Splash,
        CAN_Damage,
        CAN_FizzUpFirst,
        CAN_FizzUp,
        CC_Spawn,
        CC_WalkBreakout,
        CC_Attack,
        CC_HitReact,
        CC_Dying,
        CC_NovaCharge,
        CC_NovaRelease,
        CS_Spawn,
        CS_Attack,
        CS_HitReact,
        CS_Dying,
        CI_Spawn,
        CI_Attack,
        CI_HitReact,
        CI_Dying,
        LI_Cheer,
        LI_Attack,
        LI_HitReact,
        LI_Dying,
        TF_RunAway,
        TF_Dance,
        TF_Ignite,
        TF_BurningLoop,
        TF_Extinguish,
        TF_Dying,
        TF_Cheer,
        UI_LevelFail,

        // MUSIC LOOPS
        BG_MUSIC,
        BG_BREAKOUT,

        // BUTTONS
        BUTTON_START_GAME,
        BUTTON_MUTE,

        // LEVEL COMPLETE
        BUTTON_NEXT_LEVEL,
        LEVEL_SUCCESS,
        SCORE_COUNT_UP,

        // GAME COMPLETE
        GAME_SUCCESS,
        BUTTON_END_GAME,

        // CONTRAPTION
        CONTRAPTION_PUMP,
        CONTRAPTION_RELOAD,
        CONTRAPTION_INTRO,
        CONTRAPTION_IDLE,
        CONTRPAION_OUTTRO,

        // BALLOON
        BALLOON_FILL,
        BALLOON_GROW,
        BALLOON_GROW2,
        BALLOON_GROW3,
        BALLOON_GROW4,
        BALLOON_GROW5,
        BALLOON_THROW,
        BALLOON_BURST,

        // ABSORB
        BUILDING_ABSORB,
        FRIENDLY_ABSORB,

    }

    ////////////////////////////////////////
    /// Class vars

    private Hashtable soundMap = new Hashtable();

    /// <summary>
    /// Holds the effects mute state and is set only through Muted, so the wrappers' sources follow
    /// it. PlayLoop also reads it to refuse new loops.
    /// </summary>
    private bool muted;

    private AudioSource backgroundMusicSource;
    private AudioSource backgroundEndLevelMusicSource;
    private AudioSource menuMusicSource;
    /// <summary>
    /// This is the volume that the music fades toward and that StartMenuMusic restores. Start sets
    /// the music sources to the same 0.5 directly.
    /// </summary>
    private float musicVolume = 0.5f;

    /// <summary>
    /// The setter stores the flag first, because handleMuteChange reads the field, then mutes every
    /// effect source, then sets MusicMuted. So one assignment mutes or unmutes both effects and
    /// music. Sources that Sound.Play adds later copy this value when they are created.
    /// </summary>
    public bool Muted
    {
        get { return muted; }
        set
        {
            muted = value;
            handleMuteChange();
            MusicMuted = value;
        }
    }

    private bool musicMuted;
    /// <summary>
    /// Setting this alone silences only the three music sources. The null checks let it be set
    /// before Start creates them, but Start does not read musicMuted, so a value set that early is
    /// not carried onto the new sources.
    /// </summary>
    public bool MusicMuted
    {
        get { return musicMuted; }
        set
        {
            musicMuted = value;
            if (backgroundMusicSource != null)
                backgroundMusicSource.mute = musicMuted;
            if (backgroundEndLevelMusicSource != null)
                backgroundEndLevelMusicSource.mute = musicMuted;
            if (menuMusicSource != null)
                menuMusicSource.mute = musicMuted;
        }
    }
    /// <summary>
    /// Gates PlaySound and PlayLoop, which do nothing when it is false (PlayLoop then returns
    /// null). StopLoop, Reset and the music methods ignore it.
    /// </summary>
    public bool playEffects;
    /// <summary>
    /// Only StartMenuMusic checks this. StartBackgroundMusic and StartBackgroundEndLevelMusic play
    /// regardless.
    /// </summary>
    public bool playBackgroundMusic;


    ////////////////////////////////////////
    /// AUDIO CLIPS

    public AudioClip backgroundBattleMusic;
    public AudioClip backgroundMenuMusic;
    public AudioClip backgroundEndLevelMusic;

    // VERSION F

    public AudioClip VID_Hose;

    /// <summary>
    /// Public fields assigned in the Unity inspector. Start wraps each clip in this group under the
    /// SoundType value with the same name.
    /// </summary>
    public AudioClip UI_ClickLarge;
    public AudioClip UI_ClickMedium;
    public AudioClip UI_ClickSmall;
    public AudioClip UI_ChalkboardSlide;
    public AudioClip UI_Popup;
    public AudioClip UI_ChalkWaterFill;
    public AudioClip UI_ProfessorSpeak;
    public AudioClip UI_Firework;
    public AudioClip UI_Sparkle;
    public AudioClip UI_ScoreTickUp;
    public AudioClip UI_StarAppear1;
    public AudioClip UI_StarAppear2;
    public AudioClip UI_StarAppear3;
    public AudioClip UI_EarnHat;
    public AudioClip UI_LevelFail;

    public AudioClip CON_Flick;
    public AudioClip CON_Fill;
    public AudioClip CON_Reload;
    public AudioClip CON_Discard;
    public AudioClip CON_Explode;
    public AudioClip CON_Damage;

    public AudioClip BAL_Grow2;
    public AudioClip BAL_Grow3;
    public AudioClip BAL_Grow4;
    public AudioClip BAL_Grow5;
    public AudioClip BAL_OverfillWarning;
    public AudioClip BAL_Burst1;
    public AudioClip BAL_Burst2;
    public AudioClip BAL_Burst3;
    public AudioClip BAL_Burst4;
    public AudioClip BAL_Burst5;
    public AudioClip BAL_BurstOverfill;

    public AudioClip WAT_Sizzle;
    public AudioClip WAT_Absorb_L;
    public AudioClip WAT_Absorb_P;
    public AudioClip WAT_Splash;

    public AudioClip CAN_Damage;
    public AudioClip CAN_FizzUpFirst;
    public AudioClip CAN_FizzUp;

    public AudioClip CC_Spawn;
    public AudioClip CC_WalkBreakout;
    public AudioClip CC_Attack;
    public AudioClip CC_HitReact;
    public AudioClip CC_Dying;
    public AudioClip CC_NovaCharge;
    public AudioClip CC_NovaRelease;

    public AudioClip CS_Spawn;
    public AudioClip CS_Attack;
    public AudioClip CS_HitReact;
    public AudioClip CS_Dying;

    public AudioClip CI_Spawn;
    public AudioClip CI_Attack;
    public AudioClip CI_HitReact;
    public AudioClip CI_Dying;

    public AudioClip LI_Cheer;
    public AudioClip LI_Attack;
    public AudioClip LI_HitReact;
    public AudioClip LI_Dying;

    public AudioClip TF_RunAway;
    public AudioClip TF_Dance;
    public AudioClip TF_Ignite;
    public AudioClip TF_BurningLoop;
    public AudioClip TF_Extinguish;
    public AudioClip TF_Dying;
    public AudioClip TF_Cheer;


    /// <summary>
    /// In Start these clips map to the upper-case SoundType values, for example buttonStartGame to
    /// BUTTON_START_GAME and contraptionOuttro to CONTRPAION_OUTTRO.
    /// </summary>
    public AudioClip buttonStartGame;
    public AudioClip buttonMute;

    public AudioClip levelSuccess;
    public AudioClip scoreCountUp;
    public AudioClip buttonNextLevel;

    public AudioClip gameSuccess;
    public AudioClip buttonEndGame;

    public AudioClip contraptionPump;
    public AudioClip contraptionReload;
    public AudioClip contraptionIntro;
    public AudioClip contraptionIdle;
    public AudioClip contraptionOuttro;

    public AudioClip balloonFill;
    public AudioClip balloonGrow;
    public AudioClip balloonGrow2;
    public AudioClip balloonGrow3;
    public AudioClip balloonGrow4;
    public AudioClip balloonGrow5;
    public AudioClip balloonThrow;
    public AudioClip balloonBurst;

    public AudioClip buildingAbsorb;
    public AudioClip friendlyAbsorb;


    ////////////////////////////////////////
    /// UNITY

    //Used to create a singleton for sound
    protected void Start() {

        // Sound reads this static field to add extra AudioSources to this GameObject and to read
        // Muted, so it is set before any wrapper exists. If two managers run Start, the last one
        // to run is the one stored.
        Sound.soundManager = this;

        // VERSION F

        soundMap[SoundType.VID_Hose]            = new Sound(VID_Hose, gameObject.AddComponent<AudioSource>(), 0.3f);

        // Each Sound gets one AudioSource up front, and the third argument is its volume. Most are
        // 0.3, with fireworks, stars, the later bursts and the hat louder. The constructor
        // defaults give every entry a cap of three sources and priority 2.
        soundMap[SoundType.UI_ClickLarge]       = new Sound(UI_ClickLarge, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ClickMedium]      = new Sound(UI_ClickMedium, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ClickSmall]       = new Sound(UI_ClickSmall, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ChalkboardSlide]  = new Sound(UI_ChalkboardSlide, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_Popup]            = new Sound(UI_Popup, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ChalkWaterFill]   = new Sound(UI_ChalkWaterFill, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ProfessorSpeak]   = new Sound(UI_ProfessorSpeak, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_Firework]         = new Sound(UI_Firework, gameObject.AddComponent<AudioSource>(), .5f);
        soundMap[SoundType.UI_Sparkle]          = new Sound(UI_Sparkle, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_ScoreTickUp]      = new Sound(UI_ScoreTickUp, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.UI_StarAppear1]      = new Sound(UI_StarAppear1, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.UI_StarAppear2]      = new Sound(UI_StarAppear2, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.UI_StarAppear3]      = new Sound(UI_StarAppear3, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.UI_EarnHat]          = new Sound(UI_EarnHat, gameObject.AddComponent<AudioSource>(), 0.8f);

        soundMap[SoundType.CON_Flick]           = new Sound(CON_Flick, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CON_Fill]            = new Sound(CON_Fill, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CON_Reload]          = new Sound(CON_Reload, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CON_Discard]         = new Sound(CON_Discard, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CON_Explode]         = new Sound(CON_Explode, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CON_Damage]          = new Sound(CON_Damage, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.BAL_Grow2]           = new Sound(BAL_Grow2, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_Grow3]           = new Sound(BAL_Grow3, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_Grow4]           = new Sound(BAL_Grow4, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_Grow5]           = new Sound(BAL_Grow5, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_OverfillWarning] = new Sound(BAL_OverfillWarning, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_Burst1]          = new Sound(BAL_Burst1, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BAL_Burst2]          = new Sound(BAL_Burst2, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.BAL_Burst3]          = new Sound(BAL_Burst3, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.BAL_Burst4]          = new Sound(BAL_Burst4, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.BAL_Burst5]          = new Sound(BAL_Burst5, gameObject.AddComponent<AudioSource>(), 0.7f);
        soundMap[SoundType.BAL_BurstOverfill]   = new Sound(BAL_BurstOverfill, gameObject.AddComponent<AudioSource>(), 0.7f);

        soundMap[SoundType.WAT_Sizzle]          = new Sound(WAT_Sizzle, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.WAT_Absorb_L]        = new Sound(WAT_Absorb_L, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.WAT_Absorb_P]        = new Sound(WAT_Absorb_P, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.WAT_Splash]          = new Sound(WAT_Splash, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.CAN_Damage]          = new Sound(CAN_Damage, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CAN_FizzUpFirst]     = new Sound(CAN_FizzUpFirst, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CAN_FizzUp]          = new Sound(CAN_FizzUp, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.CC_Spawn]            = new Sound(CC_Spawn, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CC_WalkBreakout]     = new Sound(CC_WalkBreakout, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CC_Attack]           = new Sound(CC_Attack, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CC_HitReact]         = new Sound(CC_HitReact, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CC_Dying]            = new Sound(CC_Dying, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CC_NovaCharge]       = new Sound(CC_NovaCharge, gameObject.AddComponent<AudioSource>(), 0.25f);
        soundMap[SoundType.CC_NovaRelease]      = new Sound(CC_NovaRelease, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.CS_Spawn]            = new Sound(CS_Spawn, gameObject.AddComponent<AudioSource>(), 0.4f);
        soundMap[SoundType.CS_Attack]           = new Sound(CS_Attack, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CS_HitReact]         = new Sound(CS_HitReact, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CS_Dying]            = new Sound(CS_Dying, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.CI_Spawn]            = new Sound(CI_Spawn, gameObject.AddComponent<AudioSource>(), 0.4f);
        soundMap[SoundType.CI_Attack]           = new Sound(CI_Attack, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CI_HitReact]         = new Sound(CI_HitReact, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CI_Dying]            = new Sound(CI_Dying, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.LI_Cheer]            = new Sound(LI_Cheer, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.LI_Attack]           = new Sound(LI_Attack, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.LI_HitReact]         = new Sound(LI_HitReact, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.LI_Dying]            = new Sound(LI_Dying, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.TF_RunAway]          = new Sound(TF_RunAway, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.TF_Dance]            = new Sound(TF_Dance, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.TF_Ignite]           = new Sound(TF_Ignite, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.TF_BurningLoop]      = new Sound(TF_BurningLoop, gameObject.AddComponent<AudioSource>(), 0.5f);
        soundMap[SoundType.TF_Extinguish]       = new Sound(TF_Extinguish, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.TF_Dying]            = new Sound(TF_Dying, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.TF_Cheer]            = new Sound(TF_Cheer, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.UI_LevelFail]        = new Sound(UI_LevelFail, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.BUTTON_START_GAME]   = new Sound(buttonStartGame, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BUTTON_MUTE]         = new Sound(buttonMute, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BUTTON_NEXT_LEVEL]   = new Sound(buttonNextLevel, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.LEVEL_SUCCESS]       = new Sound(levelSuccess, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.SCORE_COUNT_UP]      = new Sound(scoreCountUp, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.GAME_SUCCESS]        = new Sound(gameSuccess, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BUTTON_END_GAME]     = new Sound(buttonEndGame, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.CONTRAPTION_PUMP]    = new Sound(contraptionPump, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CONTRAPTION_RELOAD]  = new Sound(contraptionReload, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CONTRAPTION_INTRO]   = new Sound(contraptionIntro, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CONTRAPTION_IDLE]    = new Sound(contraptionIdle, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.CONTRPAION_OUTTRO]   = new Sound(contraptionOuttro, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.BALLOON_FILL]        = new Sound(balloonFill, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_GROW]        = new Sound(balloonGrow, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_GROW2]       = new Sound(balloonGrow2, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_GROW3]       = new Sound(balloonGrow3, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_GROW4]       = new Sound(balloonGrow4, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_GROW5]       = new Sound(balloonGrow5, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_THROW]       = new Sound(balloonThrow, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.BALLOON_BURST]       = new Sound(balloonBurst, gameObject.AddComponent<AudioSource>(), 0.3f);

        soundMap[SoundType.BUILDING_ABSORB]     = new Sound(buildingAbsorb, gameObject.AddComponent<AudioSource>(), 0.3f);
        soundMap[SoundType.FRIENDLY_ABSORB]     = new Sound(friendlyAbsorb, gameObject.AddComponent<AudioSource>(), 0.3f);
 

        // The music sources bypass the Sound wrapper. Each one loops and starts at volume 0.5.
        // Each uses priority 1, and since Unity ranks lower numbers as more important, music
        // outranks the effects at 2. Start does not call Play on any of them.
        backgroundMusicSource = gameObject.AddComponent<AudioSource>();
        backgroundMusicSource.clip = backgroundBattleMusic;
        backgroundMusicSource.loop = true;
        backgroundMusicSource.priority = 1;
        backgroundMusicSource.volume = 0.5f;

        backgroundEndLevelMusicSource = gameObject.AddComponent<AudioSource>();
        backgroundEndLevelMusicSource.clip = backgroundEndLevelMusic;
        backgroundEndLevelMusicSource.loop = true;
        backgroundEndLevelMusicSource.priority = 1;
        backgroundEndLevelMusicSource.volume = 0.5f;

        menuMusicSource = gameObject.AddComponent<AudioSource>();
        menuMusicSource.clip = backgroundMenuMusic;
        menuMusicSource.loop = true;
        menuMusicSource.priority = 1;
        menuMusicSource.volume = 0.5f;
    }


    ////////////////////////////////////////
    /// PUBLIC METHODS

    public void PlaySound(SoundType type)
    {
        // Effects still play while muted, because the source is muted rather than skipped.
        // Unmuting part way through therefore makes the rest of the clip audible.
        if (playEffects)
        {
            if (soundMap == null)
                return;

            // Unmapped types give null from the Hashtable and from the as cast, so those calls do
            // nothing. Sound.Play returns null when all of its sources are busy, and that result
            // is dropped here.
            Sound sData = soundMap[type] as Sound;
            if (sData != null)
                sData.Play();
        }
    }


    /// <summary>
    /// Meant for the source that PlayLoop returned. It stops only that source and leaves the
    /// Sound's loopRefs and loop flag as they were, and a later PlayLoop still restarts it because
    /// sources[0] is no longer playing.
    /// </summary>
    public void StopSound(AudioSource source)
    {
        if (source != null)
            source.Stop();
    }


    /// <summary>
    /// Not gated by playEffects or muted, so loops can be stopped after either changes. Without
    /// hardStop it releases one PlayLoop reference. With hardStop it stops every source of that
    /// sound and clears the count, however many PlayLoop calls came before.
    /// </summary>
    public void StopLoop(SoundType type, bool hardStop = false)
    {
        Sound sData = soundMap[type] as Sound;
        if (sData != null)
        {
            if (hardStop)
                sData.Reset();
            else
            sData.StopLoop();
        }
    }


    /// <summary>
    /// Pushes the muted field to every Sound, but only the sources that exist right now are
    /// updated. That is why Sound.Play copies Muted onto any source it adds afterwards.
    /// </summary>
    private void handleMuteChange()
    {
        foreach (DictionaryEntry entry in soundMap)
        {
            Sound sData = entry.Value as Sound;
            if (sData != null)
                sData.handleMuteUpdate(muted);
        }
    }


    /// <summary>
    /// Unlike PlaySound, this refuses to start while muted and returns null. A loop requested
    /// during mute therefore stays silent after unmuting until PlayLoop is called again. Each call
    /// that reaches a Sound adds one reference for StopLoop to release.
    /// </summary>
    public AudioSource PlayLoop(SoundType type)
    {
        if (playEffects)
        {
            if (muted || soundMap == null)
                return null;

            Sound sData = soundMap[type] as Sound;
            if (sData != null)
                return sData.PlayLoop();
        }

        return null;
    }


    /// <summary>
    /// Stops every effect source and zeroes all loop counts. With resetBGMusic, the battle and
    /// end-level tracks fade out over about a second while the menu track stops at once; pass false
    /// to keep music running across the reset.
    /// </summary>
    public void Reset(bool resetBGMusic = true)
    {
        if (soundMap != null)
        {
            foreach (DictionaryEntry entry in soundMap)
            {
                Sound sData = entry.Value as Sound;
                if (sData != null)
                    sData.Reset();
            }
        }

        if (resetBGMusic)
        {
            StopBackgroundMusic();
            StopMenuMusic();
        }
    }

    /// <summary>
    /// The isPlaying check keeps the menu track from restarting at its beginning when this is
    /// called again. Fades still running are stopped first, and the menu track gets back the
    /// volume that a fade-out took.
    /// </summary>
    public void StartMenuMusic()
    {
        // StopBackgroundMusic runs after StopAllCoroutines, so its fade-outs are the only fades
        // left running. menuMusicSource is used without a null check, so this needs Start to have
        // run.
        StopAllCoroutines();
        StopBackgroundMusic();
        menuMusicSource.volume = musicVolume;
        if (playBackgroundMusic && !menuMusicSource.isPlaying)
            menuMusicSource.Play();
    }

    /// <summary>
    /// The fades run as coroutines, so the outgoing tracks overlap with the incoming one until each
    /// fade finishes. Fades still running from an earlier call are stopped first.
    /// </summary>
    public void StartBackgroundMusic()
    {
        StopAllCoroutines();
        if(menuMusicSource != null)
            StartCoroutine(fadeOut(menuMusicSource, 0f, true));

        if(backgroundEndLevelMusicSource != null)
            StartCoroutine(fadeOut(backgroundEndLevelMusicSource, 0f, true));

        // With startSound set, fadeIn drops the battle track to zero and calls Play, so the track
        // starts over from its beginning even if it was already playing. At 0.5 volume per second
        // it reaches the 0.5 of musicVolume after about one second.
        StartCoroutine(fadeIn(backgroundMusicSource, musicVolume, true));
    }

    /// <summary>
    /// This does not stop running coroutines, so a fade started earlier on the same source keeps
    /// changing its volume alongside the new one. Both guards pass once Start has created the three
    /// sources.
    /// </summary>
    public void StartBackgroundEndLevelMusic()
    {
        if (menuMusicSource != null)
            StartCoroutine(fadeOut(backgroundMusicSource, 0f, true));

        if (backgroundEndLevelMusicSource != null)
            StartCoroutine(fadeIn(backgroundEndLevelMusicSource, musicVolume, true));
    }

    /// <summary>
    /// Fades the battle and end-level tracks to zero and then stops them, leaving the menu track
    /// alone. The fades finish roughly one second later, not when this method returns.
    /// </summary>
    public void StopBackgroundMusic()
    {
        if (menuMusicSource != null)
            StartCoroutine(fadeOut(backgroundMusicSource, 0f, true));

        if (backgroundEndLevelMusicSource != null)
            StartCoroutine(fadeOut(backgroundEndLevelMusicSource, 0f, true));
    }

    /// <summary>
    /// Raises the volume by 0.5 per second of unscaled time, so fades still run while
    /// Time.timeScale is 0. Example: fading from 0 to 0.5 at 60 frames per second, each step adds
    /// about 0.0083, so the loop ends after about 60 frames. The last step may overshoot, and the
    /// final assignment corrects it. The source must not be null.
    /// </summary>
    public IEnumerator fadeIn(AudioSource source, float targetVolume, bool startSound = false)
    {
        float t = 0;

        // With startSound, the fade begins from silence and starts playback. Otherwise it
        // continues from the current volume. If that volume is already at or above the target, the
        // loop is skipped and the volume is set straight to the target.
        if (startSound)
        {
            source.volume = t;
            source.Play();
        }
        else
            t = source.volume;

        while (t < targetVolume)
        {
            t += 0.5f * Time.unscaledDeltaTime;
            source.volume = t;

            yield return null;
        }

        source.volume = targetVolume;
    }

    /// <summary>
    /// Mirrors fadeIn, lowering the volume by 0.5 per second of unscaled time, so a track at 0.5
    /// reaches 0 in about one second. The final assignment corrects any step past the target, and
    /// with stopSound the source is then stopped.
    /// </summary>
    public IEnumerator fadeOut(AudioSource source, float targetVolume, bool stopSound = false)
    {
        if (source == null)
            yield break;

        // When the volume is already at the target, this yields once, which Unity treats as a
        // one-frame wait, and then falls through. The loop is skipped, and the source is still
        // stopped if stopSound is set.
        if (source.volume == targetVolume)
            yield return true;

        float t = source.volume;

        while (t > targetVolume)
        {
            t -= 0.5f * Time.unscaledDeltaTime;
            source.volume = t;

            yield return null;
        }

        source.volume = targetVolume;

        if (stopSound)
            source.Stop();
    }

    /// <summary>
    /// Stops the menu track at once with no fade. Unlike the other music methods it has no null
    /// check, so it needs Start to have run. Reset calls it when resetBGMusic is true.
    /// </summary>
    public void StopMenuMusic()
    {
        menuMusicSource.Stop();
    }


    /////////////////////////////////////
    /// HELP CLASS

    class Sound
    {
        /// <summary>
        /// Shared by every Sound and set in the manager's Start. It must be set before Play needs a
        /// second source or reads the mute state.
        /// </summary>
        public static SoundManager_BB soundManager;

        AudioClip clip;
        /// <summary>
        /// Index 0 is the source passed to the constructor and is the only one used for loops. Play
        /// appends more sources, up to maxSources.
        /// </summary>
        List<AudioSource> sources;
        int priority;
        /// <summary>
        /// Caps how many copies of this clip can play at once. It defaults to 3, and no entry in
        /// Start overrides it.
        /// </summary>
        int maxSources;
        /// <summary>
        /// Counts the PlayLoop callers still holding the loop on sources[0]. StopLoop never leaves
        /// it below zero.
        /// </summary>
        int loopRefs;
        float volume;

        /// <summary>
        /// Sets up the given source with the clip, priority and volume and turns off playOnAwake.
        /// Play copies the same settings onto each source it adds later.
        /// </summary>
        public Sound(AudioClip _clip, AudioSource _source, float _volume = .3f, int _maxSources = 3, int _priority = 2)
        {
            clip = _clip;
            priority = _priority;
            maxSources = _maxSources;
            volume = _volume;

            sources = new List<AudioSource>();
            sources.Add(_source);

            sources[0].playOnAwake = false;
            sources[0].clip = clip;
            sources[0].priority = priority;
            sources[0].volume = volume;
        }

        public void handleMuteUpdate(bool _muted)
        {
            for (int i = 0; i < sources.Count; ++i)
            {
                sources[i].mute = _muted;
            }
        }

        /// <summary>
        /// Reuses the first idle source, so repeated plays overlap instead of cutting each other
        /// off. Example with the cap of 3: four quick calls use sources[0], then add a second and a
        /// third source. The fourth returns null because all three are busy and no more can be
        /// added.
        /// </summary>
        public AudioSource Play()
        {
            for (int i = 0; i < sources.Count; ++i)
            {
                if (!sources[i].isPlaying)
                {
                    sources[i].Play();
                    return sources[i];
                }
            }

            // no more sources, and we're out of room
            if (maxSources <= sources.Count)
                return null;

            // create a new source
            AudioSource newSource = soundManager.gameObject.AddComponent<AudioSource>();
            // Copies the current mute state, because handleMuteChange only reached the sources
            // that existed when mute last changed. Added sources stay on the GameObject and are
            // reused by later calls.
            newSource.playOnAwake = false;
            newSource.clip = clip;
            newSource.priority = priority;
            newSource.volume = volume;
            newSource.mute = soundManager.Muted;

            newSource.Play();
            sources.Add(newSource);

            return newSource;
        }

        /// <summary>
        /// Only the first call starts the loop, so several callers can share one looping source. A
        /// later call also restarts playback when sources[0] is not playing, for example after
        /// StopSound stopped it. If a one-shot from Play is sounding on sources[0] at the first
        /// call, it is restarted as the loop.
        /// </summary>
        public AudioSource PlayLoop()
        {
            ++loopRefs;

            if (loopRefs == 1 || !sources[0].isPlaying)
            {
                sources[0].loop = true;
                sources[0].Play();
            }

            return sources[0];
        }

        /// <summary>
        /// Example: two PlayLoop calls give loopRefs 2. The first StopLoop leaves 1 and the sound
        /// keeps looping, and the second reaches 0 and stops it. Extra calls are clamped back to 0,
        /// so they cannot bank negative references.
        /// </summary>
        public void StopLoop()
        {
            --loopRefs;

            if (loopRefs <= 0)
            {
                sources[0].Stop();
                sources[0].loop = false;
                loopRefs = 0;
            }
        }

        /// <summary>
        /// Unlike StopLoop, this ignores the reference count and also stops overlapping one-shots
        /// on the extra sources. The sources are kept for reuse rather than removed.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < sources.Count; ++i)
            {
                sources[i].Stop();
                sources[i].loop = false;
            }

            loopRefs = 0;
        }

    }   // end of Sound class

}   // end of SoundManager class
