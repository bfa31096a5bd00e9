/*
 * Tracks a percentage that moves by a fixed step inside a range clamped to 0..100, and reports
 * whether each move enters a new display bucket. SetRange must be called first to set the start
 * value and the step size. DoStep and DoSteps then add that step to the running value. GetPercent
 * formats the current value, as a truncated whole number when the bucket width is a whole number.
 */
using System;

namespace SeldaRia
{
    using Math = System.Math;
    public class CheckToolProgressReporter
    {
        private double m_rangeStart;
        private double m_rangeEnd = 100;
        private double m_rangeSize;
        private double m_stepsCount;
        private double m_step;
        private double m_percent;
        private double m_showEvery = -1;
        private int m_alreadyShownPercentRangeCount = 0;

        public void SetRange(double rangeStart, double rangeEnd, double stepsCount)
        {
            // Only the stored bounds are clamped, while the size uses the raw arguments:
            // SetRange(-10, 50, 6) keeps start 0 but size 60, so each step is 10 and six steps end
            // at 60.
            m_rangeStart = rangeStart >= 0 ? rangeStart : 0;
            m_rangeEnd = rangeEnd <= 100 ? rangeEnd : 100;
            m_rangeSize = Math.Abs(rangeEnd - rangeStart);

            // When stepsCount is zero or negative, the previous step is kept, or zero if none was
            // ever set, so DoStep would not move the value.
            if (stepsCount > 0)
            {
                m_stepsCount = stepsCount;
                m_step = m_rangeSize / m_stepsCount; 
            }

            m_percent = m_rangeStart;
        }

        public void SetShowEvery(double showEvery)
        {
            m_showEvery = showEvery;
        }

        public bool DoStep()
        {
            bool percentVisible = true;

            m_percent += m_step;

            // With the default showEvery of -1, or any value not above zero, every step reports
            // visible.
            if (m_showEvery > 0)
            {
                // With showEvery 10, a value of 23.5 falls in bucket 2, and only the first step
                // that reaches bucket 2 returns true. The counter is not cleared by SetRange, so
                // it carries across ranges.
                int indexRange = (int)(m_percent / m_showEvery);
                if (indexRange > m_alreadyShownPercentRangeCount)
                {
                    m_alreadyShownPercentRangeCount = indexRange;

                    percentVisible = true;
                }
                else
                {
                    percentVisible = false;
                }
            }
            return percentVisible;
        }

        /// <summary>
        /// The visibility result of each step is discarded here.
        /// </summary>
        public void DoSteps(int stepsCount)
        {
            for (int i=0; i<stepsCount;i++)
            {
                DoStep();
            }
        }

        // возвращает округленныц процент
        public string GetPercent()
        {
            string percentString = string.Empty;

            // A positive whole-number showEvery gives the truncated integer, so 23.9 shows as
            // "23%". Otherwise Methods.ConvertToString is used, and a null result leaves only "%".
            if (m_showEvery > 0 && m_showEvery - (int)m_showEvery == 0)
            {
                percentString = ((int)m_percent).ToString();
            }
            else
            {
                string caughtPercentString = Methods.ConvertToString(m_percent);
                if (caughtPercentString != null)
                    percentString = caughtPercentString;
            }
            return percentString + "%";
        }
    }
}
