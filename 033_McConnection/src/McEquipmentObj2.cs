/*
 * Defines a custom drawing entity for a piece of equipment placed in its own frame (origin, X and
 * Y axes), with its template graphics stored in a separate local frame anchored at an insertion
 * point. GetECS maps that local frame onto the equipment frame and scales it by 1/DScale; drawing,
 * grips and grip moves all use this mapping. OnDraw draws the stored graphics, or first creates a
 * default square when there are none, and builds an outline that GetArea returns. OnTransform
 * moves the frame and passes the same matrix to child objects, and OnPersistentReactor realigns
 * the frame when the host entity referenced by the geometry parameter changes. All state is
 * written to and read from the drawing under fixed keys, with a version check at version 2.1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Pelvira;
using Pelvira.Geometry;
using McConnection.Properties;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.CustomObjectBase;
using Pelvira.Conversions;
using Pelvira.Constants;
using Pelvira.Runtime;

namespace McConnection
{
	//  ===============================================================================
	//  ===============================================================================
	//  ===============================================================================
	//  ===============================================================================
	[CustomEntity( 624, "839D2BD9-7957-4D82-9BD3-5B696FBD4B40", "McEquipment2", "McConnection.Properties.Resources.resources/IDS_EQUIPMENT" )]
	public class McEquipmentObj2 : McDynPropObject2, IAreaObject ,IPointEntity
	{
		public static Guid TypeID { get { return GetTypeID( typeof( McEquipmentObj2 ) ); } }
		/// <summary>
		/// Passes no flags, so the DBREAD bit is clear and onCreate applies the current style's
		/// scales and the inherited layer.
		/// </summary>
		public McEquipmentObj2() : base( ObjectOverlays.OverlayModeEnum.Both ) { onCreate( 0 ); }

		/// <summary>
		/// When flags contain DBREAD, the style defaults are skipped because deserialization
		/// supplies the stored values instead.
		/// </summary>
		public McEquipmentObj2( CreateObjectFlags flags ) : base( ObjectOverlays.OverlayModeEnum.Both ) { onCreate( flags ); }
		//  ------------------------------------------------------------------------
		private void onCreate( CreateObjectFlags flags )
		{
			InitNetCommonProperties();
			ZOrder = 5001;

			// origin point for placing/editing;
			m_ucsOrigin = Point3d.Origin;

			// ucs axes
			m_ucsX = Vector3d.XAxis;
			m_ucsY = Vector3d.YAxis;

			// geometry insert point
			m_ptInsert = Point3d.Origin;

			// Created here because OnMcDeserialization reads into this existing instance through
			// GetObject rather than creating a new one.
			m_geomParam = new McGeomParam();
			m_uidTraceTemplate = 0;
			m_sTraceTemplateName = string.Empty;

			// Nothing more if we are reading from the DWG.
			if ( ( flags & CreateObjectFlags.DBREAD ) == 0 )
			{
				// Set scale for new object
				// This scale was set to the last one selected by the user.
				DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
				// DScale is later the divisor in GetECS, so it sets how large the template
				// graphics appear.
				DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;

				// set inherit layer. If Layer property is empty, object will be created in CurrentLayer of drawing.
				DbEntity.Layer = string.Empty;   // default value
			}
		}
		//  ------------------------------------------------------------------------
		// Serialization: to Write into dwg-file
		public override hresult OnMcSerialization( McSerializationInfo info )
		{
			// The base-class state goes first under its own key, and OnMcDeserialization reads it
			// back first as well.
			info.Add( "DynPropObject", this, typeof( McEquipmentObj2 ).BaseType );

			// OnMcDeserialization checks this pair: a larger major is refused as newer, and
			// anything below 2.1 is refused.
			info.Add( "Major", _MajorVer );
			info.Add( "Minor", _MinorVer );

			info.Add( "ucsO", m_ucsOrigin );
			info.Add( "ucsX", m_ucsX );
			info.Add( "ucsY", m_ucsY );
			info.Add( "Insert", m_ptInsert );
			info.Add( "param", m_geomParam );
			info.Add( "uidTT", m_uidTraceTemplate );
			info.Add( "sTTName", m_sTraceTemplateName );

			// Draw graphics from custom object and Save the graphics.
			info.Add( "GCount", m_arrGraphics.Count );
			// Each graphic gets an indexed key, so three graphics are stored as geom0, geom1 and
			// geom2 after GCount 3.
			for ( int i = 0; i < m_arrGraphics.Count; i++ )
				info.Add( "geom" + i.ToString(), m_arrGraphics[ i ] );

			return hresult.s_Ok;
		}

		/// <summary>
		/// Reading accepts only major 2, so raising _MajorVer also needs a matching read branch in
		/// OnMcDeserialization.
		/// </summary>
		private const int _MajorVer = 2;
		private const int _MinorVer = 1;
		//  ------------------------------------------------------------------------
		// Deserialization: to Read from dwg-file
		public override hresult OnMcDeserialization( McSerializationInfo info )
		{
			info.GetObject( "DynPropObject", this, typeof( McEquipmentObj2 ).BaseType );

			int major = -1, minor = -1;
			if ( !info.GetValue( "Major", out major ) )
				return hresult.BadObject;
			if ( !info.GetValue( "Minor", out minor ) )
				return hresult.BadObject;
			// Example: a stored Major 3 gives NewerTFVersion, 2.0 gives NewTypeFace, and 2.1 or
			// 2.4 go on to be read.
			if ( major > _MajorVer )
				return hresult.NewerTFVersion;

			// Prevent from reading versions older than 2.1 where roots are introduced
			if ( major < 2 || ( major == 2 && minor < 1 ) )
				return hresult.NewTypeFace;


			// Every key is required here, and the first one that is missing returns BadObject.
			if ( major == 2 )
			{
				//  ucs
				if ( !info.GetValue( "ucsO", ref m_ucsOrigin ) )
					return hresult.BadObject;
				if ( !info.GetValue( "ucsX", ref m_ucsX ) )
					return hresult.BadObject;
				if ( !info.GetValue( "ucsY", ref m_ucsY ) )
					return hresult.BadObject;

				// Read geometry insert point.
				if ( !info.GetValue( "Insert", ref m_ptInsert ) )
					return hresult.BadObject;
				// Read insertion geom param
				if ( !info.GetObject( "param", m_geomParam ) )
					return hresult.BadObject;
				if ( !info.GetValue( "uidTT", ref m_uidTraceTemplate ) )
					return hresult.BadObject;
				if ( !info.GetValue( "sTTName", ref m_sTraceTemplateName ) )
					return hresult.BadObject;

				//  Draw graphics from custom object
				m_arrGraphics.Clear();
				int GCount = 0;
				if ( !info.GetValue( "GCount", out GCount ) )
					return hresult.BadObject;
				for ( int i = 0; i < GCount; i++ )
				{
					// Each stored graphic is read into a new instance, so the list entries are
					// separate objects.
					EntityGeometry geom = new EntityGeometry();
					if ( !info.GetObject( "geom" + i.ToString(), geom ) )
						return hresult.BadObject;
					m_arrGraphics.Add( geom );
				}
				return hresult.s_Ok;
			}
			return hresult.BadObject;
		}
		//---------------------------------------------------------------------
		// Set new value in property
		public override void OnSetNewPropertyValue( McDynPropertyImpl2 propSeted )
		{
			// The base update runs first, so the property already holds its new value before the
			// dependent values are recomputed.
			base.OnSetNewPropertyValue( propSeted );

			// Property "ConnectType" depends on "TemplateTrace":
			if ( propSeted.Name == "TemplateTrace" )
			{
				DbTypeTemplates typeTemplate = null;
				// If no trace template list is registered, the template fields and ConnectType
				// stay unchanged.
				if ( Main.mapDbTemplates.TryGetValue( DynPropTypes.DYNPROP_TRACE, out typeTemplate ) )
				{
					// Template names, UIDs and connect types are parallel lists at the same index;
					// a name that is not found (-1) changes nothing.
					int indexOf = typeTemplate.ListTemplateNames.IndexOf( (string) propSeted.Value );
					if ( indexOf > -1 )
					{
						// TraceTemplateName and TraceTemplateUID
						TraceTemplateName = typeTemplate.ListTemplateNames[ indexOf ];
						TraceTemplateUId = typeTemplate.ListTemplateUIDs[ indexOf ];
						// A UID of 0 clears the stored name, so the object keeps no name without a
						// template.
						if ( TraceTemplateUId == 0 )
							TraceTemplateName = string.Empty;

						// Read only for ConnectType
						McDynPropertyImpl2 pConnectType = GetProperty( "ConnectType" ) as McDynPropertyImpl2;
						if ( pConnectType != null )
						{
							string strConnect = typeTemplate.ListConnectTypes[ indexOf ];
							pConnectType.Value = strConnect;
							// ConnectType is locked only when the template gives a non-empty
							// connect type and a nonzero UID; with UID 0 it stays editable.
							pConnectType.SetReadOnly( ( strConnect != string.Empty && TraceTemplateUId != 0 ) );
						}
					}
				}
			}
			// Property "AttachToTrace" must contain a string value. Here is
			// a convertion to a string when an identifier has been supplied.
			else if ( propSeted.Name == "AttachToTrace" )
			{
				McDynPropertyImpl2 pAttachTrace = GetProperty( propSeted.Name ) as McDynPropertyImpl2;
				// A string value is converted with the property's own converter under the
				// invariant culture and stored back on the property.
				if ( pAttachTrace != null && pAttachTrace.Converter != null && propSeted.Value is string && pAttachTrace.Converter.CanConvertFrom( typeof( string ) ) )
					pAttachTrace.Value = pAttachTrace.Converter.ConvertFrom( null, System.Globalization.CultureInfo.InvariantCulture, propSeted.Value );
			}
		}
		//---------------------------------------------------------------------
		// Get the default class filter for an Equipment.
		public override int GetDefaultClassFilter()
		{
			// Equipment objects use the equipment dynamic-property type as their class filter.
			return DynPropTypes.DYNPROP_EQUIPMENT;
		}
		public override List<int> GetClassFilterList()
		{
			// The list holds a single entry, the default filter.
			List<int> listInt = new List<int>();
			listInt.Add( GetDefaultClassFilter() );
			return listInt;
		}
		//  ------------------------------------------------------------------------
		// Reaction on events of environment
		public override hresult OnEvent( McEntity.Events ev, object param )
		{
			// Environment events are ignored, and s_Ok is returned for every one of them.
			return hresult.s_Ok;
		}
		//-------------------------------------------------------------------------
		public override void OnDraw( GeometryBuilder Builder )
		{
			// Drawn items get indices starting at 1 and counting up in drawing order.
			int indexForGraphics = 1;
			Builder.Clear();
			// Contours is rebuilt on every draw, so GetArea always reflects the latest OnDraw.
			Contours.Clear();

			Builder.Is3d = true;
			Builder.Color = Colors.ByObject;
			Builder.LineType = LineTypes.ByObject;
			Builder.LineWidth = LineWeights.ByObject;

			// If a local graphics of the object is empty then
			// we create a simple square, because an object without graphics does not create.
			if ( m_arrGraphics.Count == 0 )
			{
				// With no graphics, the object draws a non-printing point at the origin and a
				// square with half-side 5, running from (-5,-5) to (5,5).
				Builder.PointNotPrinted( Point3d.Origin );

				double side = 5;
				Polyline3d contour = new Polyline3d();
				contour.Vertices.AddVertex( Point3d.Origin - Vector3d.XAxis * side - Vector3d.YAxis * side );
				contour.Vertices.AddVertex( Point3d.Origin + Vector3d.XAxis * side - Vector3d.YAxis * side );
				contour.Vertices.AddVertex( Point3d.Origin + Vector3d.XAxis * side + Vector3d.YAxis * side );
				contour.Vertices.AddVertex( Point3d.Origin - Vector3d.XAxis * side + Vector3d.YAxis * side );
				contour.SetClosed( true );

				Builder.DrawPolyline( contour, indexForGraphics++ );

				// The builder's output is stored as the graphics, so later draws take the normal
				// path below and the square is serialized.
				m_arrGraphics.AddRange( Builder.GetContainer() );

				Contours.Add( contour );

				// The insertion point becomes the square's corner (-5,-5,0).
				m_ptInsert = Point3d.Origin - Vector3d.XAxis * side - Vector3d.YAxis * side;

				return;
			}


			//  create contour around elements 
			Polyline3d outerContour = new Polyline3d();

			// draw geometry
			for ( int i = 0; i < m_arrGraphics.Count; i++ )
			{
				EntityGeometry entGeom = m_arrGraphics[ i ];
				// Each item's own colour, line type and weight replace the ByObject defaults set
				// above before it is drawn.
				Builder.Color = entGeom.Color;
				Builder.LineType = entGeom.LineType;
				Builder.LineWidth = entGeom.Weight;
				Builder.DrawGeometry( entGeom, indexForGraphics++ );

				// add the point to the first point
				Point3d startPoint = Point3d.Origin;
				Point3d endPoint = Point3d.Origin;

				// get geom curve
				Curve3d curve = entGeom.AsCurve();
				// Geometry that is not a curve is still drawn but adds no outline vertices.
				if ( null == curve )
					continue;

				// get start and end point
				if ( curve.IsKindOf( GeEntityId.Polyline3d ) )
				{
					// explode and add every element with specific
					int[] indexes = null;
					// explode polylines
					List<Curve3d> curvelist = curve.Explode( ref indexes );
					// Polylines are split into segments so that every segment adds its endpoints;
					// a shared vertex is therefore added twice, once as an end and once as a
					// start.
					if ( curvelist != null )
						foreach ( Curve3d arc in curvelist )
						{
							// HasStartPoint()
							if ( arc.HasStartPoint( ref startPoint ) )
								outerContour.Vertices.AddVertex( startPoint );

							// HasEndPoint()
							if ( arc.HasEndPoint( ref endPoint ) )
								outerContour.Vertices.AddVertex( endPoint );
						}
				}
				else
				{
					// HasStartPoint()
					if ( curve.HasStartPoint( ref startPoint ) )
						outerContour.Vertices.AddVertex( startPoint );

					// HasEndPoint()
					if ( curve.HasEndPoint( ref endPoint ) )
						outerContour.Vertices.AddVertex( endPoint );
				}
			}
			
			// Closing the outline joins the last collected endpoint back to the first.
			outerContour.SetClosed( true );

			Contours.Add( outerContour );
		}
			
		//-------------------------------------------------------------------------
		public override bool GetECS(out Matrix3d tfm)
		{
			// Example: with axes along world X and Y, m_ptInsert at (1,0,0), m_ucsOrigin at
			// (10,0,0) and DScale 1, this is a shift of (9,0,0), so the insertion point lands on
			// the frame origin.
			tfm = Matrix3d.AlignCoordinateSystem(m_ptInsert, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, 
				m_ucsOrigin, m_ucsX, m_ucsY, m_ucsX.CrossProduct(m_ucsY));
 
			// The scaling is about m_ucsOrigin, so DScale 2 halves the graphics around the origin
			// while the origin itself stays put.
			Matrix3d scaleMatrix = Matrix3d.Scaling(1 / DbEntity.DScale, m_ucsOrigin);
			tfm = tfm.PreMultiplyBy(scaleMatrix);
			return true;
		}
		//-------------------------------------------------------------------------
		// tfm should be applied to object:
		public override void OnTransform(Matrix3d tfm)
		{
			// When the object cannot be opened for change, nothing moves.
			if (!TryModify())
				return;

			m_ucsOrigin = m_ucsOrigin.TransformBy(tfm);
			// The axes are renormalized so that a scaling tfm does not change their length.
			m_ucsX = m_ucsX.TransformBy(tfm).GetNormal();
			m_ucsY = m_ucsY.TransformBy(tfm).GetNormal();

			// CGems rebuild
			McObjectId nId = DbEntity.ID;
			// Children are visited only when the object is in the database with an ID.
			if (!nId.IsNull)
			{
				// The object and each child are flagged for rebuild, and the children get the same
				// tfm, so the children move with the equipment.
				m_ObjectNetState |= TsdObjectNetStates.MASK_REBUILD;
				foreach (McObjectId nChild in DbEntity.ChildrenIds)
				{
					McDynPropObject2 pChildObj = nChild.GetObject() as McDynPropObject2;
					if (pChildObj != null)
					{
						pChildObj.TryModify();
						pChildObj.OnTransform(tfm); // forclose modify of CGem
						pChildObj.ObjNetState |= TsdObjectNetStates.MASK_REBUILD;
					}
				}
			}
		}

		//  ------------------------------------------------------------------------
		// All implemented grip points
		public override List<Point3d> OnGetGripPoints()
		{
			// GetECS maps m_ptInsert onto m_ucsOrigin, and the scaling leaves that point fixed, so
			// the single grip sits at the equipment origin.
			List<Point3d> pl3d = new List<Point3d>();

			Matrix3d matTemp;
			GetECS( out matTemp );

			pl3d.Add( m_ptInsert.TransformBy( matTemp ) );

			return pl3d;
		}

		//  ------------------------------------------------------------------------
		public override void OnMoveGripPoints(List<int> indexes, Vector3d offset, bool isStretch)
		{
			// Stretching is ignored; only moving grip 0 on its own moves the whole object by the
			// offset.
			if (isStretch)
				return;

			if (!TryModify())
				return;
			if (indexes.Count == 1)
				if (indexes[0] == 0)
				{
					Matrix3d tfm = Matrix3d.Displacement(offset);

					// Insert
					OnTransform( tfm );
				}
		}

		//  ------------------------------------------------------------------------
		public override bool GetGripPoints(GripPointsInfo info)
		{
			// All coordinates translate in world ecs
			Matrix3d tfm;
			GetECS(out tfm);


			// for object:
			McSmartGrip<McEquipmentObj2> smartGripInsert = new McSmartGrip<McEquipmentObj2>(m_ptInsert.TransformBy(tfm),
				McBaseGrip.GripAppearance.SimpleGrip, 0, Resources.IDS_INSERT_POINT, Main.ColorGripSimple);
			smartGripInsert.AlignCamera = true;
			// The object is moved by the offset first; when it has an ID, UpdateAlignParamState
			// may adjust a copy of Param, which is written back only if the call returns true.
			smartGripInsert.MoveGrip = (obj, grip, offset) =>
			{
				obj.TryModify();
				Matrix3d mtx = Matrix3d.Displacement( offset );

				// move main object, connectors and equipments:
				obj.OnTransform( mtx );

				if ( !obj.ID.IsNull )
				{
					McGeomParam param2 = obj.Param;
					if ( UpdateAlignParamState( smartGripInsert, offset, ref param2 ) )
						obj.Param = param2;
				}
			};
			info.AppendGrip(smartGripInsert);

			// The direction grip sits this far along ucsX from the origin, with the distance taken
			// from the grip grid step.
			double lengthIntelGrip = GetTurnGripOffset( info.GripGridStep );

			// Grip to rotate direction vector
			McSmartGrip<McEquipmentObj2> smartGripDirection = new McSmartGrip<McEquipmentObj2>( ucsOrigin + ucsX * lengthIntelGrip,
				McBaseGrip.GripAppearance.IntelligentGrip, 0, Resources.IDS_DIRECTION_VECTOR, Main.ColorGripIntel );
			smartGripDirection.AltPosition = ucsOrigin;
			smartGripDirection.DrawRubber = true;
			smartGripDirection.AlignCamera = true;
			smartGripDirection.MoveGrip = ( obj, grip, offset ) =>
			{
				// A zero offset is skipped, which avoids an undefined rotation angle.
				if ( !offset.IsZeroLength( Main.tol ) )
				{
					Point3d ptCentre = grip.AltPosition;
					Point3d ptPos = grip.Position;
					// This reduces to ptPos = centre + offset, so vecDir equals the offset; for
					// example, an offset of (0,3,0) with ucsX along X and the normal along Z gives
					// a rotation of 90°.
					ptPos += offset + ( ptCentre - ptPos );
					Vector3d vecDir = ptPos - ptCentre;
					
					// The angle is measured around the frame normal (X cross Y), and the rotation
					// turns the object about the grip's centre point.
					double rotAngle = obj.ucsX.GetAngleTo( vecDir, obj.ucsX.CrossProduct( obj.ucsY ) );
					Matrix3d mtx = Matrix3d.Rotation( rotAngle, obj.ucsX.CrossProduct( obj.ucsY ), ptCentre );
					obj.OnTransform( mtx );
				}
			};
			info.AppendGrip( smartGripDirection );

			return true;
		}

		//  ------------------------------------------------------------------------
		public override bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint, List<Point3d> osnapPoints)
		{
			// Only endpoint snapping is handled, and an object with no children offers no snap
			// points.
			if ( osnapMode != OsnapMode.endPoint )
				return false;

			List<McObjectId> arrChild = DbEntity.ChildrenIds;
			if ( arrChild.Count == 0 )
				return false;

			osnapPoints.Clear();

			for ( int i = 0; i < arrChild.Count; i++ )
			{
				// Only connector children add a snap point, each at its own origin; other children
				// are skipped.
				McConnectorObj2 objPtEq = arrChild[ i ].GetObject() as McConnectorObj2;
				if ( objPtEq != null )
					osnapPoints.Add( objPtEq.ucsOrigin );
			}
			return true;
		}

		//  ------------------------------------------------------------------------
		public override hresult PlaceObject( McEntity.PlaceFlags lInsertType )
		{
			// Initializing some variables before inserting
			OnPlaceStart();

			// Dynamic placement
			McEquipmentPlacer objPlacerEquipment = new McEquipmentPlacer( this );
			// A negative result erases the new entity and is passed back; on success the object is
			// registered with the physical manager and queued for a marker rebuild.
			hresult result = objPlacerEquipment.PlaceObject( lInsertType );
			if ( result < hresult.s_Ok )
			{
				DbEntity.Erase();
				return result;
			}

			// add to database
			Main.NetSwitcher.ActiveManager.MgrPhys.AddObject( this );
			// rebuild markers of connected objects in your OnTick()
			Main.Objects4RebuildMarkers.Add( this.ID );

			return hresult.s_Ok;
		}

		//  ------------------------------------------------------------------------
		public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
		{
			// Edit user availables properties via OPM
			UniversalObjectTemplateForm objForm = new UniversalObjectTemplateForm();
			// Editing goes through the template form, and either a failed initialisation or a
			// result other than OK returns e_Abort.
			if ( !objForm.InitTask( UniversalObjectTemplateForm.TaskModes.EditObjects, new McObjectId[] { ID } ) )
				return hresult.e_Abort;
		
			// show window
			System.Windows.Forms.DialogResult dResult = objForm.ShowDialog( McContext.MainWindow() );
			if ( System.Windows.Forms.DialogResult.OK != dResult )
				return hresult.e_Abort;

			return hresult.s_Ok;
		}
		//---------------------------------------------------------------------
		public override HashSet<string> GetUntemplatedProperties()
		{
			// The result copies the base set, handling a null base result, and then adds
			// AttachToTrace.
			HashSet<string> hashProps = new HashSet<string>();
			HashSet<string> hashPropsBase = base.GetUntemplatedProperties();
			if ( hashPropsBase != null )
				foreach ( string str in hashPropsBase )
					hashProps.Add( str );

			// "AttachToTrace" is available for connectors.

			hashProps.Add( "AttachToTrace" );

			return hashProps;
		}
		//  ------------------------------------------------------------------------
		public McConnectorObj2 GetNearestConnector( Point3d ptTest, McDynPropObject2 objTest )
		{
			// Returns null when no connector child exists or none passes the connection test; when
			// objTest is null, that test is skipped.
			List<McObjectId> arrChild = DbEntity.ChildrenIds;
			double fMin = Double.MaxValue;
			McConnectorObj2 objRes = null;
			for ( int i = 0; i < arrChild.Count; i++ )
			{
				McConnectorObj2 objChild = arrChild[ i ].GetObject() as McConnectorObj2;
				if ( objChild != null )
				{
					if ( null != objTest && !IsEnableConnectionTo( objChild, objTest ) )
						continue;
					// Squared lengths put the connectors in the same order as true distances,
					// without taking square roots.
					double fTemp = ( objChild.ucsOrigin - ptTest ).LengthSqrd;
					if ( fTemp.FLE( fMin ) )
					{
						objRes = objChild;
						fMin = fTemp;
					}
				}
			}
			return objRes;
		}
		//  ------------------------------------------------------------------------
		public override void OnPersistentReactor( McDbObject ent, bool Erased )
		{
			if ( ent == null )
				return;

			// The reactor only acts for the entity that the geometry parameter references.
			if ( ent.ID == m_geomParam.ID )
			{
				McDbEntity objEnt = Main.Id2DbEnity(m_geomParam.ID);
				if ( objEnt == null )
					return;

				bool isMod = false;

				// Init and insertion points

				// change the Data to get the top point of geometry
				// This is the data for the 'point in curve' (from geom.par)
				long parData = m_geomParam.Data;    // save param data

				if ( parData != 1 )
					m_geomParam.Data = 1;
				Point3d parPnt = objEnt.GetPointAtParam( m_geomParam );
				if ( parData != 1 )
					m_geomParam.Data = parData;    // restore param data

				// Compare trace top point with tracing point
				if ( !ucsOrigin.IsEqualTo( parPnt, Main.tol ) )
				{
					ucsOrigin = parPnt;
					isMod = true;
				}


				// For parallel the direction vector must be calculated using the opposite trace chapter
				Main.GeomDirectionModes parDir = (Main.GeomDirectionModes) m_geomParam.Data;
				Vector3d direction = Main.GetGeomParamDirection( m_geomParam.GetGeometry(), parPnt, parDir );
				// For parallel modes on a trace, X follows the trace tangent and Y the
				// perpendicular to it; the backward mode flips both.
				if ( objEnt.Entity is McTraceObj2 && ( Main.GeomDirectionModes.Parallel_Forward == parDir || Main.GeomDirectionModes.Parallel_Backward == parDir ) )
				{
					McTraceObj2 objTrace = objEnt.Entity as McTraceObj2;
					Vector3d vecTangent = Vector3d.Identity;
					if ( objTrace.Trace.GetFirstDeriv( parPnt, ref vecTangent ) )
					{
						Vector3d vecAttachTrace = vecTangent.GetPerpendicularVector();
						if ( Main.GeomDirectionModes.Parallel_Backward == parDir )
						{
							vecTangent = -vecTangent;
							vecAttachTrace = -vecAttachTrace;
						}
						ucsX = vecTangent.GetNormal();
						ucsY = vecAttachTrace.GetNormal();
					}

					UpdateAttachTracePosition( objTrace );

					isMod = true;
				}
				else
				{
					// Otherwise X takes the parameter direction and Y is X turned 90° about the
					// old normal, so the frame keeps its plane.
					Vector3d vecNormal = ucsX.CrossProduct( ucsY );
					ucsX = direction.GetNormal();
					ucsY = ucsX.RotateBy( Util.A2R( 90 ), vecNormal );

					isMod = true;
				}

				if ( isMod )
					DbEntity.Update();
			}
		}
		#region  Attributes
		/// <summary>
		/// The equipment frame that GetECS maps the template graphics onto.
		/// </summary>
		protected Point3d m_ucsOrigin; // equipment/connector position point
		protected Vector3d m_ucsX; // equipment/connector direction vector
		protected Vector3d m_ucsY; // planned for equipments

		/// <summary>
		/// Template graphics in the local frame anchored at m_ptInsert; they are serialized and
		/// redrawn by OnDraw.
		/// </summary>
		private List<EntityGeometry> m_arrGraphics = new List<EntityGeometry>(); // geometry2d organization for 2d graphics

		protected Point3d m_ptInsert; // insertion point
		/// <summary>
		/// Reference to the host entity and parameter used by OnPersistentReactor.
		/// </summary>
		protected McGeomParam m_geomParam; // insertion param

		protected string m_sTraceTemplateName;
		/// <summary>
		/// A value of 0 means no trace template, and the name is cleared in that case.
		/// </summary>
		protected long m_uidTraceTemplate;
		#endregion

		#region Public
		[Browsable( false )]
		public Point3d ucsOrigin
		{
			get { return m_ucsOrigin; }
			set
			{
				// A change within Main.tol is ignored, so the setter neither opens the object for
				// change nor flags a rebuild.
				if ( m_ucsOrigin.IsEqualTo( value, Main.tol ) )
					return;

				if ( !TryModify() )
					return;

				m_ucsOrigin = value;

				// Flags the object for rebuild after the frame moves; the ucsX and ucsY setters do
				// the same.
				m_ObjectNetState |= TsdObjectNetStates.MASK_REBUILD;
			}
		}

		[Browsable( false )]
		public Vector3d ucsX
		{
			get { return m_ucsX; }
			set
			{
				if ( m_ucsX.IsEqualTo( value, Main.tol ) )
					return;

				if ( !TryModify() )
					return;

				m_ucsX = value;

				m_ObjectNetState |= TsdObjectNetStates.MASK_REBUILD;
			}
		}

		[Browsable( false )]
		public Vector3d ucsY
		{
			get { return m_ucsY; }
			set
			{
				if ( m_ucsY.IsEqualTo( value, Main.tol ) )
					return;

				if ( !TryModify() )
					return;

				m_ucsY = value;

				m_ObjectNetState |= TsdObjectNetStates.MASK_REBUILD;
			}
		}

		[Browsable( false )]
		public Point3d InsertPoint
		{
			get { return m_ptInsert; }
			set
			{
				// Unlike the frame setters, this one does not flag a rebuild.
				if ( m_ptInsert.IsEqualTo( value, Main.tol ) )
					return;

				if ( !TryModify() )
					return;

				m_ptInsert = value;
			}
		}

		[Browsable( false )]
		public List<EntityGeometry> TemplateGraphics
		{
			get { return m_arrGraphics; }
			set
			{
				if ( !TryModify() )
					return;

				// Stores the given list itself rather than a copy, so later changes the caller
				// makes to that list show up here.
				m_arrGraphics = value;

				m_ObjectNetState |= TsdObjectNetStates.MASK_REBUILD;
			}
		}

		[Browsable( false )]
		public McGeomParam Param
		{
			get { return m_geomParam; }
			set
			{
				// There is no equality check and no rebuild flag; any assignment that passes
				// TryModify replaces the parameter.
				if ( !TryModify() )
					return;

				m_geomParam = value;
			}
		}

		[Browsable( false )]
		public string TraceTemplateName
		{
			get { return m_sTraceTemplateName; }
			set
			{
				if ( value == m_sTraceTemplateName )
					return;

				if ( !TryModify() )
					return;

				m_sTraceTemplateName = value;
			}
		}

		[Browsable( false )]
		public long TraceTemplateUId
		{
			get { return m_uidTraceTemplate; }
			set
			{
				if ( m_uidTraceTemplate == value )
					return;

				if ( !TryModify() )
					return;

				m_uidTraceTemplate = value;

				// A template change flags a marker update rather than a geometry rebuild.
				m_ObjectNetState |= TsdObjectNetStates.MASK_MARKER;
			}
		}
		#endregion

		#region IAreaObject
		// Specifies the outer bound of the area which specifies the scope of command OPD.

		public List<Polyline3d> GetArea()
		{
			// Copies the outlines built by the last OnDraw into a new list.
			List<Polyline3d> arr3dPl = new List<Polyline3d>();
			IEnumerator<Polyline3d> eu = Contours.GetEnumerator();
			while ( eu.MoveNext() )
				arr3dPl.Add( eu.Current );
			return arr3dPl;
		}

		public List<McObjectId> GetInsideObjects()
		{
			// Always returns null, so callers get no list of inside objects.
			return null;
		}

		public bool Cut( Polyline3d contour, bool bInside )
		{
			// Always returns false and does no cutting.
			return false;
		}
		#endregion
		#region IPointEntity
		public Point3d GetEntityPoint()
		{
			// The point reported for this entity is the frame origin, not the insertion point.
			return m_ucsOrigin;
		}
		#endregion

	}  
}
