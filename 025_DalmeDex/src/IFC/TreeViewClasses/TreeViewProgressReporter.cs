/*
 * Drives the host's progress bar through static state that allows one run at a time. Start gets a
 * progress object from McContext, sets a 0–100 range and works out how many steps make up one
 * tenth of the work. DoStep advances an internal position but passes it to the bar only once per
 * tenth, and Stop resets and disposes the object. Calls must follow the order Start, any number of
 * DoStep calls, then Stop, because a second Start is ignored until Stop runs.
 */
using Pelvira;
using Pelvira.AplicationServices;
using System;
using ThreadingTimer = System.Threading.Timer;

namespace DalmeDex.IFC.TreeViewClasses
{
    public static class TreeViewProgressReporter
    {
        private static Pelvira.ApplicationServices.McsProgress m_mcsProgress;

        private const double m_ZERO_VALUE = 0;
        private const double m_RANGE_MAX_VALUE = 100;
        /// <summary>
        /// Target number of visible updates per run.
        /// </summary>
        private const int m_GRADES_COUNT = 10;

        private static double m_stepsCount;
        private static int m_gradeStepsCount;
        private static int m_gradeStepsCounter;
        private static double m_currentPosition;
        private static bool m_isProgressBarStarted;

        public static void Start(string progressBarText, double stepsCount, bool isModal)
        {
            try
            {
                // Modal runs, runs with zero or negative steps, and a Start while another run is
                // active are all ignored.
                if (isModal || m_isProgressBarStarted || stepsCount <= 0)
                    return;

                m_mcsProgress = McContext.GetProgress();
                
                if (m_mcsProgress == null)
                    return;

                m_currentPosition = m_ZERO_VALUE;
                m_mcsProgress.SetPosition(m_currentPosition);
                m_stepsCount = stepsCount;
                m_mcsProgress.SetRange(0, m_RANGE_MAX_VALUE);
                // Steps per grade, truncated: 250 steps give 25, so the bar moves every 25 steps,
                // while fewer than 10 steps give 0.
                m_gradeStepsCount = (int) (m_stepsCount / m_GRADES_COUNT);
                m_gradeStepsCounter = 0;
                string progressText = progressBarText != null ? progressBarText : string.Empty;
                m_mcsProgress.SetText(progressText);
                m_isProgressBarStarted = true;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage("TreeViewProgressReporter::Start()::" + ex);
            }
        }

        public static void Stop()
        {
            try
            {
                if (m_mcsProgress == null || !m_isProgressBarStarted)
                    return;

                m_mcsProgress.Stop();
                m_currentPosition = m_ZERO_VALUE;
                m_mcsProgress.SetPosition(m_currentPosition);
                m_stepsCount = m_ZERO_VALUE;
                m_mcsProgress.SetRange(0, m_RANGE_MAX_VALUE);
                m_mcsProgress.SetText(string.Empty);
                m_isProgressBarStarted = false;
                // After disposal the field is nulled, so DoStep and Stop do nothing until the next
                // Start.
                m_mcsProgress.Dispose();
                m_mcsProgress = null;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage("TreeViewProgressReporter::Stop()::" + ex);
            }
        }

        public static void DoStep(double stagePercent = m_RANGE_MAX_VALUE)
        {
            try
            {
                if (m_mcsProgress == null || !m_isProgressBarStarted || stagePercent <= 0)
                    return;

                // Each call adds stagePercent divided by the step count. With 250 steps and the
                // default of 100, that is 0.4 per call and 10 per visible update.
                m_currentPosition += stagePercent / m_stepsCount;
                // With a grade size of 0 the counter stays at 0 and still matches, so every step
                // updates the bar.
                if (m_gradeStepsCount != 0)
                    m_gradeStepsCounter++;
                if (m_gradeStepsCounter == m_gradeStepsCount)
                {
                    // The position is passed on only while it does not exceed stagePercent, which
                    // with the default caps it at the end of the range.
                    if (m_currentPosition <= stagePercent)
                        m_mcsProgress.SetPosition(m_currentPosition);
                    m_gradeStepsCounter = 0;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage("TreeViewProgressReporter::DoStep()::" + ex);
            }
        }
    }
}
