namespace Fenlenia
{
    // A timer over the high-resolution performance counter, read through Stopwatch (which is
    // QueryPerformanceCounter on Windows and runs under Mono too).
    public class CFenleniaTimer
    {
        private long m_frequency;       // ticks per second
        private float m_timeScale;      // part of second per tick
        private long m_lastTime;        // counter when the timer was last read
        private long m_framesPerSecond;    // FPS 
        private float m_elapsed;        // timer that resets every second to calc fps
        private long m_fpsCounter;         // counter to calc frames per second
        private float m_totalElapsed;   // total elapsed time - for all time calcs

        public CFenleniaTimer()
        {
            Reset();
        }

        public void Reset()
        {
            m_frequency = 0;
            m_timeScale = 0;
            m_lastTime = GetCounter();
            m_framesPerSecond = 0;
            m_elapsed = 0;
            m_fpsCounter = 0;
            m_totalElapsed = 0;

            // GetFrequency fills m_frequency, so it has to run before the time scale is derived
            // from it.
            GetFrequency();
            // At 10,000,000 ticks per second this gives 1e-7 seconds per tick.
            m_timeScale = 1.0f / m_frequency;
        }

        // frequency is how many ticks per second
        public long GetFrequency()
        {
            m_frequency = System.Diagnostics.Stopwatch.Frequency;
            return m_frequency;
        }

        // returns the current time
        private long GetCounter()
        {
            return System.Diagnostics.Stopwatch.GetTimestamp();
        }

        // Returns the elapsed time between frames (or between when GetDeltaTime is called)
        public float GetDeltaTime()
        {
            float deltaTime = 0;
            long now = GetCounter();    // get current tick count

            // convert the ticks since the last read to elapsed time
            deltaTime = (now - m_lastTime) * m_timeScale;   // Calculate Elapsed Time
            m_lastTime = now;                                // Update Timer

            // last second elapsed time for frames per second counter
            m_elapsed += deltaTime;
            m_totalElapsed += deltaTime;
            m_fpsCounter++;
            // Reports stay 0 until the first window of more than one second closes.
            if (m_elapsed > 1.0f) // if it has been 1 second
            {
                // The count of frames in the window is used as-is, not divided by the window's
                // length, so 61 frames in 1.02 s reports 61.
                m_framesPerSecond = m_fpsCounter;
                m_fpsCounter = 0;
                // Time past the one-second mark is dropped, not carried into the next window.
                m_elapsed = 0;
            }

            return deltaTime;
        }

        public long GetFramesPerSecond()
        {
            return m_framesPerSecond;
        }

        public float GetTotalElapsedTime()
        {
            return m_totalElapsed;
        }
    }
}
