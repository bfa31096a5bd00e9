/*
 * Common base for the command-line selectors. It holds IsSelected and MultipleArgs with change
 * notification, the Select event, the finish command string, and a check for sketches whose
 * profiles already feed a 3D feature. Derived selectors set IsSelected by their own rules and call
 * OnSelect to publish picks.
 */
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using System.Linq.Expressions;

namespace VelleVel.Selectors
{
    internal abstract class Selector<TData> : CLIControllerBase, ISelector<TData>
    {
        protected const int EndCommandId = 100001;
        /// <summary>
        /// The finish command id and its localized label are embedded in the command string passed
        /// to every prompt.
        /// </summary>
        protected readonly string Commands = $"2;1;-1;{EndCommandId}/{Strings.command_finish}/nFinish/";

        private bool m_isSelected;
        private bool m_multipleArgs;

        public event SelectEventHandler<TData> Select;

        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            protected set
            {
                // Notification is raised only on an actual change.
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    NotifyPropertyChanged(() => IsSelected);
                }
            }
        }

        public bool MultipleArgs
        {
            get
            {
                return m_multipleArgs;
            }
            set
            {
                if (m_multipleArgs != value)
                {
                    m_multipleArgs = value;
                    NotifyPropertyChanged(() => MultipleArgs);
                }
            }
        }

        protected virtual void OnSelect(TData data)
        {
            if (Select != null)
                Select(this, data);
        }

        /// <summary>
        /// Returns true when the sketch has profiles used by a 3D feature and the given profile is
        /// not the single used one. Two or more used profiles always give true. Exactly one gives
        /// true only when a profile is passed and its ID differs. Example: with one used profile P,
        /// passing P or null gives false, and passing another profile gives true. Ids that are not
        /// sketches give false.
        /// </summary>
        protected bool IsPreselectedSketchIdUsed(McObjectId idSketch, SketchProfile profile)
        {
            var sketch = idSketch.GetObjectOfType<PlanarSketch>();

            if (sketch != null && sketch.Profiles.Count > 0)
            {
                var usedSketchProfilesIDs = new System.Collections.Generic.List<McObjectId>();
                foreach (var profileID in sketch.Profiles)
                {
                    var item = profileID.GetObjectOfType<SketchProfile>();
                    if (item != null)
                    {
                        if (!item.Dependent3dFeatureID.IsNull)
                        {
                            usedSketchProfilesIDs.Add(profileID);
                        }
                    }
                }

                if (usedSketchProfilesIDs.Count > 0)
                {
                    if (usedSketchProfilesIDs.Count != 1 || (profile != null && profile.ID != usedSketchProfilesIDs[0]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
