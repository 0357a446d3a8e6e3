// Stand-in for Unity's audio: AudioSource (no sound; Play records the clip that plays, so the host
// can show the music) and UnityEngine.Audio's AudioMixer and AudioMixerGroup. A mixer is read from
// a `<name>.mixer` text file in Resources: one group name a line, the master group first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Played;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public void Play() => m_Played = clip;
        /// <summary>Playing since Play, with the same clip, while enabled and active.</summary>
        public bool isPlaying => m_Played != null && m_Played == clip && isActiveAndEnabled;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        AudioMixerGroup[] m_Groups;
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            m_Groups.Where(g => string.IsNullOrEmpty(subPath) || g.name.StartsWith(subPath)).ToArray();

        internal static AudioMixer Read(string name, IEnumerable<string> lines) => new AudioMixer
        {
            name = name,
            m_Groups = lines.Select(l => l.Trim()).Where(l => l.Length > 0)
                .Select(l => new AudioMixerGroup { name = l }).ToArray(),
        };
    }
}
