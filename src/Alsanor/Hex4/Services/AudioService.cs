using calmefen;
using UnityEngine;

namespace Alsanor.Hex4
{
    public enum AudioId
    {
        Default,
        BuyStep,
        ClickIcon,
        CreateBulletStar,
        CreateDoubleBomb,
        CreateTripleBomb,
        CreateTripleLine,
        DefeatLevel,
        FinishLevel,
        GetShopProps,
        NeutralButton,
        OperationFailed,
        PageTurning,
        PositiveButton,
        PreGame,
        SelectProp,
        TaskComplete,
        ThemeChanging,
        UseSkill,
        VictoryStar1,
        VictoryStar2,
        VictoryStar3,
        flyBridBomb
    }

    public enum MusicStreamId
    {
        None,
        BeforeNotification,
        Game,
        Story,
        WorldMap
    }

    /// <summary>
    /// Sounds and music by id, played through the AudioManager, each kind behind the player's switch.
    /// The paths have two levels, so they are also the AudioManager's keys.
    /// </summary>
    public partial interface IAudioService
    {
        MusicStreamId cucurrentBgm { get; }
        void Play(AudioId id, float volume = 1f, bool exclusive = false);
        void PlayVoice(VoiceId id, float volume = 1f, bool exclusive = false);
        void Crossfade(MusicStreamId music);
        void StopMusic();
        void GoonPlayMusic();
        MusicStreamId GetCurrentMusicStreamID();
        void SetUserPreferences(bool music, bool sound);
    }

    public partial class AudioService : MonoBehaviour, IAudioService
    {
        public const string SOUND_PATH = "SE/";
        public const string MUSIC_PATH = "BGM/";
        public const string VOICE_PATH = "Voice/";

        public MusicStreamId cucurrentBgm { get; private set; }

        private AudioSource musicSource;

        /// <summary>
        /// The AudioManager is made with the service, so it has started before the first sound plays.
        /// </summary>
        void Awake()
        {
            GameEntry.GetComponentInstance<AudioManager>(false);
        }

        /// <summary>
        /// Plays a sound once; its clip stays loaded for the next play. A sound marked exclusive also
        /// plays beside the others.
        /// </summary>
        public void Play(AudioId id, float volume = 1f, bool exclusive = false)
        {
            FollowUserSwitches();
            AudioManager.PlayAudio(SOUND_PATH + id, false, volume);
        }

        /// <summary>
        /// Plays a character's voice once, behind the sound switch like the sounds.
        /// </summary>
        public void PlayVoice(VoiceId id, float volume = 1f, bool exclusive = false)
        {
            FollowUserSwitches();
            AudioManager.PlayAudio(VOICE_PATH + id, false, volume);
        }

        public void Crossfade(MusicStreamId music)
        {
            FollowUserSwitches();
            StopMusic();
            cucurrentBgm = music;
            musicSource = AudioManager.PlayAudio(MUSIC_PATH + music, true);
        }

        /// <summary>
        /// Stops the music; its clip stays loaded, as the sounds' clips are, for the next play.
        /// </summary>
        public void StopMusic()
        {
            if (IsMusicPlaying()) {
                AudioManager.PauseAudio(MUSIC_PATH + cucurrentBgm);
            }
            musicSource = null;
        }

        /// <summary>
        /// Plays the current music again after it was stopped.
        /// </summary>
        public void GoonPlayMusic()
        {
            FollowUserSwitches();
            if (cucurrentBgm != MusicStreamId.None && !IsMusicPlaying()) {
                musicSource = AudioManager.PlayAudio(MUSIC_PATH + cucurrentBgm, true);
            }
        }

        private bool IsMusicPlaying()
        {
            return musicSource != null && musicSource.isPlaying && musicSource.name == MUSIC_PATH + cucurrentBgm;
        }

        public MusicStreamId GetCurrentMusicStreamID()
        {
            return cucurrentBgm;
        }

        /// <summary>
        /// The player's switches change at any time (settings, pause); the manager plays by them.
        /// </summary>
        private void FollowUserSwitches()
        {
            SetUserPreferences(ModelInstance.Instance.user.isBgmOn, ModelInstance.Instance.user.isSeOn);
        }

        public void SetUserPreferences(bool music, bool sound)
        {
            var manager = GameEntry.GetComponentInstance<AudioManager>(false);
            manager.OpenMusic = music;
            manager.OpenSoundEffect = sound;
            if (!music) {
                StopMusic();
            }
        }
    }
}
