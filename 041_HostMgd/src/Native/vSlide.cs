/*
 * Exposes a slide as a sequence of vEntity items. GetEnumerator hands out a vSlideEnumerator that
 * forwards Current and MoveNext back to this slide, so the iteration position lives in the slide.
 * Disposal follows the two-path pattern: Dispose() calls Dispose(true), which calls ReleaseNative,
 * and then suppresses finalization; Dispose(false) calls FinalizeNative instead.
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
    public unsafe partial class vSlide : IDisposable, IEnumerable<vEntity>
    {
        private t_vs_enum* m_hostvslide;
        private bool m_zerostep;

        /// <summary>
        /// Each call creates a new enumerator, but it keeps no index of its own. All enumerators
        /// made from this slide therefore move one shared cursor.
        /// </summary>
        public virtual IEnumerator<vEntity> GetEnumerator()
        {
            return new vSlideEnumerator(this);
        }

        internal virtual IEnumerator IEnumerableGetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.IEnumerableGetEnumerator();
        }

        internal virtual void Reset()
        {
        }

        /// <summary>
        /// bDisposing is true only on the Dispose() path, which selects ReleaseNative; false
        /// selects FinalizeNative.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
                ReleaseNative();
            else
                FinalizeNative();
        }

        public void Dispose()
        {
            Dispose(true);
            // This runs after the release, so the runtime will not also finalize this object.
            GC.SuppressFinalize(this);
        }
    }
}
