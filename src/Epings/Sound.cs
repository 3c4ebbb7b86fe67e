/*
 * Pairs an IrrKlang ISound handle with its file path, playback flags and a small timer. Update
 * advances the timer and caps it at m_timePause. Play and Stop restart it, and PassedTimerTime
 * reports when it has run for the full pause. Stop, IsFinished and ChangeVolume tolerate a null
 * handle.
 */
using IrrKlang;

namespace Epings
{
    public class Sound
    {
        public bool m_enableSoundFx = true;

        public ISound m_sound;
        public string m_soundFilepath;
        public bool m_playLooped;
        public bool m_startPaused;
        public bool m_allowOverride;
        public float m_timeElapsed;
        /// <summary>
        /// Pause length, in the same units as Update's deltaTime, before PassedTimerTime turns
        /// true.
        /// </summary>
        public float m_timePause = 0.25f;

        public Sound(ISound sound, string filepath)
        {
            m_sound = sound;
            m_soundFilepath = filepath;
        }

        public Sound(ISound sound, string filepath, bool playLooped)
        {
            m_sound = sound;
            m_soundFilepath = filepath;
            m_playLooped = playLooped;
        }

        public void Update(float deltaTime)
        {
            m_timeElapsed += deltaTime;
            if (m_timeElapsed >= m_timePause)
            {
                // Clamping keeps the elapsed value at the pause, so it cannot grow without bound;
                // e.g. 0.2 + 0.1 gives 0.25, not 0.3.
                m_timeElapsed = m_timePause;
            }
        }

        public bool PassedTimerTime()
        {
            if (m_timeElapsed >= m_timePause)
            {
                return true;
            }
            return false;
        }

        public void Stop()
        {
            if (m_sound != null)
            {
                m_sound.Stop();
            }
            m_timeElapsed = 0.0f;
        }

        /// <summary>
        /// Only restarts the timer; the IrrKlang sound itself is not started here.
        /// </summary>
        public void Play()
        {
            m_timeElapsed = 0.0f;
        }

        public void SetAllowOverride(bool allow)
        {
            m_allowOverride = allow;
        }

        /// <summary>
        /// Plain string equality, so paths must match exactly, including case and separators.
        /// </summary>
        public bool IsSame(string filepath)
        {
            if (m_soundFilepath == filepath)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing handle counts as finished, so callers can treat it as done.
        /// </summary>
        public bool IsFinished()
        {
            if (m_sound == null)
            {
                return true;
            }

            return (m_sound.Finished);
        }

        public void ChangeVolume(float volume)
        {
            if (m_sound != null)
            {
                m_sound.Volume = volume;
            }
        }



    }
}
