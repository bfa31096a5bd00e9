/*
 * Runs modal test commands that attach 3D assembly constraints (angle, mate, insert) between pairs
 * of entities in the active document, move things around, and check that the solver responds. For
 * each pair test, entities are looked up by handle and their transforms are recorded. The
 * constraint is created through a scripted command unless a block reference is involved. The test
 * then disturbs entity 1, changes the constraint value, fixes each side in turn, and compares
 * transforms before and after. Cleanup restores or erases the constraints, moves both entities
 * back, and colors a marker object green or red. The block-constraint tests instead run in three
 * phases, and each phase re-issues the same command with the next phase number.
 */
using System;
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Mc3D;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Action3D;
using Mc3dService = Pelvira.Mc3D.Service;

namespace Action3D {
	/// <summary>
	/// Has no fields, so every command works only on objects found by handle in the active
	/// document, and no state carries over between runs except what the document itself keeps.
	/// </summary>
	class Constraints3d {

		/// <summary>
		/// Resolves the id to a database entity and hands it to the object overload, which paints
		/// it to show one test item's outcome.
		/// </summary>
		public void
		SetColor(bool bOk, McObjectId id) {
			SetColor(bOk, id.GetObjectOfType<McDbEntity>());
		}

		/// <summary>
		/// Accepts either a database entity or a wrapper entity and falls back to the wrapper's
		/// DbEntity when the first cast fails; if neither cast works it returns without changing
		/// anything.
		/// </summary>
		public void
		SetColor(bool bOk, McObject obj) {
			McDbEntity ent = null;
			try {
				// A failed cast is swallowed on purpose so that the McEntity fallback below gets
				// its turn.
				ent = obj.Cast<McDbEntity>();
			} catch { }

			if(ent == null) {
				McEntity mcEnt = null;
				try {
					mcEnt = obj.Cast<McEntity>();
				} catch { }
				if(mcEnt == null) {
					return;
				}
				ent = mcEnt.DbEntity;
			}
			// Pure green (0,255,0) marks a pass and red marks a failure; Update makes the new
			// color take effect.
			ent.Color = (bOk ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red);
			ent.Update();
		}

		/// <summary>
		/// Returns the placement used to detect motion. A null entity gives identity, a block
		/// reference gives its Tfm, and any other entity gives its ECS if GetECS succeeds, or
		/// identity otherwise. An entity that falls through to identity every time would always
		/// compare as unmoved in the checks below.
		/// </summary>
		Matrix3d
		GetObjectTfm(McEntity ent) {
			if(ent == null) {
				return Matrix3d.Identity;
			}
			if(ent is McBlockRef) {
				return ( (McBlockRef)ent ).Tfm;
			}
			Matrix3d tfm;
			if(ent.GetECS(out tfm)) {
				return tfm;
			}
			return Matrix3d.Identity;
		}

		/// <summary>
		/// For each item, creates a 3D angle constraint between two references, or reuses an
		/// existing one when a block reference is involved. It rotates entity 1, sets the angle to
		/// 40° and then 80°, and sets the value to 100.0, with one side fixed for the last two.
		/// Each step checks that the expected side moves or stays.
		/// </summary>
		[CommandMethod("test_3dAngle", CommandFlags.Modal)]
		public bool
		test_a3dm_3dAngle() {

			TestItem_3dMate[] TestItems = null;

			// Arguments are: handle of entity 1, its gsm number, its reference type, the same
			// three for entity 2, and the handle of the object colored with the item's result.
			TestItems = new TestItem_3dMate[] 
				{
				new TestItem_3dMate(1376, 13, TestItem_3dMate.Type.Plane, 1480, 17, TestItem_3dMate.Type.Plane, 2210),
				new TestItem_3dMate(1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Plane, 2301),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305),
				new TestItem_3dMate(1376, 22, TestItem_3dMate.Type.Line,  1480, 38, TestItem_3dMate.Type.Line, 2336),
				new TestItem_3dMate(1643, 22, TestItem_3dMate.Type.Line,  1778, 10, TestItem_3dMate.Type.Line, 2340),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Line,  2036, 10, TestItem_3dMate.Type.Line, 2344),
				new TestItem_3dMate(1376, 13, TestItem_3dMate.Type.Plane, 1480, 38, TestItem_3dMate.Type.Line, 2392),
				new TestItem_3dMate(1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Line, 2396),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Line, 2400),
				new TestItem_3dMate(2844, 5,  TestItem_3dMate.Type.Plane, 2857, 17, TestItem_3dMate.Type.Plane, 3421),
				new TestItem_3dMate(2936, 9,  TestItem_3dMate.Type.Plane, 3097, 15, TestItem_3dMate.Type.Plane, 3434),
				new TestItem_3dMate(3038, 17, TestItem_3dMate.Type.Plane, 3138, 15, TestItem_3dMate.Type.Plane, 3447),
				new TestItem_3dMate(3207, 15, TestItem_3dMate.Type.Plane, 3275, 15, TestItem_3dMate.Type.Plane, 3460),
				};

			// Overall result, ANDed with each item's bOk, so a single failing item makes the whole
			// command fail.
			bool bCommon = true;
			for(int i = 0; i < TestItems.Length; ++i) {
				bool bOk = true;
				McObjectId SOLfR = McObjectId.Null;
				McEntity Ent1 = null;
				McEntity Ent2 = null;

				Matrix3d ent1_matrix_before = Matrix3d.Identity;
				Matrix3d ent2_matrix_before = Matrix3d.Identity;

				Matrix3d ent1_matrix_after = Matrix3d.Identity;
				Matrix3d ent2_matrix_after = Matrix3d.Identity;
				
				// Snapshots taken before any change; the cleanup at the end of the loop uses them
				// to put both entities back, even when the try block failed partway.
				Matrix3d ent1_matrix_before_changing = Matrix3d.Identity;
				Matrix3d ent2_matrix_before_changing = Matrix3d.Identity;

				IMc3dConstraintApplicable constraintApp = null;

				// True when either entity is a block reference. In that case no constraint is
				// created, and cleanup restores the original value instead of erasing the
				// constraints.
				bool bFromBlock = false;
				// Holds the first constraint's original value so the block case can restore it
				// afterwards.
				double dDistance = 0;

				try {
					TestItem_3dMate test_item = TestItems[i];
					// The marker is resolved in the active document's ID space, while the two
					// entities are resolved by handle alone.
					SOLfR = McObjectId.FromHandle(test_item.mSolfR, McDocumentsManager.GetActiveDoc().ID);

					McObjectId ent1id = McObjectId.FromHandle(test_item.mhEnt1);
					Ent1 = ent1id.GetObjectOfType<McEntity>();
					ent1_matrix_before = GetObjectTfm(Ent1);

					McObjectId ent2id = McObjectId.FromHandle(test_item.mhEnt2);
					Ent2 = ent2id.GetObjectOfType<McEntity>();
					ent2_matrix_before = GetObjectTfm(Ent2);

					ent1_matrix_before_changing = ent1_matrix_before;
					ent2_matrix_before_changing = ent2_matrix_before;

					// The constraint holder is entity 1 as a solid, or else as a block reference.
					// If it is neither, the thrown exception lands in the catch and the item
					// fails.
					constraintApp = Ent1.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApp == null) {
						constraintApp = (IMc3dConstraintApplicable)Ent1.ID.GetObjectOfType<McBlockRef>();
						if(constraintApp == null) {
							throw new NullReferenceException();
						}
						bFromBlock = true;
					}
					if(Ent2 is McBlockRef) {
						bFromBlock = true;
					}
					// Builds the scripted input for the angle command: a cmdid per reference
					// (Plane gives 1, Line gives 2), then obj=handle,gsm=number for each
					// reference, then num=0. For the first item this gives " cmdid=1
					// obj=1376,gsm=13 cmdid=1 obj=1480,gsm=17 num=0". Cmd starts as null, which C#
					// concatenation treats as empty.
					if(bFromBlock == false) {
						string Cmd = null;
						if(test_item.mType_1 == TestItem_3dMate.Type.Plane) {
							Cmd += " cmdid=1";
						}
						if(test_item.mType_1 == TestItem_3dMate.Type.Line) {
							Cmd += " cmdid=2";
						}
						Cmd += " obj=" + test_item.mhEnt1.ToString() + ",gsm=" + test_item.mGSM1.ToString();
						if(test_item.mType_2 == TestItem_3dMate.Type.Plane) {
							Cmd += " cmdid=1";
						}
						if(test_item.mType_2 == TestItem_3dMate.Type.Line) {
							Cmd += " cmdid=2";
						}
						Cmd += " obj=" + test_item.mhEnt2.ToString() + ",gsm=" + test_item.mGSM2.ToString() + " num=0";
						McContext.TestExecuteCommand("3dangle", Cmd);
						// Updating here lets the new constraint exist and be solved before its
						// list is read.
						McObjectManager.UpdateAll();
					}

					// Restriction which links objects
					var cons = constraintApp.GetAttached3dConstraints();
					// With no attached constraint the item fails, but the cleanup after the try
					// still runs.
					if(cons == null || cons.Count == 0) {
						bOk = false;
					}

					else {
						dDistance = cons[0].Value;

						ent2_matrix_before = GetObjectTfm(Ent2);

						// Rotates entity 1 by π/4 about the (1,1,1) axis through its own
						// transformed origin. HistoryItem entities are moved with
						// TransformDependent; others get a plain database transform.
						Matrix3d axisMatrix = Matrix3d.Rotation(Math.PI / 4, new Vector3d(1, 1, 1), Point3d.Origin.TransformBy(ent1_matrix_before));
						HistoryItem item = Ent1 as HistoryItem;
						if(item != null) {
							item.TransformDependent(axisMatrix);
						} else {
							Ent1.DbEntity.Transform(axisMatrix);
						}
						McObjectManager.UpdateAll();

						ent2_matrix_after = GetObjectTfm(Ent2);

						// A constrained partner must follow the rotation, so an unchanged
						// transform for entity 2 (within Tol3d) counts as a failure.
						if(ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}
						ent2_matrix_before = ent2_matrix_after;

						ent1_matrix_before = GetObjectTfm(Ent1);
						// The angle is set in radians: 40 × π / 180 ≈ 0.698. After the update at
						// least one of the two entities has to move.
						cons[0].Value = 40.0 * Math.PI / 180.0;
						McObjectManager.UpdateAll();
						ent1_matrix_after = GetObjectTfm(Ent1);
						ent2_matrix_after = GetObjectTfm(Ent2);

						if(ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) &&
						   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}

						// With entity 1 fixed and the angle set to 80°, entity 1 must keep its
						// transform and entity 2 must change. Either violation fails the item. The
						// fixed flag is cleared afterwards so later steps are not affected.
						Mc3dSolid iBaseSol1 = Ent1 as Mc3dSolid;
						if(iBaseSol1 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol1.IsFixed = true;
							cons[0].Value = 80.0 * Math.PI / 180.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) ||
							   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol1.IsFixed = false;
						}

						// The mirror check: entity 2 is fixed, so only entity 1 may move when the
						// value is set to 100.0.
						Mc3dSolid iBaseSol2 = Ent2 as Mc3dSolid;
						if(iBaseSol2 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol2.IsFixed = true;
							cons[0].Value = 100.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d) ||
							   ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol2.IsFixed = false;
						}
					}
				}
				catch {
					// Any exception in the steps above fails the item. Cleanup and coloring below
					// still happen.
					bOk = false;
				}

				// The constraint list is fetched again here. Block cases get their saved value
				// back; otherwise every attached constraint is erased so the next item starts
				// without leftovers.
				if(constraintApp != null) {
					var cons = constraintApp.GetAttached3dConstraints();
					if(bFromBlock) {
						if(cons != null && cons.Count > 0) {
							cons[0].Value = dDistance;
						}
					} else {
						foreach(Mc3dConstraint con in cons) {
							con.DbObject.Erase();
						}
					}
				}

				if(Ent1 != null) {
					ent1_matrix_after = GetObjectTfm(Ent1);
					// The correction is built from the inverse of the current transform and the
					// snapshot taken before any change. Applying it undoes the net motion this
					// item caused, using the same HistoryItem/plain split as the rotation.
					Matrix3d tr = ent1_matrix_after.Inverse().PreMultiplyBy(ent1_matrix_before_changing);
					HistoryItem item = Ent1 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent1.DbEntity.Transform(tr);
					}
				}
				if(Ent2 != null) {
					ent2_matrix_after = GetObjectTfm(Ent2);
					Matrix3d tr = ent2_matrix_after.Inverse().PreMultiplyBy(ent2_matrix_before_changing);
					HistoryItem item = Ent2 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent2.DbEntity.Transform(tr);
					}
				}


				// Updates the document before coloring, so the restored placements and the
				// pass/fail color show together.
				McObjectManager.UpdateAll();
				SetColor(bOk, SOLfR);
				bCommon &= bOk;
			}


			// Reports the combined result to the shared test harness and also returns it.
			Common.SetTestResult(bCommon);
			return bCommon;
		}



		/// <summary>
		/// Same flow as the angle test, with three differences: Point references are allowed
		/// (cmdid=3), entity 1 is disturbed with a scripted 3dmove, and the constraint values 40,
		/// 80 and 100 are used as given.
		/// </summary>
		[CommandMethod("test_3dMate", CommandFlags.Modal)]
		public bool
		test_a3dm_3dMate() {

			TestItem_3dMate[] MatesTestItems = null;

			// Items are grouped by reference kinds. The last four use other handles and markers.
			MatesTestItems = new TestItem_3dMate[] 
				{
				//------  Plane/Plane
				new TestItem_3dMate(1376, 13, TestItem_3dMate.Type.Plane, 1480, 17, TestItem_3dMate.Type.Plane, 2210),
				new TestItem_3dMate(1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Plane, 2301),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305),
				//------  Line/Line
				new TestItem_3dMate(1376, 22, TestItem_3dMate.Type.Line,  1480, 38, TestItem_3dMate.Type.Line, 2336),
				new TestItem_3dMate(1643, 22, TestItem_3dMate.Type.Line,  1778, 10, TestItem_3dMate.Type.Line, 2340),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Line,  2036, 10, TestItem_3dMate.Type.Line, 2344),
				//------  Point/Point
				new TestItem_3dMate(1376, 27, TestItem_3dMate.Type.Point, 1480, 11, TestItem_3dMate.Type.Point, 2350),
				new TestItem_3dMate(1643, 19, TestItem_3dMate.Type.Point, 1778, 10, TestItem_3dMate.Type.Point, 2354),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Point, 2036, 10, TestItem_3dMate.Type.Point, 2358),
				//------  Point/Line
				new TestItem_3dMate(1376, 27, TestItem_3dMate.Type.Point, 1480, 38, TestItem_3dMate.Type.Line, 2364),
				new TestItem_3dMate(1643, 27, TestItem_3dMate.Type.Point, 1778, 10, TestItem_3dMate.Type.Line, 2368),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Point, 2036, 10, TestItem_3dMate.Type.Line, 2372),
				//------  Plane/Point
				new TestItem_3dMate(1376, 13, TestItem_3dMate.Type.Plane, 1480, 19, TestItem_3dMate.Type.Point, 2378),
				new TestItem_3dMate(1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Point, 2382),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Point, 2386),
				//------  Plane/Line
				new TestItem_3dMate(1376, 13, TestItem_3dMate.Type.Plane, 1480, 38, TestItem_3dMate.Type.Line, 2392),
				new TestItem_3dMate(1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Line, 2396),
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Line, 2400),
				//-------------------------------------------------------------
				new TestItem_3dMate(2844, 5,  TestItem_3dMate.Type.Plane, 2857, 17, TestItem_3dMate.Type.Plane, 3421),
				new TestItem_3dMate(3484, 9,  TestItem_3dMate.Type.Plane, 3486, 5,  TestItem_3dMate.Type.Plane, 3434),
				new TestItem_3dMate(3571, 17, TestItem_3dMate.Type.Plane, 3487, 5,  TestItem_3dMate.Type.Plane, 3447),
				new TestItem_3dMate(3488, 5,  TestItem_3dMate.Type.Plane, 3489, 33, TestItem_3dMate.Type.Plane, 3460),
				//-------------------------------------------------------------
				};

			bool bCommon = true;
			for(int i = 0; i < MatesTestItems.Length; ++i) {
				bool bOk = true;
				McObjectId SOLfR = McObjectId.Null;
				McEntity Ent1 = null;
				McEntity Ent2 = null;

				Matrix3d ent1_matrix_before = Matrix3d.Identity;
				Matrix3d ent2_matrix_before = Matrix3d.Identity;

				Matrix3d ent1_matrix_after = Matrix3d.Identity;
				Matrix3d ent2_matrix_after = Matrix3d.Identity;

				Matrix3d ent1_matrix_before_changing = Matrix3d.Identity;
				Matrix3d ent2_matrix_before_changing = Matrix3d.Identity;

				IMc3dConstraintApplicable constraintApp = null;

				bool bFromBlock = false;
				double dDistance = 0;

				try {
					TestItem_3dMate test_item = MatesTestItems[i];
					SOLfR = McObjectId.FromHandle(test_item.mSolfR, McDocumentsManager.GetActiveDoc().ID);

					McObjectId ent1id = McObjectId.FromHandle(test_item.mhEnt1);
					Ent1 = ent1id.GetObjectOfType<McEntity>();
					ent1_matrix_before = GetObjectTfm(Ent1);

					McObjectId ent2id = McObjectId.FromHandle(test_item.mhEnt2);
					Ent2 = ent2id.GetObjectOfType<McEntity>();
					ent2_matrix_before = GetObjectTfm( Ent2);

					ent1_matrix_before_changing = ent1_matrix_before;
					ent2_matrix_before_changing = ent2_matrix_before;


					constraintApp = Ent1.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApp == null) {
						constraintApp = (IMc3dConstraintApplicable)Ent1.ID.GetObjectOfType<McBlockRef>();
						if(constraintApp == null) {
							throw new NullReferenceException();
						}
						bFromBlock = true;
					}
					if(Ent2 is McBlockRef) {
						bFromBlock = true;
					}
					if(bFromBlock == false) {
						string Cmd = null;
						if(test_item.mType_1 == TestItem_3dMate.Type.Plane) {
							Cmd += " cmdid=1";
						}
						if(test_item.mType_1 == TestItem_3dMate.Type.Line) {
							Cmd += " cmdid=2";
						}
						if(test_item.mType_1 == TestItem_3dMate.Type.Point) {
							Cmd += " cmdid=3";
						}
						Cmd += " obj=" + test_item.mhEnt1.ToString() + ",gsm=" + test_item.mGSM1.ToString();
						if(test_item.mType_2 == TestItem_3dMate.Type.Plane) {
							Cmd += " cmdid=1";
						}
						if(test_item.mType_2 == TestItem_3dMate.Type.Line) {
							Cmd += " cmdid=2";
						}
						if(test_item.mType_2 == TestItem_3dMate.Type.Point) {
							Cmd += " cmdid=3";
						}
						Cmd += " obj=" + test_item.mhEnt2.ToString() + ",gsm=" + test_item.mGSM2.ToString() + " num=0";
						McContext.TestExecuteCommand("3dmate", Cmd);
					}
					// Unlike the angle test, this update runs even when no command was issued.
					McObjectManager.UpdateAll();

					// The constraint holder is looked up again after the command and update;
					// bFromBlock keeps the value decided above.
					constraintApp = Ent1.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApp == null) {
						constraintApp = (IMc3dConstraintApplicable)Ent1.ID.GetObjectOfType<McBlockRef>();
						if(constraintApp == null) {
							throw new NullReferenceException();
						}
					}
					// Restriction which links objects
					var cons = constraintApp.GetAttached3dConstraints();
					if(cons == null || cons.Count == 0) {
						bOk = false;
					}

					else {
						dDistance = cons[0].Value;

						ent2_matrix_before = GetObjectTfm(Ent2);
						// Scripted move of entity 1: objset names entity 1, followed by two
						// further obj handles, 2200 and 2201, and an empty opt answer.
						string Cmd = " objset=" + test_item.mhEnt1.ToString() + " obj=" + (2200).ToString() + " obj=" + (2201).ToString() + " opt=";
						McContext.TestExecuteCommand("3dmove", Cmd);
						McObjectManager.UpdateAll();
						ent2_matrix_after = GetObjectTfm(Ent2);
						// The mate must drag entity 2 along, so an unchanged entity 2 fails the
						// item.
						if(ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}
						ent2_matrix_before = ent2_matrix_after;

						ent1_matrix_before = GetObjectTfm(Ent1);
						cons[0].Value = 40.0;
						McObjectManager.UpdateAll();
						ent1_matrix_after = GetObjectTfm(Ent1);
						ent2_matrix_after = GetObjectTfm(Ent2);

						if(ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) &&
						   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}

						// The fixed-side checks look up the solid through the entity's ID rather
						// than with a direct cast, but the rules are the same as in the angle
						// test.
						Mc3dSolid iBaseSol1 = Ent1.ID.GetObjectOfType<Mc3dSolid>();
						if(iBaseSol1 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol1.IsFixed = true;
							cons[0].Value = 80.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) ||
							   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol1.IsFixed = false;
						}

						Mc3dSolid iBaseSol2 = Ent2.ID.GetObjectOfType<Mc3dSolid>();
						if(iBaseSol2 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol2.IsFixed = true;
							cons[0].Value = 100.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d) ||
							   ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol2.IsFixed = false;
						}
					}

				} catch {
					bOk = false;
				}
				{
					// Same cleanup as the angle test: restore the saved value for block cases, or
					// erase all attached constraints otherwise.
					if(constraintApp != null) {
						var cons = constraintApp.GetAttached3dConstraints();
						if(bFromBlock) {
							if(cons != null && cons.Count > 0) {
								cons[0].Value = dDistance;
							}
						} else {
							foreach(Mc3dConstraint con in cons) {
								con.DbObject.Erase();
							}
						}
					}
				}
	
				if(Ent1 != null) {
					ent1_matrix_after = GetObjectTfm(Ent1);
					// Moves entity 1 back to its transform from before the item started.
					Matrix3d tr = ent1_matrix_after.Inverse().PreMultiplyBy(ent1_matrix_before_changing);
					HistoryItem item = Ent1 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent1.DbEntity.Transform(tr);
					}
				}
				if(Ent2 != null) {
					ent2_matrix_after = GetObjectTfm(Ent2);
					Matrix3d tr = ent2_matrix_after.Inverse().PreMultiplyBy(ent2_matrix_before_changing);
					HistoryItem item = Ent2 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent2.DbEntity.Transform(tr);
					}
				}
				McObjectManager.UpdateAll();
				SetColor(bOk, SOLfR);
				bCommon &= bOk;
			}


			Common.SetTestResult(bCommon);
			return bCommon;
		}

		/// <summary>
		/// Wraps one entity into a new block named "block" + cycle number + command index. For
		/// example, cycle 3 of index 5 gives "block35". The shown callers use single-digit indexes,
		/// so names stay distinct across items and commands. Returns false if CreateBlock returns
		/// null (after logging the name) or throws.
		/// </summary>
		public bool CreateBlockConstraints( McObjectId idEnt1 ,int iCycleNumber, int iCommandIndex ) {

			McDocument doc = McDocument.ActiveDocument;
			List<McObjectId> lIds = new List<McObjectId>();

			try {
				lIds.Add(idEnt1);

				Point3d point = Point3d.Origin;
				string blockName = "block" + iCycleNumber.ToString() + iCommandIndex.ToString();

				var blkRecord = doc.CreateBlock(lIds,
															   blockName,
															   true, // blockExplodable
															   point,
															   true);
				if(blkRecord == null) {
					McContext.DebugOutputMessage("failed to create block named \"" + blockName + "\"", McContext.DebugMessageTypeEnum.Error);
					return false;
				}

			} catch {
				 return false;
			}

			return true;
		}

		/// <summary>
		/// Phase-3 check. The entity found by handle must carry at least one attached constraint,
		/// and every one of them must have status Ok. The entity itself, not a separate marker, is
		/// colored with the outcome.
		/// </summary>
		public bool CheckBlockConstraints( long mhEnt2 ) {

			bool bOk = true;

			McObjectId idEnt2 = McObjectId.FromHandle( mhEnt2);

			var constraints = (idEnt2.GetObjectOfType<McEntity>().ID.GetObjectOfType<McEntity>() as IMc3dConstraintApplicable).GetAttached3dConstraints();
			if( constraints.Count == 0 ) {
				bOk = false;
			}
			else {
				foreach ( var cons in constraints) {
					if ( cons.Status != HistoryItemStatus.Ok ) {
						bOk = false;
					}
				}
			}
			SetColor( bOk, idEnt2 );
			return bOk;
		}

		/// <summary>
		/// Scans the block references of docWhere and returns the first whose block document has
		/// the same ID as blkDoc, or null if none does.
		/// </summary>
		private McBlockRef
		FindBlkRef(McDocument docWhere, McDocument blkDoc) {
			var filter = new ObjectFilter();
			filter.AddDoc(docWhere);
			filter.AddType(McBlockRef.TypeID);

			foreach ( var id in filter.GetObjects()) {
				var iBlkRef = id.GetObjectOfType<McBlockRef>();
				if ( iBlkRef !=null && iBlkRef.BlockDocument.ID == blkDoc.ID) {
					return iBlkRef;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the block made in phase 1 by rebuilding its name from the same cycle number and
		/// command index, and locates a reference to it in the active document. It adds that
		/// reference to the selection so a later explode acts on it. A missing block document
		/// returns false. A missing reference makes blkRef.ID throw, which the catch turns into
		/// false.
		/// </summary>
		public bool
		UnblockConstraints( int iCycleNumber, int iCommandIndex) {
			bool bOk = true;
			McDocument doc = McDocument.ActiveDocument;
			try {
				// load created block to the current document
				string blockName = "block" + iCycleNumber.ToString() + iCommandIndex.ToString();
				McDocument blkDoc = McDocument.GetDocument(doc.GetBlock(blockName));
				if(blkDoc == null) {
					bOk = false;
					return bOk;
				}

				McBlockRef blkRef = FindBlkRef(doc, blkDoc);

				var selectionSet = McObjectManager.SelectionSet;
				selectionSet.AddToSelection(blkRef.ID);

			} catch {
				bOk = false;
			}

			return bOk;
		}

		/// <summary>
		/// BlockMate, BlockAngle  and BlockTangent, BlockInsert, BlockSymmetry
		/// </summary>
		private bool
		BlockConstraintsControl( TestItem_3dBlockConstraint[] testItems, string commandName, int iCommandIndex) {

			// bOk is shared across items and never reset, so after the first failure every later
			// item also folds false into bCommon.
			bool bOk = true;


			bool bCommon = true;
			TestItem_3dBlockConstraint test_item = null;

			List<Mc3dConstraint> cons = null;


			InputJig iJig = new InputJig();
			int iPhase = 0;
			// The phase comes from user input, or from the number appended when this method
			// re-issues the command. Values other than 1, 2 or 3 do nothing and return true.
			iJig.GetIntNumber("Enter phase number", out iPhase);

			// Create Block Constraints
			if ( iPhase == 1) {
				// Phase 1: each item's entity 1 must already carry constraints before it is
				// wrapped into a block. After all items, the model is rebuilt and the same command
				// is queued with phase 2.
				for(int i = 0; i < testItems.Length; ++i) {
					test_item = testItems[i];
					
					McObjectId ent1id = McObjectId.FromHandle(test_item.mhEnt1);
					// Resolves the handle to an entity, then to an entity again by its ID, and
					// reads the constraints through the constraint interface.
					cons = (ent1id.GetObjectOfType<McEntity>().ID.GetObjectOfType<McEntity>() as IMc3dConstraintApplicable).GetAttached3dConstraints();
					if(cons == null || cons.Count == 0) {
						bOk = false;
					}
					else {
						if ( CreateBlockConstraints( ent1id, i, iCommandIndex) == false) {
							bOk = false;
						}

					}
					// Restoring and clearing the service's constraint data happens after every
					// item, whether it passed or not.
					Mc3dService.Restore3dConstraints();
					Mc3dService.Clear3dConstraintsData();

					bCommon &= bOk;
				}
				McContext.ExecuteCommand("3DREBUILD");
				// The loop variable i becomes the cycle number, so phases 2 and 3 must walk the
				// same array in the same order to rebuild matching block names.
				McContext.ExecuteCommand(commandName + " 2");

			} else if ( iPhase == 2) {
				// Phase 2: selects the reference of each block created in phase 1. The explode
				// command then acts on that selection, and phase 3 is queued.
				for(int i = 0; i < testItems.Length; ++i) {
					test_item = testItems[i];
					if( UnblockConstraints( i, iCommandIndex) == false) {
						bOk = false;
					}
					bCommon &= bOk;
				}
				McContext.ExecuteCommand("explode");
				McContext.ExecuteCommand(commandName + " 3");
			
			} else if ( iPhase == 3) {
				// Phase 3: after the explode, each item's entity 2 must still have valid
				// constraints.
				for(int i = 0; i < testItems.Length; ++i) {
					test_item = testItems[i];
					if( CheckBlockConstraints( test_item.mhEnt2) == false) {
						bOk = false;
					}
					bCommon &= bOk;
				}
			}


			// Only the items processed in the current phase contribute to this result.
			return bCommon;
		}


		/// <summary>
		/// Pairs are (entity placed into a block in phase 1, entity whose constraints are checked
		/// in phase 3). Index 5 keeps this command's block names apart from the other block tests.
		/// </summary>
		[CommandMethod("test_3dBlockMate", CommandFlags.Modal)]
		public bool
		test_a3dm_3dBlockMate() {

			TestItem_3dBlockConstraint[] BlMatesTestItems = null;

			BlMatesTestItems = new TestItem_3dBlockConstraint[] 
				{
				new TestItem_3dBlockConstraint( 4915, 4133),
				new TestItem_3dBlockConstraint( 4719, 4951),
				new TestItem_3dBlockConstraint( 4817, 4987),
				new TestItem_3dBlockConstraint( 4573, 4921),
				new TestItem_3dBlockConstraint( 4725, 4957),
				new TestItem_3dBlockConstraint( 4823, 4993),
				new TestItem_3dBlockConstraint( 21308, 21036),
				new TestItem_3dBlockConstraint( 21168, 21374),
				new TestItem_3dBlockConstraint( 21238, 21440),
				new TestItem_3dBlockConstraint( 21102, 21692),
				new TestItem_3dBlockConstraint( 21172, 21758),
				new TestItem_3dBlockConstraint( 21242, 21824),
				new TestItem_3dBlockConstraint( 19276, 19946),
				new TestItem_3dBlockConstraint( 35562, 19536),
				new TestItem_3dBlockConstraint( 19602, 19606),
				new TestItem_3dBlockConstraint( 20036, 19799),
				new TestItem_3dBlockConstraint( 20166, 20294),
				new TestItem_3dBlockConstraint( 20422, 20566),
				new TestItem_3dBlockConstraint( 20488, 20492),
				new TestItem_3dBlockConstraint( 22319, 22385),
				new TestItem_3dBlockConstraint( 22517, 22513),
				new TestItem_3dBlockConstraint( 22660, 22726),
				new TestItem_3dBlockConstraint( 22854, 22858),
				new TestItem_3dBlockConstraint( 5254, 35692),
				new TestItem_3dBlockConstraint( 5256, 35903),
				new TestItem_3dBlockConstraint( 5258, 5259),
				new TestItem_3dBlockConstraint( 23004, 23070),
				new TestItem_3dBlockConstraint( 5262, 5263),
				new TestItem_3dBlockConstraint( 35167, 35173),
				new TestItem_3dBlockConstraint( 35178, 35176),
				new TestItem_3dBlockConstraint( 35182, 35181),
				new TestItem_3dBlockConstraint( 35187, 35189),
				new TestItem_3dBlockConstraint( 35193, 35195),
				new TestItem_3dBlockConstraint( 35198, 35199),
				new TestItem_3dBlockConstraint( 35206, 35207),
				new TestItem_3dBlockConstraint( 35213, 35214),
				new TestItem_3dBlockConstraint( 35221, 35222),
				new TestItem_3dBlockConstraint( 35230, 35229),
				new TestItem_3dBlockConstraint( 35244, 35235),
				new TestItem_3dBlockConstraint( 35239, 35246),
				new TestItem_3dBlockConstraint( 35258, 35249),
				new TestItem_3dBlockConstraint( 35253, 35260),
				new TestItem_3dBlockConstraint( 35264, 35265),
				new TestItem_3dBlockConstraint( 35317, 35322),
				new TestItem_3dBlockConstraint( 35273, 35271),
				new TestItem_3dBlockConstraint( 35276, 35277),
				new TestItem_3dBlockConstraint( 35284, 35286),
				new TestItem_3dBlockConstraint( 35289, 35290),
				new TestItem_3dBlockConstraint( 35296, 35297),
				new TestItem_3dBlockConstraint( 35304, 35305),
				new TestItem_3dBlockConstraint( 35311, 35312),
				new TestItem_3dBlockConstraint( 35327, 35325),
				};

			int iCommandIndex = 5;
			// The name BlockConstraintsControl re-issues with the next phase number appended.
			string commandName = "TEST_3dBlockMate";

			bool bOk = BlockConstraintsControl( BlMatesTestItems, commandName, iCommandIndex);

			Common.SetTestResult(bOk);
			return bOk;
		}


		/// <summary>
		/// Same three-phase block test with angle-constraint pairs, using command index 4.
		/// </summary>
		[CommandMethod("test_3dBlockAngle", CommandFlags.Modal)]
		public bool
		test_a3dm_3dBlockAngle() {

			TestItem_3dBlockConstraint[] BlockAngleTestItems = null;

			BlockAngleTestItems = new TestItem_3dBlockConstraint[] 
				{
				new TestItem_3dBlockConstraint( 23160, 23226),
				new TestItem_3dBlockConstraint( 23292, 23358),
				new TestItem_3dBlockConstraint( 23552, 23486),
				new TestItem_3dBlockConstraint( 23681, 23747),
				new TestItem_3dBlockConstraint( 23879, 23813),
				new TestItem_3dBlockConstraint( 25040, 25044),
				new TestItem_3dBlockConstraint( 25312, 25378),
				new TestItem_3dBlockConstraint( 25444, 25510),
				new TestItem_3dBlockConstraint( 26098, 26030),
				new TestItem_3dBlockConstraint( 26172, 26166),
				new TestItem_3dBlockConstraint( 26841, 26909),
				new TestItem_3dBlockConstraint( 24069, 24135),
				new TestItem_3dBlockConstraint( 24263, 24267),
				new TestItem_3dBlockConstraint( 24395, 24461),
				new TestItem_3dBlockConstraint( 24527, 24593),
				new TestItem_3dBlockConstraint( 24788, 24784),
				new TestItem_3dBlockConstraint( 25110, 25114),
				new TestItem_3dBlockConstraint( 25180, 25246),
				new TestItem_3dBlockConstraint( 25894, 25962),
				new TestItem_3dBlockConstraint( 26435, 26503),
				new TestItem_3dBlockConstraint( 26571, 26639),
				new TestItem_3dBlockConstraint( 30564, 30495),
				new TestItem_3dBlockConstraint( 30756, 30691),
				new TestItem_3dBlockConstraint( 30884, 30947),
				new TestItem_3dBlockConstraint( 31015, 31080),
				new TestItem_3dBlockConstraint( 31269, 31334),
				new TestItem_3dBlockConstraint( 31525, 31462),
				new TestItem_3dBlockConstraint( 31657, 31720),
				new TestItem_3dBlockConstraint( 31914, 31851),
				new TestItem_3dBlockConstraint( 32045, 32108),
				new TestItem_3dBlockConstraint( 32240, 32303),
				new TestItem_3dBlockConstraint( 32576, 32710),
				new TestItem_3dBlockConstraint( 32642, 32775),
				new TestItem_3dBlockConstraint( 32962, 33096),
				new TestItem_3dBlockConstraint( 33028, 33161),
				new TestItem_3dBlockConstraint( 33413, 33350),
				new TestItem_3dBlockConstraint( 34778, 34846),
				new TestItem_3dBlockConstraint( 33551, 33614),
				new TestItem_3dBlockConstraint( 33742, 33805),
				new TestItem_3dBlockConstraint( 33934, 34000),
				new TestItem_3dBlockConstraint( 34127, 34190),
				new TestItem_3dBlockConstraint( 34320, 34383),
				new TestItem_3dBlockConstraint( 34515, 34516),
				new TestItem_3dBlockConstraint( 34586, 34649),
				new TestItem_3dBlockConstraint( 34973, 35038),
				};

			int iCommandIndex = 4;
			string commandName = "TEST_3dBlockAngle";

			bool bOk = BlockConstraintsControl( BlockAngleTestItems, commandName, iCommandIndex);

			Common.SetTestResult(bOk);
			return bOk;

		}

		/// <summary>
		/// Same three-phase block test for tangent pairs, using command index 3.
		/// </summary>
		[CommandMethod("test_3dBlockTangent", CommandFlags.Modal)]
		public bool
		test_a3dm_3dBlockTangent() {

			TestItem_3dBlockConstraint[] BlockTangentTestItems = null;

			BlockTangentTestItems = new TestItem_3dBlockConstraint[] 
				{
				new TestItem_3dBlockConstraint( 14207, 14415),
				new TestItem_3dBlockConstraint( 27061, 27128),
				new TestItem_3dBlockConstraint( 27324, 27257),
				new TestItem_3dBlockConstraint( 27453, 27458),
				new TestItem_3dBlockConstraint( 27526, 27593),
				new TestItem_3dBlockConstraint( 27722, 27727),
				new TestItem_3dBlockConstraint( 27856, 27923),
				new TestItem_3dBlockConstraint( 29259, 29327),
				new TestItem_3dBlockConstraint( 29712, 29649),
				new TestItem_3dBlockConstraint( 29455, 29518),
				new TestItem_3dBlockConstraint( 30031, 30095),
				new TestItem_3dBlockConstraint( 29840, 29903),
				new TestItem_3dBlockConstraint( 30285, 30221),
				};

			int iCommandIndex = 3;
			string commandName = "TEST_3dBlockTangent";

			bool bOk = BlockConstraintsControl( BlockTangentTestItems, commandName, iCommandIndex);

			Common.SetTestResult(bOk);
			return bOk;

		}



		/// <summary>
		/// Same three-phase block test for symmetry pairs, using command index 2.
		/// </summary>
		[CommandMethod("test_3dBlockSymmetry", CommandFlags.Modal)]
		public bool
		test_a3dm_3dBlockSymmetry() {

			TestItem_3dBlockConstraint[] BlockSymmetryTestItems = null;

			BlockSymmetryTestItems = new TestItem_3dBlockConstraint[] 
				{
				new TestItem_3dBlockConstraint( 28268, 28274),
				new TestItem_3dBlockConstraint( 28078, 28174),
				new TestItem_3dBlockConstraint( 28342, 28348),
				new TestItem_3dBlockConstraint( 28857, 28792),
				new TestItem_3dBlockConstraint( 28985, 28922),
				};

			int iCommandIndex = 2;
			string commandName = "TEST_3dBlockSymmetry";

			bool bOk = BlockConstraintsControl( BlockSymmetryTestItems, commandName, iCommandIndex);

			Common.SetTestResult(bOk);
			return bOk;

		}

		/// <summary>
		/// Same three-phase block test for insert pairs, using command index 1.
		/// </summary>
		[CommandMethod("test_3dBlockInsert", CommandFlags.Modal)]
		public bool
		test_a3dm_3dBlockInsert() {

			TestItem_3dBlockConstraint[] BlockInsertTestItems = null;

			BlockInsertTestItems = new TestItem_3dBlockConstraint[] 
				{
				new TestItem_3dBlockConstraint( 17580, 17467),
				new TestItem_3dBlockConstraint( 17654, 17720),
				new TestItem_3dBlockConstraint( 17795, 17784),
				new TestItem_3dBlockConstraint( 1900, 1906),
				new TestItem_3dBlockConstraint( 1832, 1826),
				new TestItem_3dBlockConstraint( 1675, 1758),
				};

			int iCommandIndex = 1;
			string commandName = "TEST_3dBlockInsert";

			bool bOk = BlockConstraintsControl( BlockInsertTestItems, commandName, iCommandIndex);

			Common.SetTestResult(bOk);
			return bOk;
		}


		/// <summary>
		/// Same flow as the mate test, but for an insert constraint. The script has no cmdid
		/// entries, and entity 1 is disturbed by a direct displacement.
		/// </summary>
		[CommandMethod("test_3dInsert", CommandFlags.Modal)]
		public bool
		test_a3dm_3dinsert() {

			TestItem_3dMate[] InsertTestItems = null;

			InsertTestItems = new TestItem_3dMate[] 
				{
				new TestItem_3dMate(1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305),
				new TestItem_3dMate(3507, 22, TestItem_3dMate.Type.Plane, 3506, 22, TestItem_3dMate.Type.Plane, 3434),
				new TestItem_3dMate(3505, 22, TestItem_3dMate.Type.Plane, 3619, 17, TestItem_3dMate.Type.Plane, 3447),
				new TestItem_3dMate(3502, 26, TestItem_3dMate.Type.Plane, 3504, 22, TestItem_3dMate.Type.Plane, 3460),
				new TestItem_3dMate(3929, 22, TestItem_3dMate.Type.Plane, 3931, 5,  TestItem_3dMate.Type.Plane, 4162),
				new TestItem_3dMate(4374, 5,  TestItem_3dMate.Type.Plane, 4384, 5,  TestItem_3dMate.Type.Plane, 4229),
				};

			
			bool bCommon = true;
			for(int i = 0; i < InsertTestItems.Length; ++i) {
				bool bOk = true;
				McObjectId SOLfR = McObjectId.Null;
				McEntity Ent1 = null;
				McEntity Ent2 = null;

				Matrix3d ent1_matrix_before = Matrix3d.Identity;
				Matrix3d ent2_matrix_before = Matrix3d.Identity;

				Matrix3d ent1_matrix_after = Matrix3d.Identity;
				Matrix3d ent2_matrix_after = Matrix3d.Identity;

				Matrix3d ent1_matrix_before_changing = Matrix3d.Identity;
				Matrix3d ent2_matrix_before_changing = Matrix3d.Identity;

				IMc3dConstraintApplicable constraintApp = null;

				bool bFromBlock = false;
				double dDistance = 0;

				try {
					TestItem_3dMate test_item = InsertTestItems[i];
					SOLfR = McObjectId.FromHandle(test_item.mSolfR, McDocumentsManager.GetActiveDoc().ID);

					McObjectId ent1id = McObjectId.FromHandle(test_item.mhEnt1);
					Ent1 = ent1id.GetObjectOfType<McEntity>();
					ent1_matrix_before = GetObjectTfm(Ent1);

					McObjectId ent2id = McObjectId.FromHandle(test_item.mhEnt2);
					Ent2 = ent2id.GetObjectOfType<McEntity>();
					ent2_matrix_before = GetObjectTfm(Ent2);

					ent1_matrix_before_changing = ent1_matrix_before;
					ent2_matrix_before_changing = ent2_matrix_before;

					constraintApp = Ent1.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApp == null) {
						constraintApp = (IMc3dConstraintApplicable)Ent1.ID.GetObjectOfType<McBlockRef>();
						if(constraintApp == null) {
							throw new NullReferenceException();
						}
						bFromBlock = true;
					}
					if(Ent2 is McBlockRef) {
						bFromBlock = true;
					}
					if(bFromBlock == false) {
						// For the first item the script is " obj=1893,gsm=10 obj=2036,gsm=10
						// num=0".
						string Cmd = " obj=" + test_item.mhEnt1.ToString() + ",gsm=" + test_item.mGSM1.ToString();
						Cmd += " obj=" + test_item.mhEnt2.ToString() + ",gsm=" + test_item.mGSM2.ToString() + " num=0";
						McContext.TestExecuteCommand("3dinsert", Cmd);
					}
					McObjectManager.UpdateAll();

					constraintApp = Ent1.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApp == null) {
						constraintApp = (IMc3dConstraintApplicable)Ent1.ID.GetObjectOfType<McBlockRef>();
						if(constraintApp == null) {
							throw new NullReferenceException();
						}
					}
					// Restriction which links objects
					var cons = constraintApp.GetAttached3dConstraints();
					if(cons == null || cons.Count == 0) {
						bOk = false;
					}

					else {
						dDistance = cons[0].Value;

						ent2_matrix_before = GetObjectTfm(Ent2);

						// Moves entity 1 by (100, 50, 30) through its database entity directly,
						// without the HistoryItem branch; entity 2 is then expected to follow.
						Matrix3d tr = Matrix3d.Displacement(new Vector3d(100.0, 50.0, 30.0));
						Ent1.DbEntity.Transform(tr);

						McObjectManager.UpdateAll();

						ent2_matrix_after = GetObjectTfm(Ent2);

						if(ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}
						ent2_matrix_before = ent2_matrix_after;

						ent1_matrix_before = GetObjectTfm(Ent1);
						cons[0].Value = 40.0;
						McObjectManager.UpdateAll();
						ent1_matrix_after = GetObjectTfm(Ent1);
						ent2_matrix_after = GetObjectTfm(Ent2);

						if(ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) &&
						   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
							bOk = false;
						}

						Mc3dSolid iBaseSol1 = Ent1 as Mc3dSolid;
						if(iBaseSol1 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol1.IsFixed = true;
							// With entity 1 fixed, the value 80 must move only entity 2.
							cons[0].Value = 80.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d) ||
							   ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol1.IsFixed = false;
						}

						Mc3dSolid iBaseSol2 = Ent2 as Mc3dSolid;
						if(iBaseSol2 != null) {
							ent1_matrix_before = ent1_matrix_after;
							ent2_matrix_before = ent2_matrix_after;
							iBaseSol2.IsFixed = true;
							cons[0].Value = 100.0;
							McObjectManager.UpdateAll();
							ent1_matrix_after = GetObjectTfm(Ent1);
							ent2_matrix_after = GetObjectTfm(Ent2);
							if(!ent2_matrix_before.IsEqualTo(ent2_matrix_after, Mc3dService.Tol3d) ||
							   ent1_matrix_before.IsEqualTo(ent1_matrix_after, Mc3dService.Tol3d)) {
								bOk = false;
							}
							iBaseSol2.IsFixed = false;
						}
					}
				}
				catch {
					bOk = false;
				}

				// Cleanup mirrors the other pair tests, so the model is back to its starting state
				// before the next item.
				if(constraintApp != null) {
					var cons = constraintApp.GetAttached3dConstraints();
					if(bFromBlock) {
						if(cons != null && cons.Count > 0) {
							cons[0].Value = dDistance;
						}
					} else {
						foreach(Mc3dConstraint con in cons) {
							con.DbObject.Erase();
						}
					}
				}

				if(Ent1 != null) {
					ent1_matrix_after = GetObjectTfm(Ent1);
					Matrix3d tr = ent1_matrix_after.Inverse().PreMultiplyBy(ent1_matrix_before_changing);
					HistoryItem item = Ent1 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent1.DbEntity.Transform(tr);
					}
				}
				if(Ent2 != null) {
					ent2_matrix_after = GetObjectTfm(Ent2);
					Matrix3d tr = ent2_matrix_after.Inverse().PreMultiplyBy(ent2_matrix_before_changing);
					HistoryItem item = Ent2 as HistoryItem;
					if(item != null) {
						item.TransformDependent(tr);
					} else {
						Ent2.DbEntity.Transform(tr);
					}
				}
				McObjectManager.UpdateAll();
				SetColor(bOk, SOLfR);
				bCommon &= bOk;
			}

			Common.SetTestResult(bCommon);
			return bCommon;
		}

		/// <summary>
		/// Walks the current selection and reads each object's handle as a long; the command makes
		/// no other change to the document.
		/// </summary>
		[CommandMethod("test_check_bref_handle", CommandFlags.Modal)]
		public void
		test_check_bref_handle() {

			List<McObjectId> ids = McObjectManager.SelectionSet.CurrentSelection;
			if ( ids!=null && ids.Count >0 ) {
				foreach ( var id in ids) {
					long hEnt = (long)id.Handle;
				}
			}
			return;
		}


		/// <summary>
		/// One pair-test case. The int constructor arguments are stored as long because
		/// McObjectId.FromHandle is given these fields. The Type values only matter through the
		/// cmdid mapping in the tests: Plane to 1, Line to 2, and Point to 3 (mate test only).
		/// </summary>
		private class TestItem_3dMate {
			public TestItem_3dMate.Type mType_1, mType_2;
			public long mGSM1, mGSM2, mhEnt1, mhEnt2, mSolfR;
			public enum Type {
				Plane,
				Point,
				Line,
			}

			public TestItem_3dMate(int hSol1, int GSM1, TestItem_3dMate.Type refType1, int hSol2, int GSM2, TestItem_3dMate.Type refType2, int SolfR) {
				mType_1 = refType1;
				mType_2 = refType2;
				mGSM1 = GSM1;
				mGSM2 = GSM2;
				mhEnt1 = hSol1;
				mhEnt2 = hSol2;
				mSolfR = SolfR;
			}

		}
		/// <summary>
		/// One block-test case: mhEnt1 is wrapped into a block in phase 1, and mhEnt2 is checked
		/// and colored in phase 3.
		/// </summary>
		private class TestItem_3dBlockConstraint {
			public long mhEnt1, mhEnt2;

			public TestItem_3dBlockConstraint(int hSol1, int hSol2) {
				mhEnt1 = hSol1;
				mhEnt2 = hSol2;
			}
		}
	}
}
