/*
 * Selects a single face and reports its id through OnSelect. The colour graphics highlight the
 * face that SmUtils.FindActualFace resolves from the stored id at each draw. Run suppresses the
 * feature while the object selector runs, then restores it and hides the highlight. The filter
 * accepts only faces, and once a face is held only faces on that face's part.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{    
    internal class FaceSelector : Selector<McObjectId>
    {
        private readonly ObjectSelector m_selector;
        private readonly IColorGraphics m_colorGraphics;
        private SmSheetMetalFeature m_feature;
        /// <summary>
        /// Set on the first successful pick in create mode, so Terminate is called from here at
        /// most once.
        /// </summary>
        private bool m_isCompletion;
        private McObjectId m_faceID;

        public FaceSelector( ObjectSelector selector, McObjectId faceID, SmSheetMetalFeature feature, IColorGraphics colorGraphics )
        {
            m_selector = selector;
            m_selector.SetMouseMovementFilter( MouseMovementFilter );
            m_selector.Select += Selector_Select;

            m_feature = feature;
            m_faceID = faceID;
            IsSelected = !m_faceID.IsNull;
            MultipleArgs = false;

            m_colorGraphics = colorGraphics;
            // The delegate reads m_faceID at draw time, so a later pick is highlighted without
            // registering again.
            m_colorGraphics.UseObjects( () => new McObjectId[] { SmUtils.FindActualFace( m_faceID ) } );
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();

            m_selector.Terminate();
        }

        protected override void Run()
        {
            m_feature.SuppressNow();

            m_colorGraphics.Show();

            m_selector.Start();

            m_feature.UnsuppressNow();

            m_colorGraphics.Hide();
        }

        /// <summary>
        /// Can be overridden to narrow the accepted faces further.
        /// </summary>
        protected virtual void MouseMovementFilter( InputEventArgs e )
        {
            if ( !e.ObjectId.IsFace )
            {
                e.Accept = false;
                return;
            }
            if ( !m_faceID.IsNull )
            {
                if ( m_faceID.ParentId != e.ObjectId.ParentId )
                {
                    e.Accept = false;
                    return;
                }
            }
        }

        private void Selector_Select( object sender, InputResult e )
        {
            m_faceID = e.ObjectId;
            IsSelected = !m_faceID.IsNull;
            if ( IsSelected )
            {
                OnSelect( m_faceID );

                // In create mode, the first successful pick ends the selection.
                if ( m_feature.CreateModeFeature )
                {
                    if ( !m_isCompletion )
                    {
                        m_isCompletion = true;
                        Terminate();
                    }
                }
            }
            m_colorGraphics.Show();
        }
    }
}
