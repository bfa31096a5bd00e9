/*
 * Shows one assembly scheme, identified by a handle from the animation manager, as a tree item
 * with three editable child properties: active, timeline position and trajectory visibility.
 * UpdateStateOverride reads the name, proxy flag and property values from the manager. Edits come
 * back through each property's commit callback into CommitPropertyValue, which drops unchanged
 * values and calls the matching History3dService operation. The property items are built once in
 * the constructor and attached only on the first state update that allows children.
 */
using Pelvira;
using Pelvira.Animation3D;
using System;
using System.Collections.Generic;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// View model for an assembly scheme.
    /// </summary>
    public class AssemblySchemeTreeItemViewModel : VirtualObjectTreeItemViewModel
    {
        /// <summary>
        /// Handle of the scheme in the animation manager; it is set once in the constructor and
        /// exposed read-only through AssemblySchemeHandle.
        /// </summary>
        private long _assemblySchemeHandle = 0;
        private PropertyTreeItemViewModel _activityPropertyItem = null;
        private PropertyTreeItemViewModel _positionPropertyItem = null;
        private PropertyTreeItemViewModel _trajectoriesVisibilityPropertyItem = null;

        public AssemblySchemeTreeItemViewModel(long handle)
        {
            ImageIndex = ImageIndex.TI_AsmScheme;
            _assemblySchemeHandle = handle;

            // One variant list is shared by both checkbox properties.
            List<IComparable> boolVariants = new List<IComparable>();
            boolVariants.Add("No");
            boolVariants.Add("Yes");

            _activityPropertyItem = new PropertyTreeItemViewModel(typeof(bool),
                PropertyControlType.CheckBox,
                boolVariants,
                null,
                (sender, val) => { CommitPropertyValue(sender, val); })
            { Name = Resources.PropTreeItemName_Active };

            // Formats a position in seconds for display. Null shows as an empty string, and a
            // failed conversion falls back to the number's own ToString. The cast requires the
            // value to be a double.
            Func<object, string> convertTimelinePosition = (val) =>
            {
                if (val == null)
                    return string.Empty;

                string sRes = null;
                if (!PeldeNorManager.ConvertSecondsToString((double)val, ref sRes).IsSuccess())
                    return val.ToString();

                return sRes;
            };

            _positionPropertyItem = new PropertyTreeItemViewModel(typeof(double),
                PropertyControlType.TextBoxSlide,
                null,
                convertTimelinePosition,
                (sender, val) => { CommitPropertyValue(sender, val); })
            { Name = Resources.PropTreeItemName_Position };

            _trajectoriesVisibilityPropertyItem = new PropertyTreeItemViewModel(typeof(bool),
                PropertyControlType.CheckBox,
                boolVariants,
                null,
                (sender, val) => { CommitPropertyValue(sender, val); })
            { Name = Resources.PropTreeItemName_ShowTrajectories };
        }

        public long AssemblySchemeHandle
        {
            get { return _assemblySchemeHandle;}
        }

        protected override void UpdateStateOverride()
        {
            base.UpdateStateOverride();

            // Without an animation manager nothing is read, and name, read-only state and children
            // keep their previous values.
            PeldeNorManager animManager = GetAnimationManager();
            if (animManager == null)
                return;

            long hAssemblyScheme = AssemblySchemeHandle;

            string name = null;
            // Name and proxy flag are applied only when the manager returns S_OK; on any other
            // result the previous values stand.
            if (animManager.GetName(AssemblySchemeHandle, out name) == hresult.S_OK)
                Name = name;

            bool isProxy = false;
            if(animManager.IsProxy(hAssemblyScheme, out isProxy) == hresult.S_OK)
                IsReadOnly = isProxy;

            // A proxy scheme is read-only and its property values are not refreshed.
            CanHaveItems = !IsReadOnly;
            if(CanHaveItems)
            {
                var items = Items;

                // Adding only to an empty list keeps repeated state updates from duplicating the
                // three property items.
                if (items.IsEmpty)
                {// создаем дочерние свойства при первом обращении
                    items.Add(_activityPropertyItem);
                    items.Add(_positionPropertyItem);
                    items.Add(_trajectoriesVisibilityPropertyItem);
                }

                bool isActive = false;
                long activeAssemblyScheme = 0;
                // If the active scheme cannot be queried, this scheme is treated as inactive.
                if (animManager.GetActiveAssemblyScheme(out activeAssemblyScheme) == hresult.S_OK)
                    isActive = (hAssemblyScheme == activeAssemblyScheme);

                _activityPropertyItem.PropertyValue = isActive;

                double position = 0;
                double timelineLen = 0;
                animManager.GetTimelineInfo(hAssemblyScheme, out position, out timelineLen);
                _positionPropertyItem.PropertyValue = position;
                // The slider runs from zero to the timeline length; for example, a 12.5 s timeline
                // gives a 0 to 12.5 range.
                _positionPropertyItem.PropertyMinValue = 0.0;
                _positionPropertyItem.PropertyMaxValue = timelineLen;

                bool trajectory = false;
                animManager.GetIsTrajectoryEnabled(hAssemblyScheme, out trajectory);
                _trajectoriesVisibilityPropertyItem.PropertyValue = trajectory;
                // Trajectory visibility can be edited only while this scheme is the active one.
                _trajectoriesVisibilityPropertyItem.IsReadOnly = !isActive;
            }
        }

        /// <summary>
        /// Runs for every commit from the three property items. A null item or value is ignored. A
        /// value equal to the current one by CompareTo, such as committing 3.0 while 3.0 is shown,
        /// returns before any service call.
        /// </summary>
        private void CommitPropertyValue(PropertyTreeItemViewModel propertyItem, IComparable value)
        {
            if (propertyItem == null || value == null)
                return;

            IComparable oldValue = propertyItem.PropertyValue;
            if (oldValue != null)
            {
                if (oldValue.CompareTo(value) == 0)
                    return;
            }

            PeldeNorManager animManager = GetAnimationManager();
            if (animManager == null)
                return;

            // ReferenceEquals identifies which owned property raised the edit. The value must also
            // have the expected runtime type (bool for the checkboxes, double for position), or
            // the edit is dropped.
            if(ReferenceEquals(propertyItem,_activityPropertyItem))
            {
                if(value is bool)
                {
                    if((bool)value)
                        History3dService.ActivateAssemblyScheme(animManager, AssemblySchemeHandle, true);
                    else
                        History3dService.DeactivateAssemblyScheme(animManager);
                }
            }
            else if(ReferenceEquals(propertyItem, _positionPropertyItem))
            {
                if(value is double)
                    History3dService.SetAssemblySchemeTimelinePosition(animManager, AssemblySchemeHandle, (double)value, true);
            }
            else if(ReferenceEquals(propertyItem, _trajectoriesVisibilityPropertyItem))
            {
                if(value is bool)
                    History3dService.SetAssemblySchemeTrajectoryEnabled(animManager, AssemblySchemeHandle, (bool)value, true);
            }
        }
    }
}
