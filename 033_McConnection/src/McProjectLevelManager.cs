/*
 * Maintains the project-tree side of a connection network. Init finds or creates five list nodes
 * under the network node, for connectors, traces, equipment, links and registry items, and caches
 * their ids; IsReady drops all five ids when any of them no longer resolves. AddObject and the
 * Write*Properties methods copy a drawing object into a new node under its list, but only the
 * groups whose dirty bits are set; they then clear those bits and raise events on the top manager.
 * The read methods select nodes by node-type, cast the stored properties back, and skip nodes
 * whose values are missing or of the wrong type. LoadObjectsNetInfo caches three per-type
 * dictionaries until UnloadObjectsNetInfo drops them, and the registry helpers keep named values
 * on RegItem nodes under either the root or the network.
 */
using System;
using Pelvira;
using Pelvira.Wrappers;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Projects;
using Pelvira.Geometry;
using McUnits;
using System.Collections.Generic;

namespace McConnection
{

	////////////////////////////////////////////////////////////////////
	/// Project level of hierarchy for the global connection network ///
	////////////////////////////////////////////////////////////////////

	public class McProjectLevelManager : McVirtualLevelManager
	{

		/// <summary>
		/// Ids of the five list nodes. They stay Null until Init obtains the nodes, and IsReady
		/// resets all five to Null together when any one of them no longer resolves in the project.
		/// </summary>
		private McObjectId m_idNodeConList = McObjectId.Null;
		private McObjectId m_idNodeTraceList = McObjectId.Null;
		private McObjectId m_idNodeEquipmentList = McObjectId.Null;
		private McObjectId m_idNodeLinkList = McObjectId.Null;
		private McObjectId m_idNodeRegistryList = McObjectId.Null;

		/// <summary>
		/// Looks the node up through the project on every access instead of caching the node
		/// object. Returns null when there is no project, and reports through
		/// Main.ErrorDebugMessage when the id does not resolve, including the case where the id is
		/// still Null before Init.
		/// </summary>
		public McPrjNode NodeConList
		{
			get
			{
				McProject prj = m_TopMgr.Project;
				if(prj == null) return null;
				McPrjNode node = prj.GetNode(m_idNodeConList.ToGuid()) as McPrjNode;
				if(node == null)
					Main.ErrorDebugMessage("ConnectorListNode is Null");
				return node;	
			}
		}
	
		/// <summary>
		/// Same lookup as NodeConList, for the trace list id.
		/// </summary>
		public McPrjNode NodeTraceList
		{
			get
			{
				McProject prj = m_TopMgr.Project;
				if(prj == null) return null;
				McPrjNode node = prj.GetNode(m_idNodeTraceList.ToGuid()) as McPrjNode;
				if(node == null)
					Main.ErrorDebugMessage("TraceListNode is Null");
				return node;	
			}
		}
		
		/// <summary>
		/// Same lookup as NodeConList, for the equipment list id.
		/// </summary>
		public McPrjNode NodeEquipmentList
		{
			get
			{
				McProject prj = m_TopMgr.Project;
				if(prj == null) return null;
				McPrjNode node = prj.GetNode(m_idNodeEquipmentList.ToGuid()) as McPrjNode;
				if(node == null)
					Main.ErrorDebugMessage("EquipmentListNode is Null");
				return node;	
			}
		}
	
		/// <summary>
		/// Unlike the first three lists, this reports a failed lookup only when the id was actually
		/// set, so a Null id before Init returns null without a message.
		/// </summary>
		public McPrjNode NodeLinkList
		{
			get
			{
				McProject prj = m_TopMgr.Project;
				if(prj == null) return null;
				McPrjNode node = prj.GetNode(m_idNodeLinkList.ToGuid()) as McPrjNode;
				if(node == null && m_idNodeLinkList != McObjectId.Null)
					Main.ErrorDebugMessage("LinkListNode is Null");
				return node;	
			}
		}
	
		/// <summary>
		/// Same quiet-on-Null rule as NodeLinkList, for the network-level registry list.
		/// </summary>
		public McPrjNode NodeRegistryList
		{
			get
			{
				McProject prj = m_TopMgr.Project;
				if(prj == null) return null;
				McPrjNode node = prj.GetNode(m_idNodeRegistryList.ToGuid()) as McPrjNode;
				if(node == null && m_idNodeRegistryList != McObjectId.Null)
					Main.ErrorDebugMessage("RegistryListNode is Null");
				return node;	
			}
		}


		public McProjectLevelManager(McTopManager TopMgr) : base(TopMgr)
		{
        }

	    /// <summary>
	    /// Ready requires the base to be ready, all five ids to be set, and every id to resolve to
	    /// a node. A single stale id clears all five, so the next Init rebuilds the whole set
	    /// instead of keeping a partial mix.
	    /// </summary>
	    public override bool IsReady()
		{
			if(!base.IsReady())
				return false;

			if(m_idNodeConList.IsNull || m_idNodeTraceList.IsNull || m_idNodeEquipmentList.IsNull || m_idNodeLinkList.IsNull || m_idNodeRegistryList.IsNull)
				return false;
            if(m_TopMgr.Project.GetNode(m_idNodeConList.ToGuid()) == null || m_TopMgr.Project.GetNode(m_idNodeTraceList.ToGuid()) == null ||
			   m_TopMgr.Project.GetNode(m_idNodeEquipmentList.ToGuid()) == null || m_TopMgr.Project.GetNode(m_idNodeLinkList.ToGuid()) == null ||
			   m_TopMgr.Project.GetNode(m_idNodeRegistryList.ToGuid()) == null)
			{
				m_idNodeConList = McObjectId.Null;
				m_idNodeTraceList = McObjectId.Null;
				m_idNodeEquipmentList = McObjectId.Null;
				m_idNodeLinkList = McObjectId.Null;
				m_idNodeRegistryList = McObjectId.Null;
				return false;
            }

            return true;
        }
		
        /// <summary>
        /// Fills only the ids that are still Null, each from a fixed-name child of NetNode; ids
        /// already set are kept. It returns true even when a child could not be obtained, leaving
        /// that id Null so IsReady keeps returning false.
        /// </summary>
        public override bool Init()
		{
			if(!base.Init())
				return false;

			McPrjNode root = m_TopMgr.NodeRoot;
			McPrjNode node = m_TopMgr.NetNode;

			if(root == null || node == null)
				return false;
			// Runs before the per-list checks, so it is applied on every Init call that gets past
			// the null check.
			root.SetAdapterCLSID(McNetObjectAdapter.TypeID);

			if(m_idNodeConList.IsNull)
			{
				McPrjNode nodeConList = m_TopMgr.NetNode.GetOrCreateChild("ConnectorList");
				if(nodeConList != null)
					m_idNodeConList = nodeConList.ID;
			}

			if(m_idNodeTraceList.IsNull)
			{
				McPrjNode nodeTraceList = m_TopMgr.NetNode.GetOrCreateChild("TraceList");
				if(nodeTraceList != null)
					m_idNodeTraceList = nodeTraceList.ID;
			}

			if(m_idNodeEquipmentList.IsNull)
			{
				McPrjNode nodeEquipmentList = m_TopMgr.NetNode.GetOrCreateChild("EquipmentList");
				if(nodeEquipmentList != null)
					m_idNodeEquipmentList = nodeEquipmentList.ID;
			}

			if(m_idNodeLinkList.IsNull)
			{
				// The list node is named ConLinkList, while its entries use the node-type ConLink
				// and LinksObject.
				McPrjNode nodeLinkList = m_TopMgr.NetNode.GetOrCreateChild("ConLinkList");
				if(nodeLinkList != null)
					m_idNodeLinkList = nodeLinkList.ID;
			}

			if(m_idNodeRegistryList.IsNull)
			{
				McPrjNode nodeRegistryList = m_TopMgr.NetNode.GetOrCreateChild("RegistryList");
				if(nodeRegistryList != null)
					m_idNodeRegistryList = nodeRegistryList.ID; 
			}

			return true;
		}
		
        /// <summary>
        /// Chooses the list by the object's runtime type and creates a fresh child node there. The
        /// matching Write*Properties method then fills it, the parent net id is recorded, and an
        /// insertion linking to the drawing entity is added. Objects that are none of the three
        /// types leave nodeObj null and return false.
        /// </summary>
        public bool AddObject(McObjectId idObject)
		{
			if(!TryReady())
				return false;
			
			McDynPropObject2 pObj = idObject.GetObject() as McDynPropObject2;
			if(pObj == null)	// No object
				return false;

			McPrjNode nodeObj = null;
			if(pObj is McConnectorObj2)
			{
				McPrjNode nodeConList = NodeConList;	
				if(nodeConList == null)
					return false;
				// A new node is created on each call. What Write*Properties puts into it depends
				// on which of the object's DataModified and GeomModified bits are set.
				nodeObj = nodeConList.Create("Connector");
				if(!WriteConnectorProperties(pObj as McConnectorObj2, nodeObj))
					return false;
			}
			else if(pObj is McTraceObj2)
			{
				McPrjNode nodeTraceList = NodeTraceList;
				if(nodeTraceList == null)
					return false;
				nodeObj = nodeTraceList.Create("Trace");
				if(!WriteTraceProperties(pObj as McTraceObj2, nodeObj))
					return false;
			}
			else if(pObj is McEquipmentObj2)
			{
				McPrjNode nodeEquipList = NodeEquipmentList;
				if(nodeEquipList == null)
					return false;
				nodeObj = nodeEquipList.Create("Equipment");
				if(!WriteEquipmentProperties(pObj as McEquipmentObj2, nodeObj))
					return false;
			}

			if(nodeObj == null)
				return false;

			// Записываем ParentNetId если матиться с родительским 2D блоком
			if(!(pObj as McDynPropObject2).DbEntity.ParentId.IsNull) {
				// The stored value is read back as ParentNetId by GetNetObjectsCustomInfo. A
				// parent entity that is not a McDynPropObject2 adds nothing.
				McDynPropObject2 pParent = (pObj as McDynPropObject2).DbEntity.ParentId.GetObject() as McDynPropObject2;
				if(pParent != null) {
					nodeObj.CustomProperties["ParentNetId"] = pParent.ObjNetId;
				}
			}

			// The insertion ties the project node to the drawing entity. GetNetObjectsCustomInfo
			// and ClearDeadObjectNodes resolve the entity through the first object of the first
			// insertion.
			McInsertionNode nodeIns = nodeObj.CreateInsertion();
			if(nodeIns == null)
				return false;
			nodeIns.SetObject((pObj as McDynPropObject2).DbEntity);

			// NetworkTest new/old data support
			if((pObj.ObjNetState & (uint)Main.NetState.NetTestWarning) != 0)
				pObj.ObjNetState &= ~(uint)Main.NetState.NetTestWarning;	// Reset warning flags

			return true;
		}
		
        /// <summary>
        /// Writes two groups of fields, each gated by its dirty bit: the data group (identity
        /// fields plus every dynamic property) and the geometry group (the UCS frame and
        /// HasDirection). For example, with both bits set both groups are written and both events
        /// fire, data first; a second call with no new edits writes nothing and raises nothing.
        /// </summary>
        public bool WriteConnectorProperties(McConnectorObj2 obj, McPrjNode nodeObj)
		{
			if(obj == null || nodeObj == null)
				return false;

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{				
				nodeObj.CustomProperties["ObjNetId"]		= obj.ObjNetId;
				nodeObj.CustomProperties["CustomId"]		= obj.CustomId;
				nodeObj.CustomProperties["CustomName"]		= obj.CustomName;
				nodeObj.CustomProperties["TemplateUId"]		= obj.TemplateUId;
				nodeObj.CustomProperties["TemplateTraceUid"]		= obj.TraceTemplateUId;				
			}

			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				nodeObj.CustomProperties["ucsOrigin"]		= obj.ucsOrigin;
				nodeObj.CustomProperties["ucsX"]			= obj.ucsX;
				nodeObj.CustomProperties["ucsY"]			= obj.ucsY;
				nodeObj.CustomProperties["HasDirection"]	= obj.HasDirection;
			}

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				// Dynamic properties are written after the fixed keys, so a dynamic property
				// named, for example, CustomName replaces the value set above. Entries with an
				// empty name or a null value are skipped, which leaves any earlier value under
				// that key as it was.
				ICollection<McDynamicProperty> arrAllProps = obj.GetProperties();
				if(arrAllProps != null)
				{
					foreach (McDynamicProperty dynProp in arrAllProps)
					{
						string sPropName = dynProp.Name;
						object objProp = dynProp.GetValue();
						if(0 < sPropName.Length && objProp != null)
							nodeObj.CustomProperties[sPropName] = objProp;
					}
				}
			}

			// The bits are cleared only after all writes, because every block above tests these
			// same bits.
			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.DataModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetDataChanged);
			}
			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.GeomModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetGeomChanged);
			}

			return true;
		}
		
        /// <summary>
        /// Makes sure the trace has a Geometry child, writes the data group and the end net ids
        /// when DataModified is set, and rebuilds the segment nodes when GeomModified is set. Flags
        /// and events are handled as in WriteConnectorProperties.
        /// </summary>
        public bool WriteTraceProperties(McTraceObj2 obj, McPrjNode nodeObj)
		{
			if(obj == null || nodeObj == null)
				return false;

			// The Geometry child is found or created before any flag is tested, so even a call
			// with no dirty bits leaves the trace with a Geometry child.
			string sSegList = GetQuery(QueryNetObjects.Geometry);
			McPrjNode nodeSegList = nodeObj.SelectSingleNode(sSegList, false);
			if(nodeSegList == null)
				nodeSegList = nodeObj.Create("Geometry");
			if(nodeSegList == null)
				return false;

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{				
				nodeObj.CustomProperties["ObjNetId"]		= obj.ObjNetId;
				nodeObj.CustomProperties["CustomId"]		= obj.CustomId;
				nodeObj.CustomProperties["CustomName"]		= obj.CustomName;
				nodeObj.CustomProperties["TemplateUId"]		= obj.TemplateUId;

				// StartNetId and EndNetId hold the net ids of the objects attached at the trace
				// ends. GetSchemeSegments gives them to the first and last segment.
				if(obj.ParamStart != null)
				{
					McDynPropObject2 pObjStart = obj.ParamStart.ID.GetObject() as McDynPropObject2;
					if(pObjStart != null)
						nodeObj.CustomProperties["StartNetId"] = pObjStart.ObjNetId;
				}
				if(obj.ParamEnd != null)
				{
					McDynPropObject2 pObjEnd = obj.ParamEnd.ID.GetObject() as McDynPropObject2;
					if(pObjEnd != null)
						nodeObj.CustomProperties["EndNetId"] = pObjEnd.ObjNetId;
				}
			}

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				ICollection<McDynamicProperty> arrAllProps = obj.GetProperties();
				if(arrAllProps != null)
				{
					foreach (McDynamicProperty dynProp in arrAllProps)
					{
						string sPropName = dynProp.Name;
						object objProp = dynProp.GetValue();
						if(0 < sPropName.Length && objProp != null)
							nodeObj.CustomProperties[sPropName] = objProp;
					}
				}
			}

			// The geometry is replaced wholesale: every existing Segment node is erased and one
			// node is recreated per polyline segment. Count goes on the Geometry node and Order on
			// each segment. For example, a three-segment polyline gives Count 3 and segments with
			// Order 0, 1 and 2.
			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				Polyline3d.SegmentDataOfPolyline segs = obj.Trace.Segments;
				uint nCount = (uint)segs.Count;
				nodeSegList.CustomProperties["Count"] = nCount;

				string sSegments = GetQuery(QueryNetObjects.Segment);
				List<McPrjNode> arrNodes = nodeSegList.SelectNodes(sSegments, false);
				if(arrNodes != null)
				{
					foreach(McPrjNode nodeSeg in arrNodes)
						nodeSeg.Erase(false);
					arrNodes.Clear();
					arrNodes = null;
				}
				
				for(uint iSeg = 0; iSeg < nCount; iSeg++)
				{
					McPrjNode nodeSeg = nodeSegList.Create("Segment");
					if(nodeSeg != null)
					{
						// GetSchemeSegments compares Order with 0 and with Count minus one to find
						// the end segments.
						nodeSeg.CustomProperties["Order"] = iSeg;
						SegPlType nSegType = segs.SegType(iSeg);
						nodeSeg.CustomProperties["SegType"] = nSegType;
						// Only LineSeg and CircArc segments get point data. LineBulge and PolyEx
						// nodes keep only Order and SegType, and GetSchemeSegments skips them.
						if(SegPlType.LineSeg == nSegType)
						{
							LineSeg3d pLine = segs.GetLineSegAt(iSeg);
							nodeSeg.CustomProperties["Start"]	= pLine.StartPoint;
							nodeSeg.CustomProperties["End"]		= pLine.EndPoint;
						}
						else if(SegPlType.CircArc == nSegType)
						{
							CircArc3d pArc = segs.GetArcSegAt(iSeg);
							nodeSeg.CustomProperties["Start"]		= pArc.StartPoint;
							nodeSeg.CustomProperties["End"]			= pArc.EndPoint;
							nodeSeg.CustomProperties["Center"]		= pArc.Center;
							nodeSeg.CustomProperties["Normal"]		= pArc.Normal;
							// The stored sweep is EndAng minus StartAng. For example, StartAng 0
							// and EndAng π/2 store π/2, and with radius 2 GetSchemeSegments later
							// computes a length of π.
							nodeSeg.CustomProperties["ArcAngle"]	= (pArc.EndAng - pArc.StartAng);
						}
						else if(SegPlType.LineBulge == nSegType || SegPlType.PolyEx == nSegType)
						{
							// Not supported yet
							McContext.DebugOutputMessage("Unsupported Polyline segment type", McContext.DebugMessageTypeEnum.ClearPanel);
						}
                    }
				}
			}

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.DataModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetDataChanged);
			}
			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.GeomModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetGeomChanged);
			}

			return true;
		}
		
        /// <summary>
        /// Works like WriteConnectorProperties but has no HasDirection, and it adds ChildrenCount
        /// from the entity's child ids whenever either bit is set. GetSchemeEquipment leaves out
        /// equipment whose stored ChildrenCount is nonzero.
        /// </summary>
        public bool WriteEquipmentProperties(McEquipmentObj2 obj, McPrjNode nodeObj)
		{
			if(obj == null || nodeObj == null)
				return false;

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{				
				nodeObj.CustomProperties["ObjNetId"]		= obj.ObjNetId;
				nodeObj.CustomProperties["CustomId"]		= obj.CustomId;
				nodeObj.CustomProperties["CustomName"]		= obj.CustomName;
				nodeObj.CustomProperties["TemplateUId"]		= obj.TemplateUId;
				nodeObj.CustomProperties["TemplateTraceUid"]		= obj.TraceTemplateUId;	
			}

			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				nodeObj.CustomProperties["ucsOrigin"]		= obj.ucsOrigin;
				nodeObj.CustomProperties["ucsX"]			= obj.ucsX;
				nodeObj.CustomProperties["ucsY"]			= obj.ucsY;
			}

			if(((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0) || ((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0))
				nodeObj.CustomProperties["ChildrenCount"]	= obj.DbEntity.ChildrenIds.Count;

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				ICollection<McDynamicProperty> arrAllProps = obj.GetProperties();
				if(arrAllProps != null)
				{
					foreach (McDynamicProperty dynProp in arrAllProps)
					{
						string sPropName = dynProp.Name;
						object objProp = dynProp.GetValue();
						if(0 < sPropName.Length && objProp != null)
							nodeObj.CustomProperties[sPropName] = objProp;
					}
				}
			}

			if((obj.ObjNetState & (uint)Main.NetState.DataModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.DataModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetDataChanged);
			}
			if((obj.ObjNetState & (uint)Main.NetState.GeomModified) != 0)
			{
				obj.ObjNetState &= ~(uint)Main.NetState.GeomModified;
				m_TopMgr.OnEvent(NetEvents.ObjectNetGeomChanged);
			}

			return true;
		}
		
        /// <summary>
        /// Builds a selector of the form [node-type="X"] for the five query kinds; for example,
        /// Segment gives [node-type="Segment"]. Any other value returns null, and the callers treat
        /// null as nothing to query.
        /// </summary>
        public string GetQuery(QueryNetObjects queryType)
		{
			string sQueryType = null;
			switch(queryType)
			{
				case QueryNetObjects.AllConnectors:
					sQueryType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Connector");
					break;
				case QueryNetObjects.AllEquipment:
					sQueryType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Equipment");
					break;
				case QueryNetObjects.AllTraces:
					sQueryType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Trace");
					break;
				case QueryNetObjects.Geometry:
					sQueryType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Geometry");
					break;
				case QueryNetObjects.Segment:
					sQueryType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "Segment");
					break;
            }
			return sQueryType;
		}

		/// <summary>
		/// Only the three All* kinds map to a list node. Geometry and Segment return null because
		/// they are selected beneath a single trace node instead.
		/// </summary>
		public McPrjNode GetRootNode4Query(QueryNetObjects queryType)
		{
			McPrjNode nodeRoot = null;
				switch(queryType)
				{
					case QueryNetObjects.AllConnectors:
						nodeRoot = NodeConList;
						break;
					case QueryNetObjects.AllEquipment:
						nodeRoot = NodeEquipmentList;
						break;
					case QueryNetObjects.AllTraces:
						nodeRoot = NodeTraceList;
						break;
				}
			return nodeRoot;
		}

		/// <summary>
		/// For each node of the requested kind, resolves the drawing object through the first
		/// object of its first insertion and reads the required fields in one try block. A missing
		/// or wrongly typed field logs the error and drops that node. Optional fields are read with
		/// defaults and assigned only when the stored type matches. Returns null when not ready or
		/// when the list or query is missing.
		/// </summary>
		public Dictionary<uint, McNetCustomInfo> GetNetObjectsCustomInfo(QueryNetObjects queryType, bool bAutoOpenDoc)
		{
			if(!TryReady())
				return null;

			string sQueryType = GetQuery(queryType);
			McPrjNode nodeRoot = GetRootNode4Query(queryType);
			if(nodeRoot == null || sQueryType == null)
				return null;

			List<McPrjNode> arrNodes = nodeRoot.SelectNodes(sQueryType, false);
			if(arrNodes == null)
				return null;

			Dictionary<uint, McNetCustomInfo> mapInfo = new Dictionary<uint, McNetCustomInfo>();
			foreach(McPrjNode node in arrNodes)
			{
				List<McInsertionNode> arrInserts = node.GetInsertions(false);
				if(arrInserts == null || arrInserts.Count == 0)
					continue;
				List<McObjNode> arrObjects = arrInserts[0].GetObjects();
				if(arrObjects == null || arrObjects.Count == 0)
					continue;
				McObjNode nodeObj = arrObjects[0];
				if(nodeObj == null)
					continue;

				McNetCustomInfo info = new McNetCustomInfo();
				try
				{
					// bAutoOpenDoc is passed straight to GetDBObjectID.
					info.ObjectId			= nodeObj.GetDBObjectID(bAutoOpenDoc);
					// Unboxing needs the exact type, so ObjNetId and CustomId must be stored as
					// boxed int and TemplateUId as boxed long. The int is then converted to uint,
					// so in an unchecked context a stored -1 becomes 4294967295.
					info.NetId				= (uint)(int)node.CustomProperties["ObjNetId"];
					info.CustomId			= (uint)(int)node.CustomProperties["CustomId"];
					info.CustomName			= (string)node.CustomProperties["CustomName"];
					info.TemplateUId		= (long)node.CustomProperties["TemplateUId"];
					info.ConnectType		= (string)node.CustomProperties["ConnectType"];
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
					continue;
				}

				// Считываем родителя, если есть
				object objParentNetId = node.CustomProperties.GetValueEx("ParentNetId", (uint)0);
				// Only a value stored as int is taken; any other type leaves ParentNetId at the
				// default of McNetCustomInfo.
				if(objParentNetId.GetType() == typeof(int)) 
					info.ParentNetId = (uint)(int)objParentNetId;

				if(queryType == QueryNetObjects.AllEquipment)
				{
					object objChilCount = node.CustomProperties.GetValueEx("ChildrenCount", 0);
					if(objChilCount.GetType() == typeof(int))
						info.ChildrenCount = (int)objChilCount;
					// Equipment entries get HasDirection true whatever is stored, and their
					// direction comes from ucsX when that is a Vector3d.
					info.HasDirection = true;	// Сделано для технологических соединителей
					object objDirection = node.CustomProperties.GetValueEx("ucsX", Vector3d.Identity);	// Нормаль к оправному фитингу
					if(objDirection.GetType() == typeof(Vector3d))
						info.Direction = (Vector3d)objDirection;
					// Запоминаем шаблон трубопровода материала (для элементов идущих в комплекте)
					object objTemplateTraceUid = node.CustomProperties.GetValueEx("TemplateTraceUid", 0);
					// The default passed is an int, so only a value stored as long reaches
					// TemplateTraceUId.
					if(objTemplateTraceUid.GetType() == typeof(long))
						info.TemplateTraceUId = (long)objTemplateTraceUid;
				}
				if(queryType == QueryNetObjects.AllConnectors)
				{
					// Connectors take HasDirection from the stored flag when it is a bool;
					// otherwise they keep the default of McNetCustomInfo.
					object objHasDirection = node.CustomProperties.GetValueEx("HasDirection", false);
					if(objHasDirection.GetType() == typeof(bool))
						info.HasDirection = (bool)objHasDirection;
					object objDirection = node.CustomProperties.GetValueEx("ucsX", Vector3d.Identity);		// Direction from block origin
					if(objDirection.GetType() == typeof(Vector3d))
						info.Direction = (Vector3d)objDirection;
					// Запоминаем шаблон трубопровода материала (для элементов идущих в комплекте)
					object objTemplateTraceUid = node.CustomProperties.GetValueEx("TemplateTraceUid", 0);
					if(objTemplateTraceUid.GetType() == typeof(long))
						info.TemplateTraceUId = (long)objTemplateTraceUid;
				}

				// Entries are keyed by NetId, so a later node with the same NetId replaces the
				// earlier one.
				mapInfo[info.NetId] = info;
			}
			return mapInfo;
		}

        /// <summary>
        /// Returns one McNetLink per ConLink node whose three fields unbox as int. Nodes that fail
        /// are logged and skipped. Returns null when not ready, when the link list is missing, or
        /// when selection fails.
        /// </summary>
        public List<McNetLink> ReadConnectorsLinks()
		{
			if(!TryReady())
				return null;

			McPrjNode nodeLinkList = NodeLinkList;	
			if(nodeLinkList == null)
				return null;
			string sConLink = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "ConLink");
			List<McPrjNode> arrNodes = nodeLinkList.SelectNodes(sConLink, false);
			if(arrNodes == null)
				return null;

			List<McNetLink> arrLinks = new List<McNetLink>();
			foreach(McPrjNode node in arrNodes)
			{
				McNetLink info = new McNetLink();
				try
				{
					info.IdFrom		= (uint)(int)node.CustomProperties["IdFrom"];
					info.IdTo		= (uint)(int)node.CustomProperties["IdTo"];
					info.Flags		= (uint)(int)node.CustomProperties["Flags"];
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
					continue;
				}
				arrLinks.Add(info);
			}
			return arrLinks;
		}
		
        /// <summary>
        /// Replaces all links. Every existing ConLink node is erased before arrLinks is checked, so
        /// passing null clears the links and returns 0. The return value is the number of links
        /// passed in, not the number of nodes written.
        /// </summary>
        public int WriteConnectorsLinks(List<McNetLink> arrLinks)
		{
			if(!TryReady())
				return 0;

			McPrjNode nodeLinkList = NodeLinkList;	
			if(nodeLinkList == null)
				return 0;

			// The filter matches only ConLink, so LinksObject nodes that share this list are left
			// in place.
			string sConLink = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "ConLink");
			List<McPrjNode> arrNodes = nodeLinkList.SelectNodes(sConLink, false);
			if(arrNodes != null)
			{
				foreach(McPrjNode node in arrNodes)
					node.Erase(false);
			}

			if(arrLinks == null)
				return 0;

			// Both orderings of each pair are recorded, so once A→B is written, a later B→A or a
			// repeated A→B is skipped along with its Flags. For example, the input (1,2), (2,1),
			// (1,3) writes two nodes and returns 3.
			HashSet<ulong> setLinks = new HashSet<ulong>();
			foreach(McNetLink info in arrLinks)
			{
				ulong ulLinkId = Main.MakeUInt64(info.IdFrom, info.IdTo);
				ulong ulBackId = Main.MakeUInt64(info.IdTo, info.IdFrom);
				if(!setLinks.Contains(ulLinkId))
				{
					McPrjNode nodeLink = nodeLinkList.Create("ConLink");
					nodeLink.CustomProperties["IdFrom"]	= info.IdFrom;
					nodeLink.CustomProperties["IdTo"]	= info.IdTo;
					nodeLink.CustomProperties["Flags"]	= info.Flags;
					setLinks.Add(ulLinkId);
					setLinks.Add(ulBackId);
				}
			}
			return arrLinks.Count;
		}

        /// <summary>
        /// Returns the object from the first LinksObject insertion whose document ID equals
        /// docQuery's. The first match returns at once, even when its object is not a
        /// McSchematicLinksObj2, in which case the result is null. Unlike most members, this does
        /// not call TryReady.
        /// </summary>
        public McSchematicLinksObj2 GetSchematicLinksObject(McDocument docQuery)
		{
			McPrjNode nodeLinkList = NodeLinkList;	
			if(nodeLinkList == null)
				return null;
			string sLinksObject = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "LinksObject");
			List<McPrjNode> arrNodes = nodeLinkList.SelectNodes(sLinksObject, false);
			if(arrNodes == null)
				return null;

			foreach(McPrjNode node in arrNodes)
			{
				List<McInsertionNode> arrInserts = node.GetInsertions(false);
				if(arrInserts == null)
					continue;
				foreach(McInsertionNode nodeInsert in arrInserts)
				{
					McDocument docInsert = nodeInsert.GetDocument(false, false);
					if(docInsert == null || docInsert.ID != docQuery.ID)
						continue;
					List<McObjectId> arrObjIds = nodeInsert.GetObjectIDs();
					if(arrObjIds == null || arrObjIds.Count == 0)
						continue;
					McObjectId ID = arrObjIds[0];
					return ID.GetObject() as McSchematicLinksObj2;
				}
			}
			return null;
		}
		
        /// <summary>
        /// Creates a new LinksObject node whose insertion points at the links entity.
        /// GetSchematicLinksObject finds it later by the entity's document.
        /// </summary>
        public bool AddSchematicLinksObject(McSchematicLinksObj2 objLinks)
		{
			if(!TryReady())
				return false;

			if(objLinks == null)
				return false;

			McPrjNode nodeLinkList = NodeLinkList;	
			if(nodeLinkList == null)
				return false;

			McPrjNode node = nodeLinkList.Create("LinksObject");
			if(node == null)
				return false;
			McInsertionNode nodeIns = node.CreateInsertion();
			if(nodeIns == null)
				return false;
			nodeIns.SetObject(objLinks.DbEntity);

			return true;
		}

		/// <summary>
		/// SchemeId is a running counter that the caller threads through the scheme getters. Each
		/// connector that reads successfully takes the current value and then increments it. For
		/// example, starting at 10 with three connectors where the second lacks ucsOrigin gives ids
		/// 10 and 11 and leaves SchemeId at 12.
		/// </summary>
		public List<McSchemePoint> GetSchemeConnectors(ref uint SchemeId)
		{
			if(!TryReady())
				return null;

			QueryNetObjects queryType = QueryNetObjects.AllConnectors;
			string sQueryType = GetQuery(queryType);
			McPrjNode node = GetRootNode4Query(queryType);
			if(node == null || sQueryType == null)
				return null;

			List<McPrjNode> arrNodes = node.SelectNodes(sQueryType, false);
			if(arrNodes == null)
				return null;

			List<McSchemePoint> arrPoints = new List<McSchemePoint>();
			foreach(McPrjNode nodeObj in arrNodes)
			{
				McSchemePoint info = new McSchemePoint();
				try
				{
					info.NetId				= (uint)(int)nodeObj.CustomProperties["ObjNetId"];
					info.pos				= (Point3d)nodeObj.CustomProperties["ucsOrigin"];
					info.SchemeId			= SchemeId;
					++SchemeId;
					arrPoints.Add(info);
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
				}
			}
			return arrPoints;
		}

		
		/// <summary>
		/// Same as GetSchemeConnectors, except that equipment with a nonzero ChildrenCount is left
		/// out. A missing or non-int ChildrenCount counts as zero, so that node is included.
		/// </summary>
		public List<McSchemePoint> GetSchemeEquipment(ref uint SchemeId)
		{
			if(!TryReady())
				return null;

			QueryNetObjects queryType = QueryNetObjects.AllEquipment;
			string sQueryType = GetQuery(queryType);
			McPrjNode node = GetRootNode4Query(queryType);
			if(node == null || sQueryType == null)
				return null;

			List<McPrjNode> arrNodes = node.SelectNodes(sQueryType, false);
			if(arrNodes == null)
				return null;

			List<McSchemePoint> arrPoints = new List<McSchemePoint>();
			foreach(McPrjNode nodeObj in arrNodes)
			{
				int nChildrenCount = 0;
				try
				{
					nChildrenCount = (int)nodeObj.CustomProperties["ChildrenCount"];
				}
				catch(System.Exception)
				{	
				}
				if(0 != nChildrenCount)
					continue;

				McSchemePoint info = new McSchemePoint();
				try
				{
					info.NetId				= (uint)(int)nodeObj.CustomProperties["ObjNetId"];
					info.pos				= (Point3d)nodeObj.CustomProperties["ucsOrigin"];
					info.SchemeId			= SchemeId;
					++SchemeId;
					arrPoints.Add(info);
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
				}
			}
			return arrPoints;
		}

		/// <summary>
		/// Emits one McSchemeSegment per line or arc segment node of every trace, all of them
		/// sharing the trace's net id. Each emitted segment takes the next SchemeId. A trace
		/// without a Geometry child or without selectable segments is skipped.
		/// </summary>
		public List<McSchemeSegment> GetSchemeSegments(ref uint SchemeId)
		{
			if(!TryReady())
				return null;

			QueryNetObjects queryType = QueryNetObjects.AllTraces;
			string sQueryType = GetQuery(queryType);
			McPrjNode node = GetRootNode4Query(queryType);
			if(node == null || sQueryType == null)
				return null;

			List<McPrjNode> arrNodes = node.SelectNodes(sQueryType, false);
			if(arrNodes == null)
				return null;

			string sQueryType_Geom = GetQuery(QueryNetObjects.Geometry);
			string sQueryType_Seg = GetQuery(QueryNetObjects.Segment);

			List<McSchemeSegment> arrSegs = new List<McSchemeSegment>();
			foreach(McPrjNode nodeObj in arrNodes)
			{
				McPrjNode nodeGeom = nodeObj.SelectSingleNode(sQueryType_Geom, false);
				if(nodeGeom == null)
					continue;

				uint nSegCount = 0;
				try
				{
					// If Count cannot be read it stays 0. nSegCount - 1 then wraps to
					// uint.MaxValue, so no segment receives EndNetId.
					nSegCount = (uint)(int)nodeGeom.CustomProperties["Count"];
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
				}

				List<McPrjNode> arrSegments = nodeGeom.SelectNodes(sQueryType_Seg, false);
				if(arrSegments == null)
					continue;

				uint nObjNetId = 0, nNetStartId = 0, nNetEndId = 0;
				try
				{
					nObjNetId = (uint)(int)nodeObj.CustomProperties["ObjNetId"];
				}
				catch(System.Exception ex)
				{
					McContext.DebugOutputMessage(ex);
				}
				// This data were added for lines only, may be for all 2D objects in future
				try
				{
					// These two values are optional, so a failed read silently leaves 0.
					nNetStartId = (uint)(int)nodeObj.CustomProperties["StartNetId"];
				}
				catch(System.Exception)
				{
				}
				try
				{
					nNetEndId = (uint)(int)nodeObj.CustomProperties["EndNetId"];
				}
				catch(System.Exception)
				{
				}

				foreach(McPrjNode nodeSeg in arrSegments)
				{
					McSchemeSegment info = new McSchemeSegment();
					try
					{
						info.NetId				= nObjNetId;
						info.NetOrder			= (uint)(int)nodeSeg.CustomProperties["Order"];
						// With Count 3, Order 0 gets StartNetId and Order 2 gets EndNetId; a
						// one-segment trace gets both.
						if(0 == info.NetOrder)
							info.StartNetId		= nNetStartId;
						if(info.NetOrder == nSegCount - 1)	// Zero based
							info.EndNetId		= nNetEndId;
						SegPlType nType			= (SegPlType)(int)nodeSeg.CustomProperties["SegType"];
						if(nType == SegPlType.LineSeg)
						{
							info.ptStart		= (Point3d)nodeSeg.CustomProperties["Start"];
							info.ptEnd			= (Point3d)nodeSeg.CustomProperties["End"];
							info.gType			= EntityGeomType.Line;
							// For a line, the bounding box comes from a temporary LineSeg3d and
							// the length is the distance between the end points.
							info.box			= (new LineSeg3d(info.ptStart, info.ptEnd)).boundBlock();
							info.rLength		= (info.ptStart - info.ptEnd).Length;
						}
						else if(nType == SegPlType.CircArc)
						{
							info.ptStart		= (Point3d)nodeSeg.CustomProperties["Start"];
							info.ptEnd			= (Point3d)nodeSeg.CustomProperties["End"];
							Point3d ptCenter	= (Point3d)nodeSeg.CustomProperties["Center"];
							Vector3d Normal		= (Vector3d)nodeSeg.CustomProperties["Normal"];
							double dArcAngle	= (double)nodeSeg.CustomProperties["ArcAngle"];
							Vector3d ptStartDel = (info.ptStart - ptCenter);
							// The arc is rebuilt from its center, its normal, and the vector to
							// the start point used as reference, with radius equal to that
							// vector's length and angles from 0 to the stored sweep. Its length is
							// radius times sweep.
							info.geom			= new CircArc3d(ptCenter, Normal, ptStartDel, ptStartDel.Length, 0.0, dArcAngle);
							info.gType			= EntityGeomType.Arc;
							info.box			= info.geom.BndBlock;
							info.rLength		= info.geom.CircArc.Radius * dArcAngle;
						}
						else
						{
							// Leaving here skips the segment without consuming a SchemeId.
							continue;
						}
						info.SchemeId			= SchemeId;
						++SchemeId;
						arrSegs.Add(info);
                    }	
					catch(System.Exception ex)
					{
						McContext.DebugOutputMessage(ex);
					}
				}
			}
			return arrSegs;
		}

        /// <summary>
        /// Очистка всех узлов объектов, чьи реальные объекты удалены из документа
        /// </summary>
        /// <remarks>
        /// В текущем документе обходим всю сетевую часть (точки подключения, фитинги, сегменты трубопроводов его материалов и элементы идущие в комплекте)
        /// Если блок объекта несуществует, то удаляем узел объекта
        /// </remarks>
		public int ClearDeadObjectNodes()
		{
			if(!TryReady())
				return 0;
			int nClearCount = 0;

			// A node counts as alive only when the first object of its first insertion gives a
			// non-null id from GetDBObjectID(true).
			List<QueryNetObjects> arrQueryTypes = new List<QueryNetObjects>();
			arrQueryTypes.Add(QueryNetObjects.AllConnectors);
			arrQueryTypes.Add(QueryNetObjects.AllTraces);
			arrQueryTypes.Add(QueryNetObjects.AllEquipment);
			foreach(QueryNetObjects queryType in arrQueryTypes)
			{
				string sQueryType = GetQuery(queryType);
				McPrjNode node = GetRootNode4Query(queryType);
				if(node == null || sQueryType == null)
					continue;
	    		List<McPrjNode> arrNodes = node.SelectNodes(sQueryType, false);
				if(arrNodes == null)
					continue;

			    foreach(McPrjNode nodeObj in arrNodes)
				{
					// Starts as dead, so any break in that chain marks the node for erasure,
					// including a node with no insertion at all.
					bool bEraseObject = true;
					List<McInsertionNode> arrInserts = nodeObj.GetInsertions(false);
					if(arrInserts != null && arrInserts.Count > 0)
					{
						List<McObjNode> arrObjects = arrInserts[0].GetObjects();
						if(arrObjects != null && arrObjects.Count > 0)
						{
							McObjNode nodeInst = arrObjects[0];
							if(nodeInst != null)
							{
								McObjectId id = nodeInst.GetDBObjectID(true);
								if(!id.IsNull)
									bEraseObject = false;
							}
						}
					}

					// Удаляем изделие, если сам объект отсутствует
					if(bEraseObject)
					{
						uint nObjNetId = 0, nCustomId = 0;
						string sCustomName = string.Empty;
						// These fields are read only for the log line; a failed read keeps 0 and
						// an empty name.
						try
						{
							nObjNetId		= (uint)(int)nodeObj.CustomProperties["ObjNetId"];
							nCustomId		= (uint)(int)nodeObj.CustomProperties["CustomId"];
							sCustomName		= (string)nodeObj.CustomProperties["CustomName"];
						}
						catch(System.Exception)
						{
						}
						McContext.DebugOutputMessage(string.Format(McContext.GetCulture(), "Dead object's node: NetId=[{0}], CustomId=[{1}], CustomName=[{2}]", nObjNetId, nCustomId, sCustomName));
						nodeObj.Erase(false);
						nClearCount++;
					}
				}
			}
			return nClearCount;
		}

		/// <summary>
		/// Walks up four parents from the entity's object node: insertion, list node, network node,
		/// and then the node above the network node, whose property is returned. Null input, any
		/// missing parent, or a failed read gives null.
		/// </summary>
		public static object GetNetworkProperty(McDbEntity entity, string propName)
		{
			object objResult = null;
			if(entity != null && propName != null)
			{
				McObjNode nodeObj = entity.ProjectNode;
				if(nodeObj != null)
				{
					McInsertionNode nodeInstConnList = nodeObj.Parent;
					if(nodeInstConnList != null)
					{
						McPrjNode nodeConnList = nodeInstConnList.Parent;
						if(nodeConnList != null)
						{
							McPrjNode nodeNetwork = nodeConnList.Parent;
							if(nodeNetwork != null)
							{
								McPrjNode nodeProject = nodeNetwork.Parent;
								if(nodeProject != null)
								{
									try
									{
										objResult = nodeProject.CustomProperties[propName];
									}
									catch(System.Exception ex)
									{
										McContext.DebugOutputMessage(ex);
									}
								}
							}
						}
					}
				}
			}
			return objResult;
		}

		/// <summary>
		/// Walks up two parents, from the object node through the insertion to the list node, and
		/// returns that node's project. Any missing step gives null.
		/// </summary>
		public static McProject GetEntityProject(McDbEntity entity)
		{
			McProject project = null;
			if(entity != null)
			{
				McObjNode nodeObj = entity.ProjectNode;
				if(nodeObj != null)
				{
					McInsertionNode nodeInstConnList = nodeObj.Parent;
					if(nodeInstConnList != null)
					{
						McPrjNode nodeConnList = nodeInstConnList.Parent;
						if(nodeConnList != null)
							project = nodeConnList.Project;
					}
				}
			}
			return project;
		}

		
		/// <summary>
		/// Caches filled by LoadObjectsNetInfo. They stay null until it runs and again after
		/// UnloadObjectsNetInfo.
		/// </summary>
		Dictionary<uint, McNetCustomInfo> m_mapConNetInfo = null;
		Dictionary<uint, McNetCustomInfo> m_mapEquipNetInfo = null;
		Dictionary<uint, McNetCustomInfo> m_mapTraceNetInfo = null;

		public Dictionary<uint, McNetCustomInfo> ConnectorsNetInfo
		{
			get {return m_mapConNetInfo;}
		}
		public Dictionary<uint, McNetCustomInfo> EquipmentNetInfo
		{
			get {return m_mapEquipNetInfo;}
		}
		public Dictionary<uint, McNetCustomInfo> TracesNetInfo
		{
			get {return m_mapTraceNetInfo;}
		}

		/// <summary>
		/// Loads only the maps that are still null, so a call after a partial failure retries just
		/// the missing ones. A loaded map is not refreshed after later edits until
		/// UnloadObjectsNetInfo is called. Returns true only when all three are present.
		/// </summary>
		public bool LoadObjectsNetInfo(bool bAutoOpenDoc)
		{
			if(m_mapConNetInfo == null)
				m_mapConNetInfo = GetNetObjectsCustomInfo(QueryNetObjects.AllConnectors, bAutoOpenDoc);
			if(m_mapEquipNetInfo == null)
				m_mapEquipNetInfo = GetNetObjectsCustomInfo(QueryNetObjects.AllEquipment, bAutoOpenDoc);
			if(m_mapTraceNetInfo == null)
				m_mapTraceNetInfo = GetNetObjectsCustomInfo(QueryNetObjects.AllTraces, bAutoOpenDoc);
			return (m_mapConNetInfo != null && m_mapEquipNetInfo != null && m_mapTraceNetInfo != null);
		}

		/// <summary>
		/// Clears and nulls all three maps so that the next load reads them again from the project.
		/// </summary>
		public bool UnloadObjectsNetInfo()
		{
			if(m_mapConNetInfo != null)
			{
				m_mapConNetInfo.Clear();
				m_mapConNetInfo = null;
			}
			if(m_mapEquipNetInfo != null)
			{
				m_mapEquipNetInfo.Clear();
				m_mapEquipNetInfo = null;			
			}
			if(m_mapTraceNetInfo != null)
			{
				m_mapTraceNetInfo.Clear();
				m_mapTraceNetInfo = null;			
			}
			return true;
		}


		///////////////////////////
		// Registry              //
		///////////////////////////
		private object ReadRegistryValue(McPrjNode nodeRegistryList, string sNodeName, string sPropName)
		{
			if(nodeRegistryList == null)
				return null;
			string sType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "RegItem");
			string sName = string.Format(McContext.GetCulture(), "[{0}=\"{1}\"]", "Name", sNodeName);
			string sQuery = sType + " and " + sName;

			McPrjNode nodeReg = nodeRegistryList.SelectSingleNode(sQuery, false);
			if(nodeReg == null)
				return null;
			return nodeReg.CustomProperties.GetValueEx(sPropName, null);
		}

		/// <summary>
		/// The first write for a name creates its RegItem and sets Name. Later writes reuse that
		/// item, so other properties on it are kept.
		/// </summary>
		private bool WriteRegistryValue(McPrjNode nodeRegistryList, string sNodeName, string sPropName, object oValue)
		{
			if(nodeRegistryList == null)
				return false;
			string sType = string.Format(McContext.GetCulture(), "[node-type=\"{0}\"]", "RegItem");
			string sName = string.Format(McContext.GetCulture(), "[{0}=\"{1}\"]", "Name", sNodeName);
			string sQuery = sType + " and " + sName;

			McPrjNode nodeReg = nodeRegistryList.SelectSingleNode(sQuery, false);
			if(nodeReg == null)
			{
				nodeReg = nodeRegistryList.Create("RegItem");
				nodeReg.CustomProperties["Name"] = sNodeName;
			}
			nodeReg.CustomProperties[sPropName] = oValue;
			return true;
		}

		/// <summary>
		/// Project-level values live in a RegistryList child of the root node, separate from the
		/// network-level list under NetNode cached in m_idNodeRegistryList. The list node is
		/// obtained with GetOrCreateChild, the same call Init uses.
		/// </summary>
		public object ReadProjectRegistryValue(string sNodeName, string sPropName)
		{
			if(!TryReady())
				return null;

			McPrjNode nodeListReg = m_TopMgr.NodeRoot.GetOrCreateChild("RegistryList");
			return ReadRegistryValue(nodeListReg, sNodeName, sPropName);
		}

		/// <summary>
		/// Network-level values go through the cached list id; when NodeRegistryList does not
		/// resolve, ReadRegistryValue returns null.
		/// </summary>
		public object ReadNetworkRegistryValue(string sNodeName, string sPropName)
		{
			if(!TryReady())
				return null;

			McPrjNode nodeListReg = NodeRegistryList;
			return ReadRegistryValue(nodeListReg, sNodeName, sPropName);
		}

		public bool WriteProjectRegistryValue(string sNodeName, string sPropName, object oValue)
		{
			if(!TryReady())
				return false;

			McPrjNode nodeListReg = m_TopMgr.NodeRoot.GetOrCreateChild("RegistryList");
			return WriteRegistryValue(nodeListReg, sNodeName, sPropName, oValue);
		}

		/// <summary>
		/// Network-level counterpart of WriteProjectRegistryValue; returns false when
		/// NodeRegistryList does not resolve.
		/// </summary>
		public bool WriteNetworkRegistryValue(string sNodeName, string sPropName, object oValue)
		{
			if(!TryReady())
				return false;

			McPrjNode nodeListReg = NodeRegistryList;
			return WriteRegistryValue(nodeListReg, sNodeName, sPropName, oValue);
		}

	}
}
