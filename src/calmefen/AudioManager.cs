/*
 * Plays sounds through a pool of child GameObjects, each with an AudioSource, and keeps a
 * dictionary from string keys to clips. PlayAudio turns a name into a key and loads the clip
 * through ResourcesEx when the key is missing. It then takes an idle child or creates one, renames
 * it to the key and plays it. Each frame, Update releases children whose clip has stopped or whose
 * bound target is gone, runs their play-end callback and renames them to the "<unuse>" marker. The
 * child's name is the only link between a source and its map key. Static methods reach the single
 * instance through GameEntry.GetComponentInstance, and a RemoveAllAudios request is deferred until
 * the end of Update.
 */
namespace calmefen
{
    using System.Collections.Generic;
    using calmefen.Base;
    using UnityEngine;

    /// <summary>
    /// 音频管理器.
    /// -AudioListener有在场景里只有一个, AudioSource通用
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// 关于外界回调的音频事件集合
        /// </summary>
        public enum CallBackEvent
        {
            /// <summary>
            /// PlayEnd is the only event handled; AddCallBack logs an error for any other value.
            /// </summary>
            PlayEnd = 0,    ///音频结束播放事件
        }

        /// <summary>
        /// Management一个音频的信息
        /// </summary>
        [System.Serializable]
        public class AudioInfo
        {
            /// <summary>
            /// Map values wrap only the clip, and RemoveUnuseAudios compares this reference against
            /// each child's clip.
            /// </summary>
            public AudioClip                audio;                  ///真正的音频资源.
        }

        /// <summary>
        /// Serializable key/value pair, because Unity does not serialize Dictionary; UpdateMapData
        /// rebuilds _mapAudioInfo from a list of these.
        /// </summary>
        [System.Serializable]
        public class AudioInfoEditor
        {
            public string key = string.Empty;
            public AudioInfo value;
            public AudioInfoEditor(string key, AudioInfo value)
            {
                this.key = key;
                this.value = value;
            }
        }

        /// <summary>
        /// AudioSource的自定义组件
        /// </summary>
        [System.Serializable]
        public class AudioInfoDelegate : MonoBehaviour
        {
            /// <summary>
            /// When set, Update drops the map key on release, but only if no other child still
            /// carries that key as its name.
            /// </summary>
            public bool                 isDestoryWhenEndOfPlay; ///播放结束后是否自动销毁
            /// <summary>
            /// Kept apart from BindTarget because a destroyed target compares equal to null while
            /// this flag stays true, which is how Update notices the destruction.
            /// </summary>
            public bool                 isBindTarget;
            public GameObject           BindTarget;             ///绑定目标
            /// <summary>
            /// PlayAudio clears this on every play of a pooled child. Update runs it whenever the
            /// source is released, including when a bound target goes inactive, not only at the
            /// natural end of the clip.
            /// </summary>
            public EventDelegateS       CallfuncPlayEnd;        ///音频结束播放的回调函数
        }

        #region CONST VALUE
        /// <summary>
        /// Set true around each scan of the children; CheckRemoveAllAudios does nothing while it is
        /// set.
        /// </summary>
        private bool _isForeachChildren = false;
        /// <summary>
        /// Set by RemoveAllAudios and consumed by CheckRemoveAllAudios at the end of the next
        /// Update.
        /// </summary>
        private bool _isDirtyRemoveAllAudios = false;
        #endregion

        #region  PUBLIC PROPERTIES
        public bool                     OpenSoundEffect = true;         ///播放音效

        public bool                     OpenMusic = true;               ///播放音乐

        /// <summary>
        /// Used for non-looping sounds when the volume passed to PlayAudio is 0 or less, or 1 or
        /// more.
        /// </summary>
        [Range(0, 1)]                   public float SoundEffectVolume = 1.0f;     ///总音效大小

        /// <summary>
        /// Used instead for looping sounds under the same volume rule.
        /// </summary>
        [Range(0, 1)]                   public float MusicVolume = 1.0f;           ///音乐大小
        #endregion

        #region PRIVATE PROPERTIES
        /// <summary>
        /// Keys here are exactly the names given to the child objects that play them.
        /// </summary>
        [HideInInspector]               public Dictionary<string, AudioInfo> _mapAudioInfo = new Dictionary<string, AudioInfo>();
        [HideInInspector]               public List<AudioInfoEditor>    _listAudioClips = new List<AudioInfoEditor>();
        /// <summary>
        /// Name that marks a child as idle; Update, GetAudioSource and PauseAudio never match it
        /// against a key.
        /// </summary>
        private string                  _sUnuseAudioSourceName = "<unuse>";       ///未被使用的资源
        /// <summary>
        /// Number of trailing path levels kept by GetAudioKey.
        /// </summary>
        private int                     _iKeyPathLevel = 2;             ///获取路径Key的有效层级
        #endregion

        #region MonoBehaviour
        void Start()
        {
            // Builds the map from the serialized list before any play request made in later
            // frames.
            UpdateMapData();
        }

        void Reset()
        {
        }

        void OnDestroy()
        {
            // Unregisters the instance so GameEntry stops handing it out.
            GameEntry.RemoveIntance<AudioManager>();
        }

        void Update()
        {
            // Children named with the marker, or holding no clip, are idle and skipped.
            for (int i = 0; i < transform.childCount; ++i)
            {
                bool isNeedReleaseAudioSource = false;
                AudioSource audioSource = transform.GetChild(i).GetComponent<AudioSource>();
                if (audioSource.clip == null || audioSource.name == _sUnuseAudioSourceName)
                    continue;

                // GetAudioInfo logs an error when the key is absent, so a child still named after
                // a removed key is logged and skipped every frame.
                AudioInfo audioInfo = GetAudioInfo(audioSource.name);
                AudioInfoDelegate audioDelegate = audioSource.GetComponent<AudioInfoDelegate>();
                if (audioInfo == null || audioSource == null)
                {
                    calmefen.Log.Error("missing Audio Component target=" + transform.GetChild(i));
                    continue;
                }

                if (audioDelegate && audioDelegate.isBindTarget)
                {
                    // A bound sound is released as soon as its target is destroyed or inactive in
                    // the hierarchy, even while it is still playing or looping.
                    if (audioDelegate.BindTarget == null || (audioDelegate.BindTarget && !audioDelegate.BindTarget.activeInHierarchy))
                    {
                        isNeedReleaseAudioSource = true;
                    }
                }

                // A finished non-looping clip is released here; paused sources were already reset
                // by PauseAudio and never reach this point.
                if (audioSource.clip != null && !audioSource.isPlaying)
                {
                    isNeedReleaseAudioSource = true;
                }

                if (isNeedReleaseAudioSource)
                {
                    // The callback runs before the reset, while the source still carries its key
                    // name and clip.
                    if (audioDelegate && audioDelegate.CallfuncPlayEnd != null)
                        audioDelegate.CallfuncPlayEnd.Execute();

                    // The name is read before ResetAudioSource renames the object to the unused
                    // marker. It is the map key dropped below when the sound was set to free its
                    // clip at the end and no other source still plays under that key.
                    string audioName = audioSource.name;
                    ResetAudioSource(audioSource);

                    // The scan runs after this source has been renamed, so it only counts other
                    // children. For example, if two children named "sfx/hit" were playing and one
                    // ends, the other still matches and the entry is kept.
                    bool isClipInUse = false;
                    for (int j = 0; j < transform.childCount; ++j)
                        isClipInUse |= transform.GetChild(j).name == audioName;
                    if (audioDelegate && audioDelegate.isDestoryWhenEndOfPlay && !isClipInUse)
                        removeAudioClip(audioName);
                }
            }

            // Runs after the loop so children are not destroyed while they are being walked.
            CheckRemoveAllAudios();
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Rebuilds only when the counts differ. Entries with a null clip are skipped, so such an
        /// entry makes the counts differ on every call. Keys added at runtime by AddAudioClip also
        /// raise the map count, and the next call clears them and refills from the list.
        /// Dictionary.Add throws if the list holds a duplicate key.
        /// </summary>
        public static void UpdateMapData()
        {
            AudioManager instance = GameEntry.GetComponentInstance<AudioManager>(false);
            if ((instance._mapAudioInfo.Count) != instance._listAudioClips.Count)
            {
                instance._mapAudioInfo.Clear();
                for (int i=0;i<instance._listAudioClips.Count;++i)
                {
                    if (instance._listAudioClips[i].value.audio != null)
                        instance._mapAudioInfo.Add(instance._listAudioClips[i].key, instance._listAudioClips[i].value);
                }
            }
        }

        /// <summary>
        /// Plaies the audio.
        /// </summary>
        /// <returns>The audio.</returns>
        /// <param name="audioName">Audio name.</param>
        /// <param name="isLoop">If set to <c>true</c> is loop.</param>
        /// <param name="isAutoDestoryWhenEndOfPlay">If set to <c>true</c> is auto destory when end of play.</param>
        public static AudioSource PlayAudio(string audioName, bool isLoop = false, float volume = 1.0f, bool isAutoDestoryWhenEndOfPlay = false)
        {
            // Plays without a bind target; returns null when playback is disabled, the clip cannot
            // be loaded or the key is empty.
            return PlayAudio(audioName, isLoop, volume, isAutoDestoryWhenEndOfPlay, null);
        }

        /// <summary>
        /// Plaies the audio that bind target.
        /// </summary>
        /// <returns>The audio.</returns>
        /// <param name="audioName">Audio name.</param>
        /// <param name="isLoop">If set to <c>true</c> is loop.</param>
        /// <param name="BindTarget">Bind target.</param>
        public static AudioSource PlayAudioByTarget(string audioName, bool isLoop = false, float volume = 1.0f, GameObject BindTarget = null)
        {
            // Bound sounds never set the auto-destroy flag, so their map entry stays after
            // release.
            return PlayAudio(audioName, isLoop, volume, false, BindTarget);
        }

        /// <summary>
        /// Shared path for both public play methods: filter, volume, key, load if needed, pick a
        /// pooled child, then configure it and play.
        /// </summary>
        private static AudioSource PlayAudio(string audioName, bool isLoop = false, float volume = 1.0f, bool isAutoDestoryWhenEndOfPlay = false, GameObject BindTarget = null)
        {
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            AudioSource result = null;
            // A looping sound counts as music and a non-looping one as a sound effect; the
            // matching switch being off returns null.
            if ((!audioManager.OpenMusic && isLoop) || (!audioManager.OpenSoundEffect && !isLoop))
                return result;

            float dstVolume = volume;
            string audioKey = string.Empty;

            // Only values strictly between 0 and 1 are kept. For example, 0.5 plays at 0.5, while
            // the default 1.0 on a looping sound plays at MusicVolume.
            if (volume <= 0 || volume >= 1)
            {
                dstVolume = isLoop ? audioManager.MusicVolume : audioManager.SoundEffectVolume;
            }

            // For a path, only its last _iKeyPathLevel levels (2) become the key, less any
            // Resources prefix, as AddAudioClip stores it. Two paths that end in the same levels
            // share one clip entry.
            if (audioName.Contains(calmefen.Base.FileDefine.PATH_FLAG_SPLIT))
            {
                audioKey = GetAudioKey(audioName);
            }
            else
            {
                audioKey = audioName;
            }
            // On a miss, the clip is loaded by the full name given, not by the key, and stored
            // under the name AddAudioClip derives from it.
            if (!GameEntry.GetComponentInstance<AudioManager>(false)._mapAudioInfo.ContainsKey(audioKey))
            {
                AudioClip audioClip = ResourcesEx.LoadResourcesOrLocal(audioName, typeof(AudioClip)) as AudioClip;
                if (audioClip == null)
                {
                    calmefen.Log.Error("can't create AudioClip, please check path is valid, audioName=" + audioName);
                    return result;
                }
                GameEntry.GetComponentInstance<AudioManager>(false).AddAudioClip(audioClip, audioName);
            }
            // Checked after loading, so an empty key still goes through the load step before
            // returning null.
            if (string.IsNullOrEmpty(audioKey))
                return result;

            // Reuses a child that is not playing, or creates a new one.
            GameObject target = GetValidAudioSourceTarget();
            AudioSource validAudio = target.GetComponent<AudioSource>();
            result = validAudio;

            //重要信息更新
            validAudio.clip = GetAudioclip(audioKey);
            // Naming the object after the key is what lets Update, GetAudioSource and PauseAudio
            // find it and look up its clip.
            validAudio.name = audioKey;
            validAudio.loop = isLoop;
            validAudio.volume = dstVolume;
            AudioInfoDelegate audioDelegate = target.GetComponent<AudioInfoDelegate>();
            if (audioDelegate == null)
                audioDelegate = target.AddComponent<AudioInfoDelegate>();
            audioDelegate.isDestoryWhenEndOfPlay = isAutoDestoryWhenEndOfPlay;
            audioDelegate.BindTarget = BindTarget;
            audioDelegate.isBindTarget = BindTarget != null;
            // Clears any callback left from an earlier use of this pooled object; AddCallBack
            // after this call sets a new one.
            audioDelegate.CallfuncPlayEnd = null;

            //设置播放状态
            validAudio.Stop();
            validAudio.Play();

            return result;
        }

        /// <summary>
        /// Gets the audioclip.
        /// </summary>
        /// <returns>The audioclip.</returns>
        /// <param name="audioName">Audio name.</param>
        public static AudioClip GetAudioclip(string audioName)
        {
            // Returns null, after GetAudioInfo has logged an error, when the key is not in the
            // map.
            AudioInfo audioInfo = GetAudioInfo(audioName);
            return audioInfo != null ? audioInfo.audio : null;
        }

        /// <summary>
        /// Gets the AudioSource.
        /// </summary>
        /// <returns>The AudioSource.</returns>
        /// <param name="audioName">Audio name.</param>
        public static AudioSource GetAudioSource(string audioName)
        {
            return GetAudioSource(audioName, null);
        }

        /// <summary>
        /// Gets the AudioSource.
        /// </summary>
        /// <returns>The AudioSource.</returns>
        /// <param name="audioName">Audio name.</param>
        /// <param name="bindTarget">If set, only audios bound to this target.</param>
        public static AudioSource GetAudioSource(string audioName, GameObject bindTarget)
        {
            // Returns the first child whose name equals audioName. With a bindTarget it also
            // requires that child's delegate to point at that target. Logs an error and returns
            // null when nothing matches.
            AudioSource result = null;
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
            for (int i = 0; i < audioManager.transform.childCount; ++i)
            {
                AudioSource audioSource = audioManager.transform.GetChild(i).GetComponent<AudioSource>();
                if (audioSource.name == audioName)
                {
                    bool isMatch = true;
                    if (bindTarget)
                    {
                        AudioInfoDelegate audioDelegate = audioSource.GetComponent<AudioInfoDelegate>();
                        if (audioDelegate == null || audioDelegate.BindTarget == null || audioDelegate.BindTarget != bindTarget)
                        {
                            isMatch = false;
                        }
                    }

                    if (isMatch)
                    {
                        result = audioSource;
                        break;
                    }
                }
            }
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;

            if (result == null)
            {
                calmefen.Log.Error("GetAudioSource error: not find audio source by audioName=" + audioName + " bindTarget=" + bindTarget);
            }
            return result;
        }

        /// <summary>
        /// Gets the playing audio.
        /// </summary>
        /// <returns>The playing audio.</returns>
        /// <param name="audioName">Audio name.</param>
        public static AudioSource GetPlayingAudio(string audioName)
        {
            // GetAudioSource logs an error when no child has the name; a found but stopped or
            // paused source also yields null.
            AudioSource audioSource = GetAudioSource(audioName);
            return audioSource && audioSource.isPlaying ? audioSource : null;
        }

        /// <summary>
        /// 为声音添加回调函数, 如果声音设置为播放完成后自动销毁, 则声音结束后回调函数内尽量不要写对象引用.
        /// </summary>
        /// <param name="callbackEvent">Callback event.</param>
        /// <param name="audioName">Audio name.</param>
        /// <param name="target">Target.</param>
        /// <param name="funcName">Func name.</param>
        /// <param name="paramaters">Paramaters.</param>
        public static void AddCallBack(CallBackEvent callbackEvent, string audioName, UnityEngine.MonoBehaviour target, string funcName, params object[] paramaters)
        {
            // Looks up without a bind target, so with several children under one key only the
            // first receives the callback.
            AudioSource audioSource = GetAudioSource(audioName);
            if (audioSource == null)
            {
                calmefen.Log.Error("AddCallBack error: not find audio source by audioName=" + audioName);
                return;
            }
            AudioInfoDelegate audioDelegate = audioSource.GetComponent<AudioInfoDelegate>();
            if (audioDelegate == null)
            {
                calmefen.Log.Error("AddCallBack error: missing AudioInfoDelegate by audioName=" + audioName);
                return;
            }
            if (callbackEvent == CallBackEvent.PlayEnd)
            {
                // The delegate is created once per pooled child and reused; Set replaces any
                // earlier target and function.
                if (audioDelegate.CallfuncPlayEnd == null)
                    audioDelegate.CallfuncPlayEnd = new EventDelegateS();
                audioDelegate.CallfuncPlayEnd.Set(target, funcName);
                // With no parameters passed, SetParammater is not called.
                if (paramaters.Length > 0)
                    audioDelegate.CallfuncPlayEnd.SetParammater(paramaters);
            }
            else
            {
                calmefen.Log.Error("AddCallBack error: unsupport type");
            }
        }

        /// <summary>
        /// Removes the audio source.
        /// </summary>
        /// <param name="audioName">Audio name.</param>
        public static void RemoveAudioSource(string audioName)
        {
            // Destroys the first child with this name, then drops the map entry under the same
            // name; Unity destroys the object at the end of the frame.
            AudioSource audioSource = GetAudioSource(audioName, null);
            if (audioSource == null)
            {
                calmefen.Log.Error("removeAudioclip error: not find AudioSource by audioName=" + audioName);
                return;
            }
            Destroy(audioSource.gameObject);

            if (!GameEntry.GetComponentInstance<AudioManager>(false)._mapAudioInfo.ContainsKey(audioName))
            {
                calmefen.Log.Error("removeAudioclip error: not find AudioClip by audioName=" + audioName);
                return;
            }
            GameEntry.GetComponentInstance<AudioManager>(false).removeAudioClip(audioName);
        }

        /// <summary>
        /// Removes the unuse audios.
        /// </summary>
        public static void RemoveUnuseAudios()
        {
            // Collects keys first and removes them after the foreach, because removing from a
            // Dictionary while enumerating its Keys throws.
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            List<string> listAudioNeedRemove = new List<string>();
            foreach (string name in audioManager._mapAudioInfo.Keys)
            {
                AudioInfo audioInfo = audioManager._mapAudioInfo[name];
                bool isNeedRemove = true;
                GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
                for (int i = 0; i < audioManager.transform.childCount; ++i)
                {
                    AudioSource audioSource = audioManager.transform.GetChild(i).GetComponent<AudioSource>();
                    // Compared by clip reference, and paused sources do not count as playing, so a
                    // paused clip's entry is removed.
                    if (audioInfo.audio == audioSource.clip && audioSource.isPlaying)
                    {
                        isNeedRemove = false;
                        break;
                    }
                }
                GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;

                if (isNeedRemove)
                {
                    listAudioNeedRemove.Add(name);
                }
            }
            for (int i = 0; i < listAudioNeedRemove.Count; ++i)
            {
                calmefen.Log.Info("RemoveUnuseAudios: remove unuse audioName=" + listAudioNeedRemove[i]);
                audioManager.removeAudioClip(listAudioNeedRemove[i]);
            }
        }

        /// <summary>
        /// Removes all unused audioSource
        /// </summary>
        public static void RemoveAllAudios()
        {
            // Only sets the flag; the children are destroyed and the map cleared at the end of the
            // next Update.
            GameEntry.GetComponentInstance<AudioManager>(false)._isDirtyRemoveAllAudios = true;
        }

        /// <summary>
        /// Pauses the audio.
        /// </summary>
        /// <param name="audioName">Audio name.</param>
        /// <param name="pauseAll">If set to <c>true</c> pause all.</param>
        public static void PauseAudio(string audioName, bool pauseAll = true)
        {
            // Each matching child is paused and then reset, which clears its clip and renames it
            // to the marker, so it cannot later be found or resumed by name. With pauseAll false,
            // the loop stops after the first match.
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
            for (int i = 0; i < audioManager.transform.childCount; ++i)
            {
                AudioSource audioSource = audioManager.transform.GetChild(i).GetComponent<AudioSource>();
                if (audioSource.name == audioName)
                {
                    audioSource.Pause();
                    ResetAudioSource(audioSource);
                    if (!pauseAll)
                        break;
                }
            }
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;
        }

        /// <summary>
        /// Pauses the audio that bind target.
        /// </summary>
        /// <param name="audioName">Audio name.</param>
        /// <param name="bindTarget">Bind target.</param>
        public static void PauseAudioByTarget(string audioName, GameObject bindTarget)
        {
            // GetAudioSource logs an error when no child matches both the name and the target.
            AudioSource audioSource = GetAudioSource(audioName, bindTarget);
            if (audioSource)
            {
                audioSource.Pause();
                ResetAudioSource(audioSource);
            }
        }

        /// <summary>
        /// Pauses the all audio.
        /// </summary>
        public static void PauseAllAudio()
        {
            // Unlike PauseAudio, the clip is kept but every child gets the marker name, so Update
            // skips them and GetValidAudioSourceTarget can reuse them because they are no longer
            // playing.
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
            for (int i = 0; i < audioManager.transform.childCount; ++i)
            {
                AudioSource audioSource = audioManager.transform.GetChild(i).GetComponent<AudioSource>();
                audioSource.Pause();
                audioSource.name = audioManager._sUnuseAudioSourceName;
            }
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;
        }

        /// <summary>
        /// Adds the audio clip.
        /// </summary>
        /// <returns>The audio clip.</returns>
        /// <param name="clip">Clip.</param>
        /// <param name="audioName">Audio key.</param>
        public string AddAudioClip(AudioClip clip, string audioName)
        {
            // Returns the key actually stored. If the derived key already exists,
            // GetAudioNameBySingle appends a "(n)" suffix to make a new one.
            AudioInfo audioInfo = new AudioInfo();
            string result = GetAudioName(audioName);
            // The marker name is refused because a child carrying it is treated as idle.
            if (result == _sUnuseAudioSourceName)
            {
                calmefen.Log.Error("AddAudioClip error: valid audioName=" + result);
                return string.Empty;
            }
            audioInfo.audio = clip;
            AddAudioClip(result, audioInfo);
            return result;
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Gets the audio key.
        /// </summary>
        /// <returns>The audio key.</returns>
        /// <param name="audioName">Audio name.</param>
        private static string GetAudioKey(string audioName)
        {
            string result = string.Empty;
            result = FileHelper.GetLastFileNameLevel(audioName, calmefen.Base.FileDefine.PATH_FLAG_SPLIT, false, GameEntry.GetComponentInstance<AudioManager>(false)._iKeyPathLevel);

            //remove resources path
            int indexResources = result.LastIndexOf("Resources/");
            // Cuts everything up to and including the last "Resources/" in the kept levels; for
            // example "Resources/hit" becomes "hit".
            if (indexResources != -1)
            {
                result = result.Substring(indexResources + "Resources/".Length, result.Length - indexResources - "Resources/".Length);
            }
            return result;
        }

        /// <summary>
        /// Adds the audio clip.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        private void AddAudioClip(string key, AudioInfo value)
        {
            // Dictionary.Add throws on an existing key, which is why the public AddAudioClip first
            // makes the key unique.
            _mapAudioInfo.Add(key, value);
        }

        /// <summary>
        /// Removes the audio clip.
        /// </summary>
        /// <param name="key">Key.</param>
        private void removeAudioClip(string key)
        {
            // Removes only the map entry; children still holding the clip are left as they are.
            _mapAudioInfo.Remove(key);
        }

        /// <summary>
        /// clearAudioClips
        /// </summary>
        public void clearAudioClips()
        {
            // Clears only the map; CheckRemoveAllAudios destroys the children separately.
            _mapAudioInfo.Clear();
        }

        /// <summary>
        /// Gets the name of the audio.
        /// </summary>
        /// <returns>The audio name.</returns>
        /// <param name="audioName">Audio name.</param>
        private string GetAudioName(string audioName)
        {
            string result = string.Empty;

            // In PlayAudio this runs only after the key was found absent, so the suffix step
            // leaves it unchanged there.
            string audioKey = GetAudioKey(audioName);
            string audioNameBySingle = GetAudioNameBySingle(audioKey);
            result = audioNameBySingle;

            return result;
        }

        /// <summary>
        /// Gets the audio info.
        /// </summary>
        /// <returns>The audio info.</returns>
        /// <param name="audioName">Audio name.</param>
        private static AudioInfo GetAudioInfo(string audioName)
        {
            AudioInfo result = null;
            // A missing key is logged as an error rather than thrown.
            if (!GameEntry.GetComponentInstance<AudioManager>(false)._mapAudioInfo.ContainsKey(audioName))
            {
                calmefen.Log.Error("GetAudioInfo error: not find AudioInfo by audioName=" + audioName);
                return result;
            }
            result = GameEntry.GetComponentInstance<AudioManager>(false)._mapAudioInfo[audioName];
            return result;
        }

        /// <summary>
        /// Runs only when a removal was requested and no child scan is active. It destroys every
        /// child, clears the map and resets the request flag.
        /// </summary>
        private static void CheckRemoveAllAudios()
        {
            if (!GameEntry.GetComponentInstance<AudioManager>(false)._isDirtyRemoveAllAudios)
                return;
            if (GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren)
                return;
            
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
            for (int i = 0; i < audioManager.transform.childCount; ++i)
            {
                AudioSource audioSource = audioManager.transform.GetChild(i).GetComponent<AudioSource>();
                // Unity's Destroy is deferred to the end of the frame, so childCount stays stable
                // while this loop runs.
                GameObject.Destroy(audioSource.gameObject);
            }
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;

            audioManager.clearAudioClips();
            audioManager._isDirtyRemoveAllAudios = false;
        }

        /// <summary>
        /// Gets the audio name by key.
        /// </summary>
        /// <returns>The audio name single.</returns>
        /// <param name="audioName">Audio Key.</param>
        private string GetAudioNameBySingle(string audioName)
        {
            // Recurses until the key is free. If "hit" exists it tries "hit(1)". If that also
            // exists, the number inside the last parentheses, 1, becomes 2 and everything from "("
            // on is cut, giving "hit(2)".
            string result = audioName;
            if (_mapAudioInfo.ContainsKey(audioName))
            {
                string audioKeyNext = string.Empty;
                int value = 1;
                int indexBegin = audioName.LastIndexOf("(");
                int indexEnd = audioName.LastIndexOf(")");
                if (indexBegin != -1 && indexEnd != -1)
                {
                    string strValue = audioName.Substring(indexBegin + 1, indexEnd - indexBegin - 1);
                    value = strValue.ToInt() + 1;
                    // Keeps the text before the last "(", which equals Substring(0, indexBegin).
                    audioKeyNext = audioName.Substring(0, audioName.Length - (audioName.Length - indexBegin));
                }
                else
                {
                    audioKeyNext = audioName;
                }
                audioKeyNext += '(';
                audioKeyNext += value;
                audioKeyNext += ')';
                return GetAudioNameBySingle(audioKeyNext);
            }
            return result;
        }

        /// <summary>
        /// Gets the valid audio source.
        /// </summary>
        /// <returns>The valid audio source.</returns>
        private static GameObject GetValidAudioSourceTarget()
        {
            // Takes the first child that has no AudioSource (adding one), no clip, or is not
            // playing. Only when none qualifies does it create a new child under the manager.
            GameObject result = null;
            AudioManager audioManager = GameEntry.GetComponentInstance<AudioManager>(false);

            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = true;
            for (int i = 0; i < audioManager.transform.childCount; ++i)
            {
                Transform trans = audioManager.transform.GetChild(i);
                AudioSource audioSource = trans.GetComponent<AudioSource>();
                if (audioSource == null)
                {
                    audioSource = trans.gameObject.AddComponent<AudioSource>();
                    result = trans.gameObject;
                    break;
                }
                if (audioSource.clip == null || !audioSource.isPlaying)
                {
                    result = trans.gameObject;
                    break;
                }
            }
            GameEntry.GetComponentInstance<AudioManager>(false)._isForeachChildren = false;

            if (result == null)
            {
                // The new object gets Unity's default name until PlayAudio renames it to the key.
                GameObject target = new GameObject();
                UnityHelper.ChangeParent(target, audioManager.gameObject);
                target.AddComponent<AudioSource>();

                result = target;
            }
            return result;
        }

        /// <summary>
        /// Renaming to the marker and clearing the clip is what makes Update skip this child and
        /// GetValidAudioSourceTarget reuse it.
        /// </summary>
        private static void ResetAudioSource(AudioSource audioSource)
        {
            audioSource.name = GameEntry.GetComponentInstance<AudioManager>(false)._sUnuseAudioSourceName;
            audioSource.clip = null;
        }
        #endregion
    }
}
