using calmefen;

namespace Alsanor.Hex4
{
    public enum VoiceId
    {
        area_switch,
        startLevel
    }

    public partial interface IAudioService
    {
        void PlayVoice(VoiceId id, float volume = 1f, bool isLoop = false);
    }

    /// <summary>
    /// The characters' voices, behind the sound switch like the sounds.
    /// </summary>
    public partial class AudioService
    {
        public const string VOICE_PATH = "Voice/";

        public void PlayVoice(VoiceId id, float volume = 1f, bool isLoop = false)
        {
            AudioManager.PlayAudio(VOICE_PATH + id, isLoop, volume, !isLoop);
        }
    }
}
