// Stand-in for the IrrKlang sound library, a native engine that drives a sound device and that no
// package registry serves. It plays nothing: it only keeps the state that SoundManager and Sound
// read back (paused, volume, looped, finished, stopped).
using System.Collections.Generic;

namespace IrrKlang
{
    public enum StreamMode
    {
        AutoDetect,
        Streaming,
        NoStreaming
    }

    public class ISound
    {
        public ISound(string fileName, bool looped, bool paused)
        {
            FileName = fileName;
            Looped = looped;
            Paused = paused;
            Volume = 1.0f;
        }

        public string FileName { get; private set; }
        public bool Looped { get; set; }
        public bool Paused { get; set; }
        public float Volume { get; set; }
        public bool Finished { get; private set; }

        public void Stop()
        {
            Finished = true;
        }
    }

    public class ISoundEngine
    {
        readonly List<ISound> m_sounds = new List<ISound>();

        public ISoundEngine()
        {
            SoundVolume = 1.0f;
        }

        public float SoundVolume { get; set; }

        public ISound Play2D(string soundFileName)
        {
            return Play2D(soundFileName, false, false, StreamMode.AutoDetect, true);
        }

        public ISound Play2D(string soundFileName, bool playLooped, bool startPaused)
        {
            return Play2D(soundFileName, playLooped, startPaused, StreamMode.AutoDetect, true);
        }

        /// <summary>
        /// This stub ignores streamMode and enableSoundEffects. In IrrKlang the stream mode decides
        /// whether a file is streamed or loaded whole.
        /// </summary>
        public ISound Play2D(string soundFileName, bool playLooped, bool startPaused, StreamMode streamMode, bool enableSoundEffects)
        {
            ISound sound = new ISound(soundFileName, playLooped, startPaused);
            m_sounds.RemoveAll(s => s.Finished);
            m_sounds.Add(sound);
            return sound;
        }

        public void SetAllSoundsPaused(bool paused)
        {
            foreach (ISound sound in m_sounds)
            {
                sound.Paused = paused;
            }
        }

        public void StopAllSounds()
        {
            foreach (ISound sound in m_sounds)
            {
                sound.Stop();
            }
            m_sounds.Clear();
        }
    }
}
