/*
 * Plays one background track at a time on a single AudioSource that it adds to its own GameObject.
 * Awake reads the clip table from a JSON resource into a dictionary keyed by E_Audio. It also
 * indexes the mixer groups of every AudioMixer under the Audio resource folder by their E_Mixer
 * name. Play looks up both tables and routes the source. The current track id and the master
 * Volume are shared state, and setting Volume rescales the live source once a track has been
 * played.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System.Linq;

namespace MyCore
{
    public class AudioManager : UnitySingleton<AudioManager>
    {
        AudioSource m_music;
        AudioMixer m_mainMixer;

        /// <summary>
        /// Stays Null until Play succeeds once; both the Volume setter and Play's repeat check read
        /// it.
        /// </summary>
        private E_Audio m_NowMusic = E_Audio.Null;
        Dictionary<E_Audio, AudioData> m_DicAudioData;
        Dictionary<E_Mixer, AudioMixerGroup> m_DicMixerGroup;

        public float Volume
        {
            get
            {
                return m_Volume;
            }
            set
            {
                m_Volume = value;
                if (m_NowMusic!= E_Audio.Null)
                {
                    // The effective volume is the clip's own volume times the master value, e.g.
                    // 0.8 * 0.5 gives 0.4.
                    m_music.volume = m_DicAudioData[m_NowMusic].volume * m_Volume;
                }
            }
        }

        private float m_Volume = 1;

        void Awake()
        {
            m_music = gameObject.AddComponent<AudioSource>();

            var data = CoreTool.JsonDeserializeFromResources<List<AudioData>>(GameDefine.Model.AudioData);
            // A second entry with the same type makes ToDictionary throw, which ends Awake before
            // any mixer group is read.
            m_DicAudioData = data.ToDictionary(x => x.type, x => x);

            m_DicMixerGroup = new Dictionary<E_Mixer, AudioMixerGroup>();
            var mixers = CoreTool.LoadAll<AudioMixer>("Audio");
            foreach (var mixer in mixers)
            {
                var mixerGroups = mixer.FindMatchingGroups(null);
                // Starts at 1, so the first group returned by each mixer is never registered.
                // Groups whose names are not E_Mixer members fail to parse and are skipped, and a
                // later mixer with the same group name overwrites an earlier one.
                for (int i = 1; i < mixerGroups.Length; i++)
                {
                    try
                    {
                        var mixerGroup = mixerGroups[i];
                        E_Mixer key = (E_Mixer)System.Enum.Parse(typeof(E_Mixer), mixerGroup.name);
                        m_DicMixerGroup[key] = mixerGroup;
                    }
                    catch (System.Exception)
                    {
                        //无法转换成功，则忽略
                    }
                }
            }
        }

        public void Play(E_Audio audio)
        {
            m_DicAudioData.TryGetValue(audio, out var audioData);
            // Unknown ids are ignored, and a request for the track already recorded as current
            // does nothing, so that track is not restarted.
            if (audioData != null&& m_NowMusic!=audio)
            {
                m_NowMusic = audio;
                m_music.clip = audioData.audioClip;
                m_music.loop = audioData.loop;
                m_music.volume = audioData.volume * m_Volume;
                m_DicMixerGroup.TryGetValue(audioData.mixer, out var mixer);
                // If no group is registered for the clip's mixer, the source keeps the output
                // group it had from the previous track.
                if (mixer != null)
                {
                    m_music.outputAudioMixerGroup = mixer;
                }
                m_music.Play();
            }
        }

        public void WorldPlay(Transform obj, E_Audio audio)
        {
        }

        class AudioData
        {
            public E_Audio type;
            public AudioClip audioClip;
            public E_Mixer mixer;
            public float volume;
            public bool loop;

            /// <summary>
            /// Loads the clip from the given resource path through CoreTool.Load.
            /// </summary>
            public AudioData(string path)
            {
                audioClip = CoreTool.Load<AudioClip>(path);
            }
        }
    }
}
