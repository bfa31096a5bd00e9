using System;
using System.Collections.Generic;
using Pelvira.CustomObjectBase;
using Pelvira.Geometry;

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// An object of a document that the application draws and edits: the managed side of a drawing
    /// entity. The hooks (OnDraw, OnUpdate, OnEvent, OnEdit, PlaceObject, grips, snaps) are called
    /// by the application and answer "nothing to do" unless a derived object says otherwise.
    /// </summary>
    public partial class McEntity : McPropertySource
    {
        public enum PlaceFlags
        {
            eNone = 0,
            eCreateFinish = 1,
            eInvertNeeded = 2,
            AddToCurrentSpace = 4,
            Concatenate = 8,
            DontPlaceInGroup = 16,
            ExplodePMCObject = 32,
            SetPlanePlacement = 64,
            Manual = 128,
        }

        public enum EditFlags
        {
            Modal = 0,
            EditPosition = 1,
            GetLocalPosition = 2,
            EditLocalCut = 4,
            edf_LocalCut = EditLocalCut,
        }

        public enum Events
        {
            Modified = 0,
            Regenerate = 1,
            Properties_Changed = 2,
            OnTransformation = 3,
            OnDuplicate = 4,
            DependentUpdateRequest = 5,
            EVENT_SETORDEROBJBEFORE = 6,
            SET_DEFAULT_SETTINGS = 7,
        }

        public enum EventsEx
        {
            END_COMMAND = 0,
            GeomConnectivityChange = 1,
            OnObjectTransformed = 2,
            SubentsHighlight = 3,
            kMouseHover = 4,
        }

        public enum SysFlag
        {
            sf_Undefined = 0,
            SF_CUSTOM_FEATURES = 2, // names 012 uses
            HasDifferentRepresentation = 1,
        }

        [Flags]
        public enum MatchPropEnum
        {
            None = 0,
        }

        internal McDbEntity m_dbEntity;

        /// <summary>Class id of the object: the Guid of its class.</summary>
        public virtual Guid ClassID
        {
            get { return GetType().GUID; }
        }

        /// <summary>The drawing primitive of this object in the document.</summary>
        public virtual McDbEntity DbEntity
        {
            get
            {
                if (m_dbEntity == null)
                    m_dbEntity = new McDbEntity { m_entity = this };
                return m_dbEntity;
            }
        }

        public virtual McDbObject DbObject
        {
            get { return DbEntity; }
        }

        public virtual bool Support3dModelCaching
        {
            get { return false; }
        }

        public virtual void OnDraw(GeometryBuilder dc)
        {
        }

        public virtual hresult OnUpdate()
        {
            return hresult.s_Ok;
        }

        public virtual hresult OnEvent(Events ev, object param)
        {
            return hresult.s_Ok;
        }

        public virtual hresult OnEventEx(EventsEx evEx, object param1, object param2)
        {
            return hresult.s_Ok;
        }

        public virtual hresult OnEdit(Point3d pnt, EditFlags lFlag)
        {
            return hresult.s_Ok;
        }

        public virtual hresult PlaceObject(PlaceFlags lInsertType)
        {
            return hresult.s_Ok;
        }

        public virtual bool GetECS(out Matrix3d tfm)
        {
            tfm = Matrix3d.Identity;
            return false;
        }

        public virtual bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint, List<Point3d> osnapPoints)
        {
            return false;
        }

        public virtual List<Point3d> OnGetGripPoints()
        {
            return new List<Point3d>();
        }

        public virtual void OnMoveGripPoints(List<int> indices, Vector3d offset, bool IsStretchMode)
        {
        }

        public virtual List<ContextMenuItem> GetContextMenu()
        {
            return new List<ContextMenuItem>();
        }

        public virtual bool OnMatchProperties(McEntity EntFrom, MatchPropEnum matchPropFlags)
        {
            return false;
        }

        /// <summary>Tells the document that this object changed (raises ObjectChanged).</summary>
        public virtual void ApplyChanges()
        {
            McObjectManager.UpdateObject(DbEntity);
        }
    }

    public partial class McDbEntity
    {
        internal McEntity m_entity;

        // Drawing properties of the primitive, kept with it.
        public System.Drawing.Color Color { get; set; } = ByLayer;
        public string Layer { get; set; } = "0";
        public int LineType { get; set; }
        public string LineTypeName { get; set; } = "ByLayer";
        public double LineTypeScale { get; set; } = 1.0;
        public int LineWeight { get; set; } = -1;
        public double Scale { get; set; } = 1.0;
        public double DScale { get; set; } = 1.0;
        public McDbObjectStateFlags StatusFlags { get; set; }

        /// <summary>The document that holds this primitive, else null.</summary>
        public McDocument Document
        {
            get { return m_ownerDoc; }
        }

        public McObjectId DocumentID
        {
            get { return m_ownerDoc == null ? default(McObjectId) : m_ownerDoc.ID; }
        }

        /// <summary>Takes the primitive out of its document.</summary>
        public bool Erase()
        {
            return McObjectManager.RemoveFromDocument(this);
        }

        public void GetGUID(ref Guid guid)
        {
            guid = m_id.m_id;
        }

        /// <summary>Gives the primitive the id of the guid (before it is added to a document).</summary>
        public void SetGUID(ref Guid guid)
        {
            if (m_ownerDoc == null)
                m_id = new McObjectId(guid);
        }

        /// <summary>The point at a geometric parameter; the stand-in engine has no curve geometry here.</summary>
        public Point3d GetPointAtParam(McGeomParam param)
        {
            return default(Point3d);
        }

        /// <summary>The object this primitive draws.</summary>
        public McEntity Entity
        {
            get { return m_entity; }
        }
    }

    /// <summary>An entity of the custom design (symbols, architecture, reinforcement objects).</summary>
    public partial class McCdEntity : McEntity
    {
    }

    /// <summary>An item of an object's context menu: the text shown and the command it runs.</summary>
    public class ContextMenuItem
    {
        public ContextMenuItem(string text, string command, int id, bool enabled, bool isChecked)
        {
            Text = text;
            Command = command;
            Id = id;
            Enabled = enabled;
            Checked = isChecked;
        }

        public string Text { get; }
        public string Command { get; }
        public int Id { get; }
        public bool Enabled { get; }
        public bool Checked { get; }
    }

    /// <summary>Kinds of persistent reactor notifications.</summary>
    public enum ReactorsType
    {
        ObjModified = 0,
        ObjErased = 1,
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    /// <summary>Base of the standard geometric entities (line, arc, circle, polyline, text...).</summary>
    public partial class DbGeometry : McEntity
    {
    }

    /// <summary>A line segment entity.</summary>
    public partial class DbLine : DbGeometry
    {
        public LineSeg3d Line { get; set; }
    }
}
