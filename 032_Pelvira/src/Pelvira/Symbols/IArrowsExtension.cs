/*
 * Defines arrow lookup at a point within an aperture, which returns either an id or an Arrows
 * value, plus setting an arrow by id and listing the allowed arrows.
 */
namespace Pelvira.Symbols
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Pelvira.Geometry;

#pragma warning disable CS1591
    public interface IArrowsExtension
    {
        int FindArrowID( Point3d pnt, double Apperture );

        Arrows FindArrowType( Point3d pnt, double Apperture );

        /// <summary>
        /// The bool result is marshalled as a single byte.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        bool SetArrow( Arrows arrow, int id );

        List<Arrows> GetAllowedArrows();
    }
#pragma warning restore CS1591
}
