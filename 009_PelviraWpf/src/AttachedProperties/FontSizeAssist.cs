/*
 * Lets the user resize text with Ctrl plus the mouse wheel by changing an inherited BaseFontSize
 * attached value, and can keep that value equal across elements that share a group name. Enabling
 * the assist hooks the wheel, Loaded and Unloaded handlers. Turning on synchronization registers
 * the element in a static map from group name to weak references. Loading adds an element to its
 * group, where it takes the base size of a live member already there, and unloading removes it.
 * When a synchronized member's BaseFontSize changes, the new value is pushed to the other members
 * of its group.
 */
using Pelvira;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class FontSizeAssist
    {

        /// <summary>
        /// Group used when GroupName is null or when removal is given no name; it is also
        /// GroupName's default value.
        /// </summary>
        private static readonly String DEFAULT_GROUP_NAME = String.Empty;
        /// <summary>
        /// Shared by every element in the process: group name mapped to weak references of
        /// synchronized elements, so membership alone does not keep an element alive. Collected
        /// entries are pruned by UpdateBaseFontSizeGroup after each add or remove.
        /// </summary>
        private static Dictionary<string, HashSet<WeakReference>> sBaseFontSizeGroupDictionary
            = new Dictionary<string, HashSet<WeakReference>>();


        public static readonly DependencyProperty IsFontSizeAssistEnabledProperty =
            DependencyProperty.RegisterAttached("IsFontSizeAssistEnabled",
            typeof(bool), typeof(FontSizeAssist),
            new UIPropertyMetadata(false, IsFontSizeAssistEnabled_Changed));
        
        /// <summary>
        /// Inherits, so a value set on a container flows to descendants that do not set their own;
        /// the default is 12.
        /// </summary>
        public static readonly DependencyProperty BaseFontSizeProperty =
            DependencyProperty.RegisterAttached("BaseFontSize",
            typeof(double), typeof(FontSizeAssist),
            new FrameworkPropertyMetadata(
              12.0, FrameworkPropertyMetadataOptions.Inherits, 
              BaseFontSize_Changed));

        public static readonly DependencyProperty SynchronizeBaseFontSizeProperty =
            DependencyProperty.RegisterAttached("SynchronizeBaseFontSize",
            typeof(bool), typeof(FontSizeAssist),
            new UIPropertyMetadata(false, SynchronizeBaseFontSize_Changed));

        public static readonly DependencyProperty GroupNameProperty = 
            DependencyProperty.RegisterAttached("GroupName",
            typeof(String), typeof(FontSizeAssist),
            new UIPropertyMetadata(DEFAULT_GROUP_NAME, GroupName_Changed));


        /// <summary>
        /// Registers a synchronized element in the set for its GroupName and aligns its base size
        /// with the group. Elements with SynchronizeBaseFontSize false are left out, and any
        /// exception is swallowed.
        /// </summary>
        private static void AddToBaseFontSizeGroup(FrameworkElement elem)
        {
            if (elem == null) return;

            try
            {
                if ((bool)elem.GetValue(SynchronizeBaseFontSizeProperty) == false) return;

                string groupName = (String)elem.GetValue(GroupNameProperty);
                if (groupName == null) groupName = DEFAULT_GROUP_NAME;

                // Compares live targets by identity, because each add stores a new WeakReference
                // and the set therefore cannot detect duplicates itself.
                bool bAlreadyIs = false;
                if (sBaseFontSizeGroupDictionary.ContainsKey(groupName))
                {
                    bAlreadyIs =(sBaseFontSizeGroupDictionary[groupName]
                        .FirstOrDefault((WeakReference w) => 
                          w.IsAlive == true && w.Target == elem) != null);
                }

                if (bAlreadyIs == false)
                {
                    if (!sBaseFontSizeGroupDictionary.ContainsKey(groupName))
                        sBaseFontSizeGroupDictionary[groupName] 
                            = new HashSet<WeakReference>();

                    // The new member copies the base size of the first live member the set
                    // enumerates; with no such member it keeps its own value. For example, joining
                    // a group whose member holds 16 sets this element to 16.
                    bool bSetBaseFontSize = false;
                    double baseFontSize = 12.0;
                    WeakReference frw = sBaseFontSizeGroupDictionary[groupName]
                        .FirstOrDefault((WeakReference w) => w.IsAlive == true 
                            && w.Target is FrameworkElement);

                    if (frw != null)
                    {
                        FrameworkElement F = frw.Target as FrameworkElement;
                        if (F != null)
                        {
                            baseFontSize = (double)F.GetValue(BaseFontSizeProperty);
                            bSetBaseFontSize = true;
                        }
                    }

                    // Added before the SetValue below, so the change callback it raises already
                    // sees the new member, which that callback skips by identity.
                    sBaseFontSizeGroupDictionary[groupName].Add(
                            new WeakReference(elem));
                    if (bSetBaseFontSize == true)
                    {
                        elem.SetValue(BaseFontSizeProperty,
                            baseFontSize);
                    }
                }                

                // Runs even when the element was already a member, pruning collected entries in
                // every group.
                UpdateBaseFontSizeGroup();
            }
            catch { }
        }

        /// <summary>
        /// Without a GroupName argument only the default group is searched; the Unloaded handler
        /// passes none, while disabling synchronization and renaming pass the group explicitly.
        /// </summary>
        private static void RemoveFromBaseFontSizeGroup(FrameworkElement elem, string GroupName=null)
        {
            if (elem == null) return;

            try
            {
                string groupName = DEFAULT_GROUP_NAME;
                if (GroupName != null) groupName = GroupName;

                if (sBaseFontSizeGroupDictionary.ContainsKey(groupName))
                    sBaseFontSizeGroupDictionary[groupName].RemoveWhere((WeakReference w) =>
                          w.IsAlive == true && w.Target == elem);

                UpdateBaseFontSizeGroup();
            }
            catch { }
        }


        /// <summary>
        /// Drops weak references whose targets have been collected, in every group; group keys stay
        /// even when their set becomes empty.
        /// </summary>
        private static void UpdateBaseFontSizeGroup()
        {
            try
            {
                foreach (string key in sBaseFontSizeGroupDictionary.Keys)
                {
                    if (sBaseFontSizeGroupDictionary[key] != null)
                        sBaseFontSizeGroupDictionary[key].RemoveWhere((WeakReference w)
                            => w.IsAlive == false || w.Target == null);
                }
            }
            catch { }
        }


        public static void SetIsFontSizeAssistEnabled(
                DependencyObject target, bool value)
        {
            target.SetValue(IsFontSizeAssistEnabledProperty, value);
        }

        public static bool GetIsFontSizeAssistEnabled(
            DependencyObject target)
        {
            return (bool)target.GetValue(IsFontSizeAssistEnabledProperty);
        }

        private static void IsFontSizeAssistEnabled_Changed(
                DependencyObject target,
                DependencyPropertyChangedEventArgs e)
        {
            var elem = target as FrameworkElement;
            if (elem == null) return;

            var isEnabled = false;

            // A new value that is not a bool counts as disabled.
            if (e.NewValue is bool) isEnabled = (bool)e.NewValue;

            // Enabling hooks the wheel and also loading and unloading. Disabling only unhooks the
            // wheel, so the Loaded and Unloaded handlers stay attached.
            if (isEnabled == true)
            {
                elem.PreviewMouseWheel += OnPreviewMouseWheel;
                elem.Unloaded += FrameworkElement_Unloaded;
                // Removing before adding keeps a single Loaded subscription when the assist is
                // enabled repeatedly or together with synchronization.
                elem.Loaded -= FrameworkElement_Loaded;
                elem.Loaded += FrameworkElement_Loaded;
            }
            else
            {
                elem.PreviewMouseWheel -= OnPreviewMouseWheel;
            }
        }

        /// <summary>
        /// Unloading drops the wheel handler and group membership; the Loaded handler stays
        /// attached so a later load restores both.
        /// </summary>
        private static void FrameworkElement_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement elem = sender as FrameworkElement;
            if (elem == null) return;

            elem.PreviewMouseWheel -= OnPreviewMouseWheel;
            RemoveFromBaseFontSizeGroup(elem);
        }

        private static void FrameworkElement_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement elem = sender as FrameworkElement;
            if (elem == null) return;

            // Re-hooks the wheel only while the assist is enabled; the remove-then-add pair keeps
            // one subscription if the handler is still attached. Group registration runs
            // regardless and checks SynchronizeBaseFontSize itself.
            if (GetIsFontSizeAssistEnabled(elem))
            {
                elem.PreviewMouseWheel -= OnPreviewMouseWheel;
                elem.PreviewMouseWheel += OnPreviewMouseWheel;
            }
            AddToBaseFontSizeGroup(elem);
        }

        private static void OnPreviewMouseWheel(
                object sender, MouseWheelEventArgs e)
        {
            // Acts only while either Ctrl key is down; other wheel input passes through untouched.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) == false 
                && Keyboard.IsKeyDown(Key.RightCtrl) == false)) return;

            var target = sender as DependencyObject;
            if (target == null) return;

            try
            {
                // Reads the effective value, which may be inherited; SetValue then stores a local
                // value on the sender, so the step applies from this element down. Example:
                // inherited 12, Ctrl and wheel down gives 11, wheel up gives 13.
                double baseFontSize 
                    = (double)target.GetValue(BaseFontSizeProperty);
                if (e.Delta < 0)
                {
                    // Decreases only when FGT(1.0) holds for the current size; increases have no
                    // upper bound.
                    if (baseFontSize.FGT(1.0)) baseFontSize--;
                }
                else
                {
                    baseFontSize++;
                }
                target.SetValue(BaseFontSizeProperty, baseFontSize);
            }
            catch { }

            // Set even when the update threw, so the Ctrl-wheel gesture is not routed on to
            // controls that would scroll.
            e.Handled = true;
        }




        public static void SetBaseFontSize(DependencyObject target, double value)
        {
            target.SetValue(BaseFontSizeProperty, value);
        }

        public static double GetBaseFontSize(DependencyObject target)
        {
            return (double)target.GetValue(BaseFontSizeProperty);
        }

        /// <summary>
        /// Pushes a synchronized element's new base size to the other members of its group.
        /// Elements without synchronization, with a null group or with an unregistered group return
        /// early.
        /// </summary>
        private static void BaseFontSize_Changed(DependencyObject target,
                DependencyPropertyChangedEventArgs e)
        {
            try
            {
                double baseFontSize = (double)e.NewValue;

                FrameworkElement elem = target as FrameworkElement;
                if (elem == null) return;

                bool bSynchronizeBaseFontSize 
                    = (bool)elem.GetValue(SynchronizeBaseFontSizeProperty);
                if (bSynchronizeBaseFontSize == false) return;

                String group = (String)elem.GetValue(GroupNameProperty);
                if (group == null) return;

                if (!sBaseFontSizeGroupDictionary.ContainsKey(group)) return;
                HashSet<WeakReference> groupSet = sBaseFontSizeGroupDictionary[group];

                if (groupSet == null) return;

                foreach (WeakReference r in groupSet)
                {
                    if (r != null && r.IsAlive && r.Target != null)
                    {
                        // The sender itself is skipped; each member that is set raises this
                        // callback in turn for its own group.
                        if (elem == null || elem != r.Target)
                        {
                            FrameworkElement F = r.Target as FrameworkElement;
                            if (F != null)
                            {
                                // Members for which FEQ already holds against the new size are not
                                // set again.
                                if (!((double)F.GetValue(BaseFontSizeProperty)).FEQ(baseFontSize))
                                {
                                    // Only members whose FontSize has a binding expression receive
                                    // the value; others keep their own base size.
                                    if (F.GetBindingExpression(TextElement.FontSizeProperty) != null)
                                        F.SetValue(BaseFontSizeProperty, baseFontSize);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        
        public static void SetSynchronizeBaseFontSize(DependencyObject target, bool value)
        {
            target.SetValue(SynchronizeBaseFontSizeProperty, value);
        }

        public static bool GetSynchronizeBaseFontSize(DependencyObject target)
        {
            return (bool)target.GetValue(SynchronizeBaseFontSizeProperty);
        }

        private static void SynchronizeBaseFontSize_Changed(DependencyObject target,
                DependencyPropertyChangedEventArgs e)
        {
            var elem = target as FrameworkElement;
            if (elem == null) return;

            var isEnabled = false;

            if (e.NewValue is bool) isEnabled = (bool)e.NewValue;

            // Attaches the same Loaded and Unloaded handlers as the assist, so each load
            // re-registers the element, and registers it right away; disabling removes it from its
            // current group.
            if (isEnabled == true)
            {
                elem.Unloaded += FrameworkElement_Unloaded;
                elem.Loaded -= FrameworkElement_Loaded;
                elem.Loaded += FrameworkElement_Loaded;
                AddToBaseFontSizeGroup(elem);
            }
            else
            {
                RemoveFromBaseFontSizeGroup(elem, GetGroupName(elem));
            }
        }

        public static void SetGroupName(DependencyObject target, string value)
        {
            target.SetValue(GroupNameProperty, value);
        }

        public static string GetGroupName(DependencyObject target)
        {
            return (string)target.GetValue(GroupNameProperty);
        }

        /// <summary>
        /// WPF raises this after the new name is stored, so removal uses the old name from the
        /// event args while AddToBaseFontSizeGroup reads the new one. A null old name skips
        /// removal, and the add does nothing unless synchronization is on.
        /// </summary>
        private static void GroupName_Changed(DependencyObject target,
                DependencyPropertyChangedEventArgs e)
        {
            var elem = target as FrameworkElement;
            if (elem == null) return;


            string oldGroupName = DEFAULT_GROUP_NAME;

            if (e.OldValue is string)
                oldGroupName = (string)e.OldValue;

            //remove from group
            if (oldGroupName != null)
                RemoveFromBaseFontSizeGroup(elem, oldGroupName);

            //add to group
            AddToBaseFontSizeGroup(elem);
        }
    }
}
