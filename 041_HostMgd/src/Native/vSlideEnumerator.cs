/*
 * Adapts a vSlide to IEnumerator<vEntity> so that foreach can walk it. Current calls the slide's
 * Current() and MoveNext calls the slide's MoveNext(); the enumerator's only state is the slide
 * reference. Reset and Dispose(bool) are empty. Disposing the enumerator therefore leaves the
 * slide undisposed, and resetting it does not rewind the slide.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Teigha.Runtime;
using Teigha.DatabaseServices;
using Teigha.Colors;
using Teigha.Geometry;

namespace HostMgd.Native
{
    [HostMgdSpecific()]
    public unsafe class vSlideEnumerator : IEnumerator<vEntity>
    {
        #region IEnumerator<vEntity> Members

        public virtual vEntity Current
        {
            get {
                return m_slide.Current();
            }
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// When the slide's MoveNext returns false, a foreach loop ends.
        /// </summary>
        public virtual bool MoveNext()
        {
            return m_slide.MoveNext();
        }

        vSlide m_slide;
        #endregion

        #region IEnumerator Members

        /// <summary>
        /// The empty body does not move the slide's position, so a second pass goes on from where
        /// the shared cursor stopped.
        /// </summary>
        public virtual void Reset()
        {
        }

        #endregion

        #region Constructors

        public vSlideEnumerator(vSlide slide)
        {
            m_slide = slide;
        }

        #endregion
        #region Disposal
        
        /// <summary>
        /// There is nothing to release here, because the slide is not owned by this enumerator.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
