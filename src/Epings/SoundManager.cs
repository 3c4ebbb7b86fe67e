/*
 * Plays sound effects and looping music through two separate IrrKlang engines, so each kind can be
 * paused, resumed or stopped without touching the other. Effects are cached in a list by file
 * path, and the three effect methods decide from that cache whether to start a new playback,
 * replay a finished one, restart or skip. Enable flags gate playback and drive pause and resume,
 * and Update forwards frame time to the cached sounds. A lazily created shared instance is
 * available through Instance(). If construction fails, the failure is logged and the manager stays
 * usable but silent.
 */
using System;
using System.Collections.Generic;

using IrrKlang;


namespace Epings
{
    /// <summary>
    /// Manages all the sounds
    /// </summary>
    public class SoundManager
    {
        /// <summary>
        /// A null m_engine is what the play methods test to refuse playback.
        /// </summary>
        private ISoundEngine m_engine = null;       //For the Sound Effects
        private ISoundEngine m_musicEngine = null;  //For the Music
        private static SoundManager m_soundManagerInstance = null;
        /// <summary>
        /// One entry per file path, found by FindSound and reused on later plays instead of being
        /// added again.
        /// </summary>
        private List<Sound> m_soundList = null;
        private bool mSoundEnabled = true;
        private Sound m_music = null;
        private bool mMusicEnabled = true;
        /// <summary>
        /// Set only after both engines and the list were created; StopAll checks it.
        /// </summary>
        private bool _SoundLibraryAvailable = false;

        public bool EnableSound
        {
            get
            {
                return mSoundEnabled;
            }
            set
            {
                // The flag is stored before resuming because ResumeAllSounds reads EnableSound;
                // unlike EnableMusic, this setter pauses or resumes even when the value is
                // unchanged.
                mSoundEnabled = value;
                if (mSoundEnabled)
                {
                    ResumeAllSounds();
                }
                else
                {
                    PauseAllSounds();
                }
            }
        }

        public bool EnableMusic
        {
            get
            {
                return mMusicEnabled;
            }
            set
            {
                // Acts only on a real change, and only once a track exists; PlayMusic starts a
                // track paused while music is disabled, so enabling music later resumes it.
                if (mMusicEnabled != value)
                {
                    mMusicEnabled = value;
                    if (m_music!=null)
                    {
                        if (value)
                        {
                            ResumeAllMusic();
                        }
                        else
                        {
                            PauseAllMusic();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// On success EnableSound=true resumes the new engine and EnableMusic=true is a no-op
        /// because the flag already starts true; exceptions are not rethrown but written to the
        /// Windows event log, and in the catch the pause triggered by EnableSound=false does
        /// nothing if m_engine was never created.
        /// </summary>
        public SoundManager()
        {
            try
            {
                m_engine = new ISoundEngine();
                m_musicEngine = new ISoundEngine();
                m_soundList = new List<Sound>();

                EnableSound = true;  //Turn on sound
                EnableMusic = true;  //Turn on music

                m_engine.SoundVolume = 0.5f;     //50% volume
                m_musicEngine.SoundVolume = 2.0f;
                _SoundLibraryAvailable = true;
            }
            catch (Exception ex)
            {
                EnableSound = false;
                EnableMusic = false;
                _SoundLibraryAvailable = false;
                System.Diagnostics.EventLog.WriteEntry("Application", String.Format("Exception occured during ctor:{0}{1}", Environment.NewLine, ex.ToString()));
            }
        }

        /// <summary>
        /// Because the constructor catches its own exceptions, the shared instance normally exists
        /// even when the sound library is unavailable; it stays null only if construction throws
        /// anyway.
        /// </summary>
        public static SoundManager Instance()
        {
            if (m_soundManagerInstance == null)
            {
                try
                {
                    m_soundManagerInstance = new SoundManager();
                }
                catch (Exception ex)
                {
                    m_soundManagerInstance = null;
                    System.Diagnostics.EventLog.WriteEntry("Application", String.Format("Exception occured during creation of the SoundManager:{0}{1}", Environment.NewLine, ex.ToString()));

                }
            }
            return m_soundManagerInstance;
        }

        public void PauseAllSounds()
        {
            if (m_engine != null)
            {
                m_engine.SetAllSoundsPaused(true);
            }
        }

        public void PauseAllMusic()
        {
            if (m_engine != null)
            {
                m_musicEngine.SetAllSoundsPaused(true);
            }
        }

        public void ResumeAllSounds()
        {
            // Resuming is skipped while sound is disabled, so effects stay paused, and without an
            // effects engine.
            if (EnableSound && m_engine != null)
            {
                m_engine.SetAllSoundsPaused(false);
            }
        }

        public void ResumeAllMusic()
        {
            if (EnableMusic)
            {
                m_musicEngine.SetAllSoundsPaused(false);
            }
        }


        /// <summary>
        /// Pause all streams that are currently playing
        /// </summary>
        public void PauseAll()
        {
            PauseAllSounds();
            PauseAllMusic();
        }

        /// <summary>
        /// Each helper checks its own flag, so a disabled category stays paused.
        /// </summary>
        public void ResumeAll()
        {
            ResumeAllSounds();
            ResumeAllMusic();
        }

        
        public void StopAll()
        {
            // Without the sound library there is neither a list nor an engine to stop.
            if (!_SoundLibraryAvailable)
            {
                return;
            }
            // Clearing the cache means the next PlaySound call creates fresh entries.
            m_soundList.Clear();
            m_engine.StopAllSounds();
            m_musicEngine.StopAllSounds();
        }

        /// <summary>
        /// Stops effects only and keeps the cache entries, so later plays reuse them.
        /// </summary>
        public void StopSounds()
        {
            m_engine.StopAllSounds();
        }

        /// <summary>
        /// Add a sound to the sound list
        /// </summary>
        /// <param name="sound"></param>
        public void AddSound(Sound sound)
        {
            m_soundList.Add(sound);
        }

        /// <summary>
        /// Find a sound given the full filepath
        /// </summary>
        /// <param name="soundFilepath"></param>
        /// <returns></returns>
        public Sound FindSound(string soundFilepath)
        {
            // Linear scan returning the first entry IsSame accepts, or null when none does.
            foreach (Sound s in m_soundList)
            {
                if (s.IsSame(soundFilepath))
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Stops any current track, then starts the new one looped, paused if music is disabled.
        /// </summary>
        public bool PlayMusic(string musicFilepath)
        {
            if (m_engine == null)
            {
                return false;
            }
            if(m_music!=null)
            {
                m_music.Stop();
            }
            // m_music is replaced even when Play2D returned no sound.
            m_music = new Sound(m_musicEngine.Play2D(musicFilepath, true, !mMusicEnabled), musicFilepath);
            // Play2D gives no sound when the file is missing or cannot be decoded.
            if(m_music.m_sound == null)
            {
               return false;
            }

            return true;
        }

        /// <summary>
        /// Allows at most one playback per cached path: an unknown path is played and cached, a
        /// cached one is replayed with its stored options only when IsFinished reports true, and
        /// one still playing is left alone; false comes only from a missing engine or disabled
        /// sound.
        /// </summary>
        public bool PlaySound(string soundFilepath)
        {
            if (m_engine == null || !EnableSound)
            {
                return false;
            }

            Sound s = FindSound(soundFilepath);
            if (s == null)
            {
                s = new Sound(m_engine.Play2D(soundFilepath), soundFilepath);
                AddSound(s);
            }
            else if (s != null && s.IsFinished())
            {
                s.m_sound = m_engine.Play2D(s.m_soundFilepath, s.m_playLooped, s.m_startPaused, StreamMode.NoStreaming, s.m_enableSoundFx);
            }
            if (s == null)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Unlike PlaySound, a cached path is replayed even if unfinished; the previous sound
        /// object in the entry is replaced without being stopped here.
        /// </summary>
        public bool PlaySoundNow(string soundFilepath)
        {
            if (m_engine == null || !EnableSound)
            {
                return false;
            }
            Sound s = FindSound(soundFilepath);
            if (s == null)
            {
                s = new Sound(m_engine.Play2D(soundFilepath), soundFilepath);
                AddSound(s);
            }
            else if (s != null)
            {
                s.m_sound = m_engine.Play2D(s.m_soundFilepath, s.m_playLooped, s.m_startPaused, StreamMode.NoStreaming, s.m_enableSoundFx);
            }
            if (s == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// New entries are marked as overridable and played; a cached entry is stopped and
        /// restarted only when its override flag is set and PassedTimerTime returns true, otherwise
        /// nothing is replayed.
        /// </summary>
        public bool PlaySoundOverride(string soundFilepath)
        {
            if (m_engine == null || !EnableSound)
            {
                return false;
            }
            Sound s = FindSound(soundFilepath);
            if (s == null)
            {
                s = new Sound(m_engine.Play2D(soundFilepath), soundFilepath);
                s.SetAllowOverride(true);
                s.Play();
                AddSound(s);
            }
            else if (s != null && s.m_allowOverride && s.PassedTimerTime())
            {
                s.Stop();
                s.m_sound = m_engine.Play2D(s.m_soundFilepath, s.m_playLooped, s.m_startPaused, StreamMode.NoStreaming, s.m_enableSoundFx);
                s.Play();
            }
            if (s == null)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Music gets the frame delta only while music is enabled, and cached effects only while
        /// sound is enabled.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (EnableMusic) 
            {
                if (m_music != null)
                {
                    m_music.Update(deltaTime);
                }
            }

            if (EnableSound)
            {
                //update all sounds
                foreach (Sound s in m_soundList)
                {
                    s.Update(deltaTime);
                }
            }
        }



    }
}
