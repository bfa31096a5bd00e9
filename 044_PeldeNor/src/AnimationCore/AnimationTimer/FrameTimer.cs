/*
 * Drives frame-by-frame animation playback from a WPF DispatcherTimer. Each tick works out the
 * animation position to show and raises TimeExecuted with a FrameInfo. It then picks the pause
 * before the next tick, and once the position reaches Duration (or zero when playing backwards) it
 * stops and raises Complete. Start sets the direction and calls Reset, which rewinds StartTime
 * when it sits at the end of the run and zeroes the frame counter and wall-clock origin before the
 * timer runs. The step between frames comes from the player settings when they give a positive
 * value, otherwise from a 24 fps default. In Unlimited mode the position advances by one fixed
 * step per tick and the pause shrinks by the handler's run time; in Fixed mode the position
 * follows elapsed wall-clock time.
 */
using System;
using System.Text;
using System.Windows.Threading;
using Pelvira.Units;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.Serializers;

namespace PeldeNor.AnimationCore.AnimationTimer
{
    /// <summary>
    /// Класс для определения тайм-кодов отрисовки кадров.
    /// </summary>
    /// <remarks>
    /// <para>Выбор схемы выставления времени</para>
    /// <para>Если FrameTimer.PauseBetweenFramesAlgo = PauseBetweenFramesAlgo.Unlimited, то вычисляем интервал таймера по советующей схеме:</para>
    /// <list type="number">
    /// <item>
    /// <description>NextKeyFrame = PreviousKeyFrame + TimeBetweenFrames</description>
    /// </item>
    /// <item>
    /// <description>Interval = TimeBetweenFrames - PreviousRenderTime, если TimeBetweenFrames больше PreviousRenderTime</description>
    /// </item>
    /// <item>
    /// <description>иначе Interval = 50 мс</description>
    /// </item>
    /// </list>
    /// <para>иначе (FixedRate)</para>
    /// <list type="bullet">
    /// <item>
    /// <description>frameRenderStartTimeSpan = DateTime.Now - GlobalStartTime;</description>
    /// </item>
    /// <item>
    /// <description>NextKeyFrame = StartTime + (frameRenderStartTimeSpan + TimeBetweenFrames)</description>
    /// </item>
    /// </list>
    /// </remarks>
    public class FrameTimer
    {
        /// <summary>
        /// Source of player settings; may be null, in which case the default step applies and debug
        /// output is off.
        /// </summary>
        private IPlayerSettingsSource m_PlayerSettingsSource;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
        /// handlers of TimeExecuted and Complete run on that thread.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer(DispatcherPriority.Normal);
        /// <summary>
        /// Fallback step of 1/24 s, used when settings are absent or give no positive step.
        /// </summary>
        private TimeSpan m_DefaultTimeBetweenFrames = FpsToFrameTime(24);
        private ePauseBetweenFramesAlgo m_PauseBetweenFramesAlgo = ePauseBetweenFramesAlgo.Unlimited;
        /// <summary>
        /// Number of frames emitted since the last Reset; it is incremented before each FrameInfo
        /// is built, so the first frame is numbered 1.
        /// </summary>
        private int m_FramesCount = 0;
        /// <summary>
        /// Wall-clock origin of the current run, set by Reset; all elapsed times in OnTick are
        /// measured from it.
        /// </summary>
        private DateTime m_Global_StartTime = DateTime.Now;
        /// <summary>
        /// Animation position the next tick will report, clamped after each tick to lie between
        /// zero and Duration.
        /// </summary>
        private TimeSpan m_NextKeyFrame_StartTime;
        /// <summary>
        /// Pause before the next tick; only Unlimited mode recomputes it, so in Fixed mode it keeps
        /// the 50 ms set by Reset.
        /// </summary>
        private TimeSpan m_TimerInterval;
        /// <summary>
        /// Pause used when handling a frame took at least a full step, and the starting pause after
        /// Reset.
        /// </summary>
        private readonly TimeSpan m_TimerInterval_WhileRecord = TimeSpan.FromMilliseconds(50);

        #region Конструкторы класса.
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="playerSettingsSource"></param>
        public FrameTimer(IPlayerSettingsSource playerSettingsSource)
        {
            this.m_PlayerSettingsSource = playerSettingsSource;

            // Subscribed once for the object's lifetime; the lambda drops the sender and event
            // arguments.
            this._timer.Tick += (s, e) => OnTick();
        }
        #endregion

        #region Настройки проигрывателя.
        /// <summary>
        /// Настройки проигрывателя.
        /// </summary>
        IPlayerSettings PlayerSettings
        {
            get
            {
                if (this.m_PlayerSettingsSource != null)
                {
                    return this.m_PlayerSettingsSource.PlayerSettings;
                }
                return null;
            }
        }
        #endregion

        #region Отображать отладочную информацию.
        /// <summary>
        /// Отображать отладочную информацию.
        /// </summary>
        bool OutputDebugInfo
        {
            get
            {
                IPlayerSettings playerSettings = this.PlayerSettings;
                return null != playerSettings && playerSettings.OutputDebugInfo;
            }
        }
        #endregion

        #region Время между ключевыми кадрами.
        /// <summary>
        /// Время между ключевыми кадрами.
        /// </summary>
        public TimeSpan TimeBetweenFrames
        {
            get
            {
                IPlayerSettings playerSettings = this.PlayerSettings;
                if (null != playerSettings)
                {
                    // A zero or negative step from the settings is ignored in favour of the
                    // default.
                    if (playerSettings.TimeBetweenFrames > TimeSpan.Zero)
                    {
                        return playerSettings.TimeBetweenFrames;
                    }
                }
                return this.m_DefaultTimeBetweenFrames;
            }
        }
        #endregion

        #region Алгоритм задания паузы между ключевыми кадрами.
        /// <summary>
        /// Алгоритм задания паузы между ключевыми кадрами.
        /// </summary>
        public ePauseBetweenFramesAlgo PauseBetweenFramesAlgo
        {
            get
            {
                return this.m_PauseBetweenFramesAlgo;
            }
            set
            {
                // OnTick reads the mode on every tick, so a change made during playback takes
                // effect at the next tick.
                if (value != this.m_PauseBetweenFramesAlgo)
                {
                    this.m_PauseBetweenFramesAlgo = value;
                }
            }
        }
        #endregion

        #region Время начала показа.
        /// <summary>
        /// Время начала показа.
        /// </summary>
        public TimeSpan StartTime
        {
            get;
            set;
        }
        #endregion

        #region Длительность анимации.
        /// <summary>
        /// Длительность анимации.
        /// </summary>
        public TimeSpan Duration
        {
            get;
            set;
        }
        #endregion

        #region В момент отработки одного кадра.
        /// <summary>
        /// В момент отработки одного кадра.
        /// </summary>
        public event EventHandler<FrameInfo> TimeExecuted;
        #endregion

        #region По завершению воспроизведения анимации.
        /// <summary>
        /// По завершению воспроизведения анимации. 
        /// </summary>
        public event EventHandler<FrameInfo> Complete;
        #endregion

        #region Воспроизводится ли анимация.
        /// <summary>
        /// Воспроизводится ли анимация. 
        /// </summary>
        public bool IsStart
        {
            get;
            private set;
        }
        #endregion

        #region Воспроизводить в обратном направлении.
        /// <summary>
        /// Воспроизводить в обратном направлении.
        /// </summary>
        public bool Reverse
        {
            get;
            private set;
        }
        #endregion

        #region Запуск таймера.
        /// <summary>
        /// Запуск таймера.
        /// </summary>
        /// <param name="bReverse">Если true, то проигрывание анимации будет осуществляться в обратном направлении.</param>
        public void Start(bool bReverse)
        {
            // Reverse must be set before Reset, because Reset reads it to decide how to rewind
            // StartTime.
            this.IsStart = true;
            this.Reverse = bReverse;
            this.Reset();
            // The timer's Interval is not assigned here; it keeps its previous value until a
            // non-final tick copies m_TimerInterval into it.
            this._timer.Start();
        }
        #endregion

        #region Остановка таймера.
        /// <summary>
        /// Остановка таймера.
        /// </summary>
        public void Stop()
        {
            // Complete is raised with a null FrameInfo, so subscribers must accept null.
            this.Stop(null);
        }

        public void Stop(FrameInfo lastFrameInfo)
        {
            // IsStart is cleared first so that any tick already queued returns at once from
            // OnTick.
            this.IsStart = false;
            this._timer.Stop();
            // Complete is raised on every call, even when the timer was not running.
            if (null != this.Complete)
            {
                this.Complete(this, lastFrameInfo);
            }
        }
        #endregion

        #region Обработка по тику таймера.
        /// <summary>
        /// Обработка по тику таймера.
        /// </summary>
        private void OnTick()
        {
            if (!this.IsStart)
            {
                return;
            }

            // Определяем, будет ли результат этой итерации последним

            // Условие конца анимации
            bool IsComplete = false;

            // Completion is judged from the position reached before this tick advances it, so the
            // tick that reports Duration (or zero backwards) is the last one.
            if (this.Reverse)
            {
                if (this.m_NextKeyFrame_StartTime <= TimeSpan.Zero)
                {
                    IsComplete = true;
                }
            }
            else
            {
                if (this.m_NextKeyFrame_StartTime >= this.Duration)
                {
                    IsComplete = true;
                }
            }
            //-----------

            DateTime frameRenderStartTime = DateTime.Now;
            // Position this frame reports, captured before the advance below changes the field.
            TimeSpan nextKeyFrame_StartTime = this.m_NextKeyFrame_StartTime;
            // Wall-clock time elapsed since Reset; Fixed mode derives the position from it and it
            // is passed on in FrameInfo.
            TimeSpan frameRenderStartTimeSpan = DateTime.Now - this.m_Global_StartTime;

            // определение следующего ключевого кадра
            switch (this.PauseBetweenFramesAlgo)
            {
                // Advances by exactly one step per tick however long ticks really take; with
                // StartTime 0, step 40 ms and Duration 100 ms the ticks report 0, 40, 80 and then
                // 100 with the completion flag.
                case ePauseBetweenFramesAlgo.Unlimited:
                    {
                        // ==================================================
                        if (this.Reverse)
                        {
                            this.m_NextKeyFrame_StartTime -= this.TimeBetweenFrames;
                        }
                        else
                        {
                            this.m_NextKeyFrame_StartTime += this.TimeBetweenFrames;
                        }
                        // ==================================================
                    }
                    break;

                // Fixed and any other mode value: the position is StartTime shifted by elapsed
                // time plus one step, so late ticks skip ahead instead of slowing the animation;
                // StartTime 2 s, 500 ms elapsed and a 40 ms step give 2.54 s forwards or 1.46 s
                // backwards.
                case ePauseBetweenFramesAlgo.Fixed:
                default:
                    {
                        if (this.Reverse)
                        {
                            this.m_NextKeyFrame_StartTime = this.StartTime - (frameRenderStartTimeSpan + this.TimeBetweenFrames);
                        }
                        else
                        {
                            this.m_NextKeyFrame_StartTime = this.StartTime + (frameRenderStartTimeSpan + this.TimeBetweenFrames);
                        }
                    }
                    break;
            }

            // проверка на вхождение в интервал
            if (this.Reverse)
            {
                // Clamping keeps the next reported position in range, so the final backward frame
                // reports exactly zero rather than a negative time.
                if (m_NextKeyFrame_StartTime < TimeSpan.Zero)
                {
                    m_NextKeyFrame_StartTime = TimeSpan.Zero;
                }
            }
            else
            {
                // Likewise the final forward frame reports exactly Duration; in the Unlimited
                // example 120 ms becomes 100 ms.
                if (this.m_NextKeyFrame_StartTime > this.Duration)
                {
                    this.m_NextKeyFrame_StartTime = this.Duration;
                }
            }

            // === отработка кадра ============================
            this.m_FramesCount++;
            // The frame carries the pre-advance position, the elapsed offset and the completion
            // flag computed at the top of the tick.
            FrameInfo frameInfo = new FrameInfo(this.m_FramesCount, nextKeyFrame_StartTime, frameRenderStartTimeSpan, IsComplete);

            // Handlers run synchronously here, so their run time is included in frameRenderTime
            // measured next.
            if (null != this.TimeExecuted)
            {
                this.TimeExecuted(this, frameInfo);
            }

            // получаем время отработки кадра
            TimeSpan frameRenderTime = (DateTime.Now - frameRenderStartTime);

            //  ! если необходим однсистемный рендеринг, то не будем менять паузу таймера
            if (ePauseBetweenFramesAlgo.Unlimited == this.PauseBetweenFramesAlgo)
            {
                // The pause is what remains of the step after handling the frame: a 41.67 ms step
                // and a 10 ms handler give 31.67 ms, while a 60 ms handler gives the 50 ms
                // fallback.
                if (this.TimeBetweenFrames > frameRenderTime)
                {
                    this.m_TimerInterval = this.TimeBetweenFrames - frameRenderTime;
                }
                else
                {
                    this.m_TimerInterval = this.m_TimerInterval_WhileRecord;
                }
            }

            #region debug.
            // === debug ============================ 
            if (OutputDebugInfo)
            {
                // Debug line only; the mm:ss.ffff format shows minutes, seconds and four
                // fractional digits, with no hours field.
                StringBuilder message = new StringBuilder();

                message.Append("\nFrame ");
                message.Append(frameInfo.NumFrame.ToString());

                message.Append(";   start time: ");
                message.Append(frameInfo.FrameStartTime.ToString("mm\\:ss\\.ffff"));

                message.Append(";   render time: ");
                message.Append(frameRenderTime.ToString("mm\\:ss\\.ffff"));

                message.Append(";   pause time: ");
                message.Append(this.m_TimerInterval.ToString("mm\\:ss\\.ffff"));

                // высчитываем время отработки всех кадров
                TimeSpan totalTimeSpan = DateTime.Now - this.m_Global_StartTime;
                message.Append(";   total render time: ");
                message.Append(totalTimeSpan.ToString("mm\\:ss\\.ffff"));

                McContext.DebugOutputMessage(message.ToString());
            }
            // ====================================================
            #endregion

            if (IsComplete)
            {
                // высчитываем время отработки всех кадров
                TimeSpan totalTimeSpan = DateTime.Now - this.m_Global_StartTime;

                // The final FrameInfo carries total elapsed time since Reset in place of this
                // frame's start offset.
                FrameInfo lastFrameInfo = new FrameInfo(this.m_FramesCount, nextKeyFrame_StartTime, totalTimeSpan, IsComplete);

                // Stop raises Complete, and the timer interval is left as it was.
                this.Stop(lastFrameInfo);
            }
            else
            {
                // устанавливаем интервал таймера, в соответствии с алгоритмом
                this._timer.Interval = this.m_TimerInterval;
            }
        }
        #endregion

        #region Сбросить таймер в начальную точку.
        /// <summary>
        /// Сбросить таймер в начальную точку.
        /// </summary>
        public void Reset()
        {
            // Rewinds only when the previous run ended at the far end: backwards from zero jumps
            // to Duration, forwards from Duration jumps to zero, and any other StartTime resumes
            // from where it is.
            if (this.Reverse)
            {
				if (this.StartTime == TimeSpan.Zero)
				{
					this.StartTime = this.Duration;									
				}
            }
            else
            {
                if (this.StartTime == this.Duration)
                {
                    this.StartTime = TimeSpan.Zero;
                }
            }
 
            this.m_FramesCount = 0;
            // The first tick after Reset reports StartTime as frame 1.
            this.m_NextKeyFrame_StartTime = this.StartTime;
            this.m_Global_StartTime = DateTime.Now;
            this.m_TimerInterval = this.m_TimerInterval_WhileRecord;
        }
        #endregion

        #region FpsToFrameTime и FrameTimeToFPS
        /// <summary>
        /// FpsToFrameTime
        /// </summary>
        public static TimeSpan FpsToFrameTime(double fps)
        {
            // Milliseconds per frame times 10,000 ticks per millisecond, truncated: 24 fps gives
            // 416,666 ticks (about 41.67 ms) and 25 fps gives 400,000 ticks (40 ms).
            return TimeSpan.FromTicks((long)((1000.0 / fps) * 10000.0));
        }


        /// <summary>
        /// FrameTimeToFPS
        /// </summary>
        public static double FrameTimeToFPS(TimeSpan frameTime)
        {
            // Inverse of FpsToFrameTime up to truncation, e.g. 40 ms gives 25.0; a zero TimeSpan
            // yields positive infinity.
            return 1.0/frameTime.TotalSeconds;
        }
        #endregion
    }
}
