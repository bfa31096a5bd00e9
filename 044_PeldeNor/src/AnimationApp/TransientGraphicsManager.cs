/*
 * Keeps dashed transient previews of object paths in step with a map from object handles to 3D
 * polylines. m_ObjGraphicsDict records, for each object handle, the graphics handle returned by
 * Show and the polyline it was drawn from. Display compares each incoming map against that record.
 * It leaves unchanged paths alone, hides and redraws changed ones, and hides those that are no
 * longer present. Clear drops everything at once.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Graphics;

namespace PeldeNor.AnimationApp
{
    public class TransientGraphicsManager
    {
        McTransientGraphics m_TransientGraphics = new McTransientGraphics();
        /// <summary>
        /// Stores the polyline next to the graphics handle so that a later Display call can tell
        /// whether the path changed.
        /// </summary>
        struct GraphicsInfo
        {
            int m_Handle;
            private Polyline3d m_Path;
            public GraphicsInfo(int iHandle, Polyline3d path)
            {
                m_Handle = iHandle;
                m_Path = path;
            }
            public int Handle { get { return m_Handle; } }
            public Polyline3d Path { get { return m_Path; } }
        }
        Dictionary<long, GraphicsInfo> m_ObjGraphicsDict = new Dictionary<long, GraphicsInfo>();

        public void Display(IReadOnlyDictionary<long, Polyline3d> objPathDict)
        {
            // Starts by treating every shown object as stale. Each handle that is still in the
            // input is taken out of this set below.
            HashSet<long> objectsToRemove = new HashSet<long>(m_ObjGraphicsDict.Keys);
            if (objPathDict != null)
            {
                foreach (long iObjHandle in objPathDict.Keys)
                {
                    bool bDisplayNew = true;

                    if (m_ObjGraphicsDict.ContainsKey(iObjHandle))
                    {
                        GraphicsInfo grInfo = m_ObjGraphicsDict[iObjHandle];
                        // A path counts as unchanged only when this == comparison with the stored
                        // polyline holds. In that case nothing is redrawn.
                        if (grInfo.Path == objPathDict[iObjHandle])
                            bDisplayNew = false;// No changes
                    }

                    if (!bDisplayNew)
                    {
                        objectsToRemove.Remove(iObjHandle);
                    }
                    else
                    {// Path changed
                        if (objectsToRemove.Contains(iObjHandle))
                        {
                            objectsToRemove.Remove(iObjHandle);
                        }

                        // The old graphics must be hidden before the entry is overwritten, because
                        // after that its handle is gone.
                        if (m_ObjGraphicsDict.ContainsKey(iObjHandle))
                        {
                            GraphicsInfo grInfoOld = m_ObjGraphicsDict[iObjHandle];
                            m_TransientGraphics.Hide(grInfoOld.Handle);
                        }

                        Polyline3d path = objPathDict[iObjHandle];
                        EntityGeometry geometry = new EntityGeometry(path);
                        geometry.Color = McDbEntity.ByLayer;
                        geometry.LineType = 5; //DA - Штриховая
                        int iHandle = m_TransientGraphics.Show(geometry);
                        m_ObjGraphicsDict[iObjHandle] = new GraphicsInfo(iHandle, path);
                    }
                }
            }

            // What remains was shown before but is absent from the input. With a null map, every
            // shown path is hidden here.
            foreach (long iObjHandleToRemove in objectsToRemove)
            {
                if (m_ObjGraphicsDict.ContainsKey(iObjHandleToRemove))
                {
                    GraphicsInfo grInfo = m_ObjGraphicsDict[iObjHandleToRemove];
                    m_TransientGraphics.Hide(grInfo.Handle);
                    m_ObjGraphicsDict.Remove(iObjHandleToRemove);
                }
            }
        }
        /// <summary>
        /// Empties the record and hides all graphics together, so the dictionary never points at
        /// graphics that are already hidden.
        /// </summary>
        public void Clear()
        {
            m_ObjGraphicsDict.Clear();
            m_TransientGraphics.HideAll();
        }
    }
}
