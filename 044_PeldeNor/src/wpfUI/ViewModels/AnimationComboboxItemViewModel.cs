/*
 * Builds the view-model data behind a list of animations. It has a comparer that orders animation
 * object view models, and a per-animation item that mirrors an IAnimationDataWrapper's name, proxy
 * and assembly-scheme flags, trajectory setting and icon. The item copies the wrapper's handle
 * once at construction. Everything else is refreshed through ReadDataFromAnimation, whose Update_
 * helpers write a property only when its value differs, so change notifications fire only on real
 * changes. Through bUpdateParentCollection the caller learns only whether the display name
 * changed.
 */
using PeldeNor.AnimationApp;
using PeldeNor.AnimationCore;
using Pelvira.Wpf.ViewModels;
using System.Collections.Generic;
using System.Windows.Media;

namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Non-generic IComparer for AnimationObject_ViewModel instances. The order is nulls first,
    /// then the camera object, then names compared by AnimationUtils.AlphanumCompare, then
    /// ascending ObjectHandle as a tie-breaker, so distinct objects with equal names still get a
    /// deterministic position.
    /// </summary>
    public class AnimationObjectsComparer : System.Collections.IComparer
    {
        public int Compare(object obj_X, object obj_Y)
        {
            // Arguments of any other type become null through the as cast and are ordered like
            // nulls.
            AnimationObject_ViewModel animationObjVM_1 = obj_X as AnimationObject_ViewModel;
            AnimationObject_ViewModel animationObjVM_2 = obj_Y as AnimationObject_ViewModel;
            // A null sorts before any non-null view model, and two nulls compare equal.
            if ((animationObjVM_1 == null) && (animationObjVM_2 == null))
            {
                return 0;
            }
            else if ((animationObjVM_1 != null) && (animationObjVM_2 == null))
            {
                return 1;
            }
            else if ((animationObjVM_1 == null) && (animationObjVM_2 != null))
            {
                return -1;
            }

            // Among non-null objects, the one whose handle equals AnimationUtils.CameraHandle
            // sorts ahead of every other object, whatever its name.
            if ((AnimationUtils.CameraHandle == animationObjVM_1.ObjectHandle) && (AnimationUtils.CameraHandle == animationObjVM_2.ObjectHandle))
            {
                return 0;
            }
            else if (AnimationUtils.CameraHandle == animationObjVM_1.ObjectHandle)
            {
                return -1;
            }
            else if (AnimationUtils.CameraHandle == animationObjVM_2.ObjectHandle)
            {
                return 1;
            }

            // Only a nonzero name comparison decides here; equal names fall through to the handle
            // comparison. For example, two objects both named "Box" with handles 5 and 9 return
            // -1, putting handle 5 first.
            int compareRes = AnimationUtils.AlphanumCompare(animationObjVM_1.DisplayName, animationObjVM_2.DisplayName);
            if (0 != compareRes)
            {
                return compareRes;
            }
            if (animationObjVM_1.ObjectHandle < animationObjVM_2.ObjectHandle)
            {
                return -1;
            }
            else if (animationObjVM_1.ObjectHandle > animationObjVM_2.ObjectHandle)
            {
                return 1;
            }
            return 0;
        }
    }


    public class AnimationComboboxItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays at AnimationUtils.NonInitializedHandle when constructed with a null wrapper; there
        /// is no setter, so the handle never changes after construction.
        /// </summary>
        long m_AnimationDataHandle = AnimationUtils.NonInitializedHandle;

        string m_strDisplayName = string.Empty;

        bool m_bIsItProxy;

        bool m_bIsItAssemblyScheme;

        bool m_bShowObjectsTrajectory;

        ImageSource m_Image;

        /// <summary>
        /// With a null wrapper ReadDataFromAnimation returns before any update, so every property
        /// keeps its default: empty name, false flags, null image. The parent-collection flag has
        /// no use at construction and is discarded.
        /// </summary>
        public AnimationComboboxItemViewModel(IAnimationDataWrapper animationDataWrapper)
        {
            if (animationDataWrapper != null)
            {
                m_AnimationDataHandle = animationDataWrapper.Handle;
            }

            bool bUpdateParentCollection;
            this.ReadDataFromAnimation(animationDataWrapper, out bUpdateParentCollection);
        }

        public long AnimationDataHandle
        {
            get { return m_AnimationDataHandle; }
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            set
            {
                if (value != m_strDisplayName)
                {
                    m_strDisplayName = value;
                    this.NotifyPropertyChanged(() => DisplayName);
                }
            }
        }

        public bool IsItProxy
        {
            get { return m_bIsItProxy; }
            private set
            {
                if (value != m_bIsItProxy)
                {
                    m_bIsItProxy = value;
                    this.NotifyPropertyChanged(() => IsItProxy);
                }
            }
        }

        public bool IsItAssemblyScheme
        {
            get { return m_bIsItAssemblyScheme; }
            private set
            {
                if (value != m_bIsItAssemblyScheme)
                {
                    m_bIsItAssemblyScheme = value;
                    this.NotifyPropertyChanged(() => IsItAssemblyScheme);
                }
            }
        }
        public bool ShowObjectsTrajectory
        {
            get { return m_bShowObjectsTrajectory; }
            private set
            {
                if (value != m_bShowObjectsTrajectory)
                {
                    m_bShowObjectsTrajectory = value;
                    this.NotifyPropertyChanged(() => ShowObjectsTrajectory);
                }
            }
        }
        public ImageSource Image
        {
            get { return m_Image; }
            private set
            {
                if (value != m_Image)
                {
                    m_Image = value;
                    this.NotifyPropertyChanged(() => Image);
                }
            }
        }

        /// <summary>
        /// Refreshes all displayed properties from the wrapper. Only a display-name change sets
        /// bUpdateParentCollection. Proxy, assembly-scheme, image and trajectory changes still
        /// raise notifications but leave the flag false. A null wrapper changes nothing and yields
        /// false.
        /// </summary>
        public void ReadDataFromAnimation(IAnimationDataWrapper animationDataWrapper,
            out bool bUpdateParentCollection)
        {
            bUpdateParentCollection = false;
            if (animationDataWrapper == null)
            {
                return;
            }
            // The name is taken as it is, so a null Name is stored as a null DisplayName, which
            // counts as a change from the initial empty string.
            bUpdateParentCollection = Update_DisplayName(animationDataWrapper.Name);
            this.Update_IsItProxy(animationDataWrapper);
            this.Update_IsItAssemblyScheme(animationDataWrapper);
            // Update_Image reads the wrapper's flags directly rather than the IsItProxy and
            // IsItAssemblyScheme properties, so its result does not depend on running after the
            // two preceding calls.
            this.Update_Image(animationDataWrapper);
            this.Update_ShowObjectsTrajectory(animationDataWrapper);
        }

        /// <summary>
        /// Returns true when the name differed and was assigned; the DisplayName setter repeats the
        /// comparison before notifying.
        /// </summary>
        bool Update_DisplayName(string strNewDisplayName)
        {
            if (strNewDisplayName != this.DisplayName)
            {
                this.DisplayName = strNewDisplayName;
                return true;
            }
            return false;
        }

        bool Update_IsItProxy(IAnimationDataWrapper animationDataWrapper)
        {
            // A null wrapper resets the flag to false; the bool result reports whether the
            // property changed.
            bool bNewIsItProxy = false;
            if (animationDataWrapper != null)
            {
                bNewIsItProxy = animationDataWrapper.IsItProxy;

            }
            if (bNewIsItProxy != this.IsItProxy)
            {
                this.IsItProxy = bNewIsItProxy;
                return true;
            }
            return false;
        }

        bool Update_IsItAssemblyScheme(IAnimationDataWrapper animationDataWrapper)
        {
            bool bNewIsItAssemblyScheme = false;
            if (animationDataWrapper != null)
            {
                bNewIsItAssemblyScheme = animationDataWrapper.IsItAssemblyScheme;

            }
            if (bNewIsItAssemblyScheme != this.IsItAssemblyScheme)
            {
                this.IsItAssemblyScheme = bNewIsItAssemblyScheme;
                return true;
            }
            return false;
        }

        bool Update_ShowObjectsTrajectory(IAnimationDataWrapper animationDataWrapper)
        {
            bool bNewShowObjectsTrajectory = false;
            // Both the wrapper and its Data must be non-null; otherwise the trajectory flag resets
            // to false.
            if ((animationDataWrapper !=null) && (animationDataWrapper.Data != null))
            {
                bNewShowObjectsTrajectory = animationDataWrapper.Data.DisplayObjectsTrajectory;
            }
            if (bNewShowObjectsTrajectory != this.ShowObjectsTrajectory)
            {
                this.ShowObjectsTrajectory = bNewShowObjectsTrajectory;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Icon precedence is proxy over assembly scheme over a plain animation. For example, a
        /// wrapper that is both a proxy and an assembly scheme gets
        /// ImageCache.OrangeExclamationMark_16x16. A null wrapper clears the image.
        /// </summary>
        bool Update_Image(IAnimationDataWrapper animationDataWrapper)
        {
            ImageSource imageSource = null;
            if (animationDataWrapper != null)
            {
                if (animationDataWrapper.IsItProxy)
                {
                    imageSource = ImageCache.OrangeExclamationMark_16x16;
                }
                else if (animationDataWrapper.IsItAssemblyScheme)
                {
                    imageSource = ImageCache.AssemblyScheme_16x16;
                }
                else
                {
                    imageSource = ImageCache.Animation_16x16;
                }
                
            }
            // Assigns and reports true only when the chosen image differs from the current one.
            if (imageSource != Image)
            {
                this.Image = imageSource;
                return true;
            }
            return false;
        }
    }
}
