/*
 * Mirrors an AnimationData object's name and its duration in seconds as notifying properties.
 * ReadDataFromAnimation fills them at construction and again whenever the caller passes new data.
 * Each Update_ helper assigns only on a difference, and only a name change is reported back
 * through bUpdateParentCollection.
 */
using PeldeNor.AnimationCore;
using Pelvira.Wpf.ViewModels;
using System;

namespace PeldeNor.wpfUI.ViewModels
{
    public class AnimationData_ViewModel : ViewModelBase
    {
        double m_DurationInSeconds;

        string m_strName = string.Empty;

        public AnimationData_ViewModel(AnimationData animationData)
        {
            bool bUpdateParentCollection;
            this.ReadDataFromAnimation(animationData, out bUpdateParentCollection);
        }

        public double DurationInSeconds
        {
            get { return m_DurationInSeconds; }
            // Protected so derived view models can assign it; it stores and notifies only when
            // Pelvira.Util.FNE returns true for the new and stored values.
            protected set
            {
                if (Pelvira.Util.FNE(value, m_DurationInSeconds))
                {
                    m_DurationInSeconds = value;
                    this.NotifyPropertyChanged(() => DurationInSeconds);
                }
            }
        }

        public string Name
        {
            get { return m_strName; }
            protected set
            {
                if (value != m_strName)
                {
                    m_strName = value;
                    this.NotifyPropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// A null animationData is not skipped here: it resets Name to empty and DurationInSeconds
        /// to 0, and reports true if the name was non-empty.
        /// </summary>
        public void ReadDataFromAnimation(AnimationData animationData,
            out bool bUpdateParentCollection)
        {
            bUpdateParentCollection = false;
            bUpdateParentCollection |= this.Update_Name(animationData);
            this.Update_DurationInSeconds(animationData);
        }

        /// <summary>
        /// Converts the Duration TimeSpan to TotalSeconds, so a duration of 1 minute 30 seconds
        /// becomes 90.0. ReadDataFromAnimation ignores this method's bool result.
        /// </summary>
        bool Update_DurationInSeconds(AnimationData animationData)
        {
            TimeSpan duration = TimeSpan.Zero;
            if (animationData != null)
            {
                duration = animationData.Duration;
            }
            double dNewDurationInSeconds = duration.TotalSeconds;
            if (Pelvira.Util.FNE(dNewDurationInSeconds, this.DurationInSeconds))
            {
                this.DurationInSeconds = dNewDurationInSeconds;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null Name from non-null data is stored as null, which counts as a change from the
        /// initial empty string.
        /// </summary>
        bool Update_Name(AnimationData animationData)
        {
            string strNewName = string.Empty;
            if (animationData != null)
            {
                strNewName = animationData.Name;
            }
            if (strNewName != this.Name)
            {
                this.Name = strNewName;
                return true;
            }
            return false;
        }
    }
}
