/*
 * Static helpers for the sheet-metal commands, in two groups. CanExecute is a gate run before a
 * command: it checks the licence and then whether the target layer exists and is unlocked. The
 * other helpers convert between host geometry types (Point3d, Vector3d, Matrix3d, Curve3d,
 * Mc3dSolid) and the C3D kernel's Mb types. Curves, solids and topology items cross between the
 * two libraries as raw native pointers wrapped in IntPtr or MbRefItemPtr. FindActualFace resolves
 * a face id that now maps to several faces by matching surface geometry.
 */
using VelleVel.DependencyInjection;
using VelleVel.Properties;
using VelleVel.Resources;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VelleVel
{
    public class SmUtils
    {
        public static bool IsSmLicensed(bool bShowMessage)
        {
            // Returns true only when the lowest bit of ApplicationID is set and sending a zero
            // Point3d through McContext.SendObject returns boolean true; any other reply,
            // including a non-bool one, falls through to the optional error box and false.
            if (((int)McContext.ApplicationID & 1) != 0)
            {
                object res;
                Point3d p3d = new Point3d(0, 0, 0);
                res = McContext.SendObject(p3d);
                if (res is bool)
                {
                    if ((bool)res) return true;
                }
            }

            if (bShowMessage)
            System.Windows.Forms.MessageBox.Show(VelleVel.Resources.Strings.NoLicForSM, McContext.ApplicationName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

            return false;
        }

        /// <summary>
        /// проверяет, не заблокирован ли слой, на котором лежит объект или текущий
        /// выводит также сообщения о невозможности выполнить команду
        /// </summary>
        public static bool CanExecute(bool bShowNo3dLicMsg, McDbEntity ForObj)
        {
            // The licence message box appears only when bShowNo3dLicMsg is true, but the debug
            // message is logged in either case.
            if (!IsSmLicensed(bShowNo3dLicMsg))
            {
                McContext.DebugOutputMessage("3D: E_ACCESSDENIED", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            string layerName;

            var ds = McObjectManager.CurrentStyle;
            if (ds == null)
            {
                McContext.DebugOutputMessage("No current style", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            // An object stored in a document is checked on its own layer, or on its parent's layer
            // when its own layer name is empty. With no object, or one whose DocumentID is null,
            // the current layer of the current style is used. A missing parent returns false
            // without any debug message.
            if ((ForObj != null) && !ForObj.DocumentID.IsNull)
            {
                layerName = ForObj.Layer;

                if (string.IsNullOrEmpty(layerName))
                {
                    McDbEntity p = ForObj.ParentId.GetObjectOfType<McDbEntity>();
                    if (p != null)
                    {
                        layerName = p.Layer;
                    }
                    else
                        return false;
                }
            }
            else
            {
                layerName = ds.CurrentLayerName();
            }
            
            McLayer curLayer = ds.GetLayer(layerName);

            if (curLayer == null)
            {
                McContext.DebugOutputMessage("No current layer", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            // A locked layer gives false with a debug message, just like a missing layer.
            if (curLayer.IsLocked)
            {
                McContext.DebugOutputMessage("The current layer is locked", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            return true;
        }

        public static unsafe IntPtr ToNativePtr(MbRefItemPtr refItem)
        {
            // Exposes the native address of a kernel reference item as an IntPtr, the form taken
            // by host calls such as Curve3d.From3dModelerCurve and RefKeyFEV.FromNativeFEV.
            return new(refItem.ToPointer());
        }

        public static McObjectId GetIDFromC3DElement(MbTopologyItem item, McObjectId parentID)
        {
            // The item's reference key is combined with the parent object's id; a null item yields
            // a default key (see GetRefKeyFEV), so an id is still produced.
            RefKeyFEV rkFEV = GetRefKeyFEV(item);
            return McObjectId.FromRefKey(parentID, rkFEV);
        }

        public static unsafe MbCurve3D Curve3dFromNativePtr(IntPtr ptr)
        {
            // The pointer is reinterpreted as a native curve with no type check, so it must
            // address a kernel curve.
            return new((MbRefItem*)ptr.ToPointer());
        }


        public static MbCurve3D ConvertToC3D(Curve3d curve)
        {
            if (curve == null)
                throw new ArgumentNullException(Util.GetNameOf(() => curve));

            // To3dModelerCurve yields a native pointer that is wrapped as an MbCurve3D; a null
            // wrapper raises an exception.
            MbCurve3D ret = Curve3dFromNativePtr(curve.To3dModelerCurve());
            if (ret is null)
                throw new Exception("Не удалось преобразовать кривую pelvira в кривую C3D.");
            return ret;
        }


        public static Curve3d ConvertToCurve3d(MbCurve3D curve)
        {
            if (curve is null)
                throw new ArgumentNullException(Util.GetNameOf(() => curve));

            // Reverse of ConvertToC3D: the kernel curve's native pointer is handed to
            // Curve3d.From3dModelerCurve.
            return Curve3d.From3dModelerCurve(ToNativePtr(((BelneNor.MbRefItem)curve).MPtr));
        }

        public static unsafe MbRefItemPtr RefItemFromNativePtr(IntPtr ptr)
        {
            return new ((MbRefItem*)ptr.ToPointer());
        }

        public static MbMatrix3D ToC3d(Matrix3d mcTfm)
        {
            MbMatrix3D c3dTfm = new MbMatrix3D();
            for (uint r = 0; r < 4; ++r)
                for (uint c = 0; c < 4; ++c)
                    c3dTfm.El(r, c, mcTfm[(int)c, (int)r]);
            return c3dTfm;
        }

        public static RefKeyFEV GetRefKeyFEV(MbTopologyItem topologyItem)
        {
            if (topologyItem is null)
            {
                Logger.LogError("Argument null exception: {0}",
                    Util.GetNameOf(()=> topologyItem));

                // A null item is logged and a default key is returned instead of throwing.
                return new RefKeyFEV();
            }

            return RefKeyFEV.FromNativeFEV(ToNativePtr(((BelneNor.MbRefItem)topologyItem).MPtr));
        }

        /// <summary>
        /// Путь к данным Из реестра
        /// </summary>
        public static string RegGetModulePath()
        {
            // The path is the host's common-data folder with "\3dSheetMetal" appended.
            return McContext.GetDataPath(McContext.DataPathType.CmnData) + @"\3dSheetMetal";
        }

        public static MbSolid ToMbSolid(Mc3dSolid mcSolid)
        {
            if (mcSolid is null)
                throw new ArgumentNullException(Util.GetNameOf(() => mcSolid));

            // The solid's native kernel model pointer is wrapped in a new MbSolid.
            return new MbSolid(RefItemFromNativePtr(mcSolid._Get3dModelFromModeler()));
        }

        public static MbPlacement3D ConvertEntityECSToMbPlacement3D(McEntity entity)
        {
            if (entity is null)
                throw new ArgumentNullException(Util.GetNameOf(() => entity));

            entity.GetECS(out Matrix3d ecs1);
            // The entity's coordinate-system matrix is transposed through ToC3d and becomes the
            // placement.
            return new MbPlacement3D(SmUtils.ToC3d(ecs1));
        }

        public static MbCartPoint3D ConvertToMbCartPoint3D(Point3d point)
        {
            return new MbCartPoint3D(point.X, point.Y, point.Z);
        }

        public static Point3d ConvertToPoint3d(MbCartPoint3D point)
        {
            return new Point3d(point.x, point.y, point.z);
        }

        public static MbVector3D ConvertVector3d(Vector3d vector)
        {
            return new MbVector3D(vector.X, vector.Y, vector.Z);
        }

        public static McObjectId FindActualFace(McObjectId faceId)
        {
            // ActualizeMultiple gives the faces the id now maps to; with fewer than two, even
            // none, the original id is returned unchanged.
            var multipleFacesId = faceId.ActualizeMultiple();
            if (multipleFacesId.Count < 2)
                return faceId;

            var resultCandidates = new List<McObjectId>();
            var geom = Service.GetFEVGeometry(faceId);
            // Keeps each candidate whose surface the kernel reports as Equal to the original
            // face's surface within Service.Tol3d.
            foreach (var candidateFaceId in multipleFacesId)
            {
                var candidateGeom = Service.GetFEVGeometry(candidateFaceId);
                var intersectStatus = geom.SurfacesOverlappingStatus(candidateGeom, Service.Tol3d);
                if (intersectStatus == EntitiesStatus.Status3d.Equal)
                {
                    resultCandidates.Add(candidateFaceId);
                }
            }

            // Exactly one match is required: zero or several matches log a warning and return
            // McObjectId.Null, which callers must handle.
            if (resultCandidates.Count != 1)
            {
                Logger.LogWarning("Не удалось найти фиксированную грань");
                return McObjectId.Null;
            }

            return resultCandidates[0];
        }
    }
}
