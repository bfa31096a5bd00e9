/*
 * Runs regression checks on 3D assembly constraints as editor commands. Each test walks a table of
 * object-handle pairs. For each pair it creates an angle, mate or insert constraint through a
 * scripted command, then moves one object or changes the constraint value. It compares world
 * transforms before and after to judge whether the partner followed, including with one side
 * fixed. It then removes or resets the constraint, returns both objects to their saved transforms,
 * and paints a marker entity green or red. The row results are AND-ed into one flag that goes to
 * Common.SetTestResult. Block tests pass their tables to BlockConstraintsControl. Helpers create a
 * block from an entity by a numbered name, check constraint status, and select that block's
 * reference.
 */
#region Usings
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Mc3D;
using Pelvira.AplicationServices;
using Mc3D = Pelvira.Mc3D;
using StandardObjects = Pelvira.DatabaseServices.StandardObjects;
#endregion

namespace Action3D
{
	partial class Constraints3d
	{
		#region Structures
		/// <summary>
		/// One row of a pair test: the handles of the two objects, the gsm value written next to
		/// each handle in the command options, the kind of element picked on each side, and the
		/// handle of the entity that is painted with the row's result.
		/// </summary>
		private class TestItem_3dMate
		{
			#region Types
			/// <summary>
			/// Plane and Line become cmdid=1 and cmdid=2 in both the angle and mate tests; Point
			/// becomes cmdid=3 only in the mate test, and the insert test writes no cmdid at all.
			/// </summary>
			public enum Type: int
			{
				Plane = 0,
				Point = 1,
				Line = 2
			}
			#endregion
			
			public Type mType_1;
			public Type mType_2;
			/// <summary>
			/// Written as the gsm= value directly after the obj= handle of the same side, for
			/// example ",gsm=13" after "obj=1376".
			/// </summary>
			public long mGSM1;
			public long mGSM2;
			public long mhEnt1;
			public long mhEnt2;
			/// <summary>
			/// Handle of the entity that SetColor paints; unlike the two object handles it is
			/// resolved against the active document's ID.
			/// </summary>
			public long mSolfR;
			            
			// constructor
			public TestItem_3dMate(int hSol1, int GSM1, Type refType1, int hSol2, int GSM2, Type refType2, int SolfR)
			{
				// Arguments arrive as int and are widened to long; the argument order is first
				// object's handle, gsm and type, then the same three for the second object, and
				// the color handle last.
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
		/// Holds only a handle pair; the block tests build arrays of these and hand them whole to
		/// BlockConstraintsControl.
		/// </summary>
		private class TestItem_3dBlockConstraint
		{
			public long mhEnt1;
			public long mhEnt2;

			/// <summary>
			/// Both int handles are widened to long fields.
			/// </summary>
			public TestItem_3dBlockConstraint(int hSol1, int hSol2)
			{
				mhEnt1 = hSol1;
				mhEnt2 = hSol2;
			}

		}
		#endregion

		#region Methods
	    /// <summary>
	    /// Opens the id as a database entity and reuses the object overload, so callers holding an
	    /// id and callers holding an object share one coloring path.
	    /// </summary>
	    public void SetColor(bool bOk, McObjectId id)
	    {
			SetColor(bOk, id.GetObjectOfType<McDbEntity>());
	    }

	    /// <summary>
	    /// Paints an object green for a pass or red for a fail, accepting either a plain database
	    /// entity or a parametric entity that wraps one.
	    /// </summary>
	    public void SetColor(bool bOk, McObject obj)
		{
			// Получим примитив
			McDbEntity dbEnt = null;
			// A failed cast is swallowed, so an object of another kind falls through to the
			// parametric attempt instead of throwing out of the test loop.
			try
			{
				dbEnt = obj.Cast<McDbEntity>();
			}
			catch { }
			
			// Обработка случая с параметрическим объектом.
			if (dbEnt == null)
			{
			    McEntity mcEnt = null;
			    try
			    {
			        mcEnt = obj.Cast<McEntity>();
			    }
			    catch { }
			    
			    // An object that is neither kind is left unpainted without any error.
			    if (mcEnt == null)
			        return;
					
				// Parametric objects are painted through the database entity they expose.
				dbEnt = mcEnt.DbEntity;
			}
			
			// Установить цвет	
			dbEnt.Color = bOk ? System.Drawing.Color.FromArgb(0,255,0) : System.Drawing.Color.Red;
			// The color was just set to pure green (RGB 0,255,0, alpha 255) on pass or to Red on
			// fail; Update is what pushes that change onto the stored entity.
			dbEnt.Update();
		}
		
		/// <summary>
		/// Gives the world placement used by every before/after comparison and every restore step
		/// in the tests, falling back to identity when no placement can be read.
		/// </summary>
		private Matrix3d GetObjectTfm(McEntity ent)
		{
			// A null entity yields identity, so the callers can still compare and restore without
			// a separate null branch.
			if (ent == null)
				return Matrix3d.Identity;
			
			// A block reference reports its own insertion transform.
			if (ent is McBlockRef)
				return (ent as McBlockRef).Tfm;
			
			Matrix3d matrix;
			// Other entities use their ECS when GetECS succeeds; if it returns false the result is
			// identity, so such an entity compares equal before and after any move.
			if (ent.GetECS(out matrix))
				return matrix;
			
			return Matrix3d.Identity;
		}

		#region 3dAngle constraint creation
		/// <summary>
		/// Angle test: creates a 3dangle constraint per row, rotates the first object, changes the
		/// angle value with and without each side fixed, and reports the AND of all rows.
		/// </summary>
		[CommandMethod("test_3dAngle", CommandFlags.Modal | CommandFlags.Redraw |
					   				   CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dAngle()
		{
			// Nine rows pair Plane–Plane, Line–Line and Plane–Line on three object pairs, and four
			// more Plane–Plane rows use a second handle set; all handles must open in the active
			// drawing.
			TestItem_3dMate[] TestArray = null;
			// 1
			TestArray = new TestItem_3dMate[]
				{	                						
					new TestItem_3dMate( 1376, 13, TestItem_3dMate.Type.Plane, 1480, 17, TestItem_3dMate.Type.Plane, 2210 ),
					new TestItem_3dMate( 1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Plane, 2301 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305 ),

					new TestItem_3dMate( 1376, 22, TestItem_3dMate.Type.Line, 1480, 38, TestItem_3dMate.Type.Line, 2336 ),
					new TestItem_3dMate( 1643, 22, TestItem_3dMate.Type.Line, 1778, 10, TestItem_3dMate.Type.Line, 2340 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Line, 2036, 10, TestItem_3dMate.Type.Line, 2344 ),

					new TestItem_3dMate( 1376, 13, TestItem_3dMate.Type.Plane, 1480, 38, TestItem_3dMate.Type.Line, 2392 ),
					new TestItem_3dMate( 1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Line, 2396 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Line, 2400 ),

					//2
					new TestItem_3dMate( 2844, 5, TestItem_3dMate.Type.Plane, 2857, 17, TestItem_3dMate.Type.Plane, 3421 ),
					new TestItem_3dMate( 2936, 9, TestItem_3dMate.Type.Plane, 3097, 15, TestItem_3dMate.Type.Plane, 3434 ),
					new TestItem_3dMate( 3038, 17, TestItem_3dMate.Type.Plane, 3138, 15, TestItem_3dMate.Type.Plane, 3447 ),
					new TestItem_3dMate( 3207, 15, TestItem_3dMate.Type.Plane, 3275, 15, TestItem_3dMate.Type.Plane, 3460 )
			};
			// Starts true and can only be cleared: one failed row makes the whole test fail.
			bool bRes = true;
			for (int i = 0; i < TestArray.Length; i++)
			{
				// All row state is reset at the top of every pass, so nothing from a failed row
				// leaks into the next one.
				bool bOk = true;
				
				// These locals sit outside the try so the cleanup after the catch can see how far
				// the row got: a holder that is still null skips constraint removal, and a null
				// object skips its restore.
				McObjectId idSolidForColor = McObjectId.Null;
				McEntity objA = null;
				McEntity objB = null;
				Matrix3d objATfmOld = Matrix3d.Identity;
				Matrix3d objBTfmOld = Matrix3d.Identity;
				Matrix3d objATfm = Matrix3d.Identity;
				Matrix3d objBTfm = Matrix3d.Identity;
				Matrix3d objATfmNew = Matrix3d.Identity;
				Matrix3d objBTfmNew = Matrix3d.Identity;
				// The object whose attached constraints are read, changed and cleaned up; it is
				// always taken from the first object of the pair.
				IMc3dConstraintApplicable constraintApplicableObj = null;
				// Set when either side is a block reference; then no command is run, the row works
				// on a constraint already attached, and cleanup restores its value rather than
				// erasing it.
				bool bBlockFlag = false;	
				// The first constraint's value before the row changes it; only the block cleanup
				// writes it back.
				double constraintInitialValue = 0.0;			
				try
				{
					TestItem_3dMate item = TestArray[i];
					
					// The color marker is looked up with the active document's ID, while the two
					// objects below are looked up by handle alone.
					idSolidForColor = McObjectId.FromHandle(item.mSolfR, McDocumentsManager.GetActiveDoc().ID);
					
					var idSolidA = McObjectId.FromHandle(item.mhEnt1);
					objA = idSolidA.GetObjectOfType<McEntity>();
					objATfm = GetObjectTfm(objA);
					
					var idSolidB = McObjectId.FromHandle(item.mhEnt2);
					objB = idSolidB.GetObjectOfType<McEntity>();
					objBTfm = GetObjectTfm(objB);

					// запоминаем начальное положение объекта для того,чтобы вернуть объект в начальное положение
					objATfmOld = objATfm;
					objBTfmOld = objBTfm;
					
					// Для обработки блока
					constraintApplicableObj = objA.ID.GetObjectOfType<Mc3dSolid>();
					// The first object must open as a solid or as a block reference; otherwise a
					// NullReferenceException is thrown on purpose so the catch marks the row
					// failed.
					if(constraintApplicableObj == null)
					{
						constraintApplicableObj = objA.ID.GetObjectOfType<StandardObjects.McBlockRef>();
						if (constraintApplicableObj == null)
							throw new System.NullReferenceException();

						bBlockFlag = true;
					}
					// A block reference on the second side also selects the block path, even when
					// the first object is a solid.
					if(objB is StandardObjects.McBlockRef)
						bBlockFlag = true;

					// Выполняем команду создания констрейна для обработки имени команды
					// как по всем типам объектов, так и по блоку
					if (!bBlockFlag)
					{
						// Starts as null; C# string concatenation treats null as empty, so the
						// first row yields " cmdid=1 obj=1376,gsm=13 cmdid=1 obj=1480,gsm=17
						// num=0".
						string csFlags = null;
						if (item.mType_1 == TestItem_3dMate.Type.Plane)
							csFlags += " cmdid=1";
						if (item.mType_1 == TestItem_3dMate.Type.Line)
							csFlags += " cmdid=2";								
						
						csFlags += " obj=" + item.mhEnt1.ToString() + ",gsm=" + item.mGSM1.ToString();
						
						if (item.mType_2 == TestItem_3dMate.Type.Plane)
							csFlags += " cmdid=1";
						if (item.mType_2 == TestItem_3dMate.Type.Line)
							csFlags += " cmdid=2";							
											
						csFlags += " obj=" + item.mhEnt2.ToString() + ",gsm=" + item.mGSM2.ToString() + " num=0";
						
						// Добавляем констрейнты
						McContext.TestExecuteCommand("3dangle", csFlags);
						// Refreshes the model so the newly created constraint is in place before
						// its list is queried below.
						McObjectManager.UpdateAll();
				    }

					// Only the first attached constraint is exercised; a null or empty list fails
					// the row and skips all movement checks, but cleanup and restore still run.
					var arrConstraints = constraintApplicableObj.GetAttached3dConstraints();
					if (arrConstraints == null || arrConstraints.Count == 0)
					{
						bOk = false;
					}
					else
					{
					    // Captured before any Value change so the block path can put it back
					    // later.
					    constraintInitialValue = arrConstraints[0].Value;
						// The second object is read again because creating the constraint may
						// already have moved it.
						objBTfm = GetObjectTfm(objB);
						// A 45° turn (π/4) about the axis (1,1,1) through the point where the
						// first object's transform maps the origin, which is the translation part
						// of that transform.
						Matrix3d matrxRot = Matrix3d.Rotation(System.Math.PI/4, new Vector3d(1.0, 1.0, 1.0), Point3d.Origin.TransformBy(objATfm));

						// History items are moved with TransformDependent; any other entity is
						// transformed through its database entity.
						if (objA is HistoryItem)
						    (objA as HistoryItem).TransformDependent(matrxRot);
						else
						    objA.DbEntity.Transform(matrxRot);
						McObjectManager.UpdateAll();
						objBTfmNew = GetObjectTfm(objB);
						// After the first object turns, the second must move too; a transform
						// equal within Tol3d means it did not follow and the row fails.
						if (objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;

						// Baselines are reset so the next check measures only the effect of the
						// value change.
						objBTfm = objBTfmNew;
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = GetObjectTfm(objA);
					
						// 4·π/18 is 40° in radians, about 0.698.
						arrConstraints[0].Value = System.Math.PI/18.0*4;
						
						McObjectManager.UpdateAll();
						// Both sides are re-read after the solve; the row fails only if neither
						// moved.
						objATfmNew = GetObjectTfm(objA);
						objBTfmNew = GetObjectTfm(objB);
						// Если позиция не поменялась, то считаем что ограничения 
						// не сработали, или сработали неправильно 
						if (objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) && objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;
						
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = objATfmNew;
						objBTfm = objBTfmNew;
						
						// Проверка ограничения с фиксированным первым объектом
						var solid = objA as Mc3dSolid;
						// Runs only when the first object is a solid; with it fixed, the
						// constraint value changes again.
						if (solid != null)
						{
						    // Cast to HistoryItem to reach IsFixed.
						    HistoryItem solidA = (HistoryItem)solid;
						    solidA.IsFixed = true;
						    // 8·π/18 is 80°, about 1.396 rad; with the first object fixed, it must
						    // stay put and the second must move, and anything else fails the row.
						    arrConstraints[0].Value = System.Math.PI/18.0*8;
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
						    // Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) || objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
						        bOk = false;
						    // Released so the next step and the following rows start with the
						    // first object free.
						    solidA.IsFixed = false;
						}
						
						// Проверка ограничения с фиксированным вторым объектом
						var solid2 = objB as Mc3dSolid;
						// With the second object fixed, the baselines move to the positions
						// reached after the 80° step.
						if (solid2 != null)
						{
						    objATfm = objATfmNew;
						    objBTfm = objBTfmNew;
						    HistoryItem solidB = (HistoryItem)solid2;
						    solidB.IsFixed = true;
						    // Here the value written is 100, not a multiple of π/18 like the two
						    // before it; now the second object must stay and the first must move.
						    arrConstraints[0].Value = 100;
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
						    // Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d) || objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d))
						        bOk = false;
						    // Released again before cleanup so the restore below can move the
						    // second object.
						    solidB.IsFixed = false;
						}
					}
				}
				catch
				{
					// Any exception, including the one thrown for an unsupported first object,
					// fails only this row; cleanup and painting still follow.
					bOk = false;
				}
				
				// Удаляем констрейнты
				if (constraintApplicableObj != null)
				{
				    // On the block path the first constraint gets its saved value back; otherwise
				    // every constraint attached to the first object is erased, not only the one
				    // this row made.
				    var constraints = constraintApplicableObj.GetAttached3dConstraints();
				    if (bBlockFlag)
				    {
				        // Skipped when no constraint is attached; the item has already been marked
				        // as failed in that case.
				        if (constraints != null && constraints.Count > 0)
				            constraints[0].Value = constraintInitialValue;
				    }
				    else
				    {
				        foreach(var constraint in constraints)
				        {
				            constraint.DbObject.Erase();
				        }
				    }
				}
				
				// Возвращаем объект в исходное положение
				if (objA != null)
				{
				    // The correction is saved·inverse(current), so applying it to the current
				    // placement gives back the saved one; if the row moved the object by a
				    // displacement D, current is D·saved and the correction works out to D⁻¹.
				    Matrix3d tfmA_tmp = GetObjectTfm(objA);
				    Matrix3d tfmA_tmp2 = tfmA_tmp.Inverse();
				    var errorMatrix = tfmA_tmp2.PreMultiplyBy(objATfmOld);
					if (objA is HistoryItem)
					    (objA as HistoryItem).TransformDependent(errorMatrix);
					else
					    objA.DbEntity.Transform(errorMatrix);
				}
						
				// Возвращаем объект в исходное положение
				if (objB != null)
				{
				    // Same restore for the second object, using its transform saved at the start
				    // of the row.
				    Matrix3d tfm_tmp = GetObjectTfm(objB);
				    Matrix3d tfm_tmp2 = tfm_tmp.Inverse();
				    var errorMatrix = tfm_tmp2.PreMultiplyBy(objBTfmOld);
					if (objB is HistoryItem)
					    (objB as HistoryItem).TransformDependent(errorMatrix);
					else
					    objB.DbEntity.Transform(errorMatrix);
				}
				
				// Refresh after both restores so the drawing shows settled positions before the
				// marker is painted.
				McObjectManager.UpdateAll();				
				// Раскращиваем объекты		
				SetColor(bOk, idSolidForColor);
				// The row result is AND-ed into the total and also painted on the row's marker
				// entity.
				bRes	   &= bOk; // результат теста
			}
			
			// Синхронизация с контрольной сборкой
			Common.SetTestResult(bRes);
			// The total is reported through Common.SetTestResult and also returned.
			return bRes;
		}
		#endregion

		#region 3dMate constraint creation
		/// <summary>
		/// Mate test: same row flow as the angle test, but Point elements are allowed, the first
		/// object is moved by a scripted 3dmove, and the values written to the constraint are plain
		/// numbers.
		/// </summary>
		[CommandMethod("test_3dMate", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dMate()
		{
			// Eighteen rows cover Plane–Plane, Line–Line, Point–Point, Point–Line, Plane–Point and
			// Plane–Line on three object pairs, followed by four Plane–Plane rows on a second
			// handle set.
			TestItem_3dMate[] TestArray = null;
			// 1
			TestArray = new TestItem_3dMate[]
				{	                						
					new TestItem_3dMate( 1376, 13, TestItem_3dMate.Type.Plane, 1480, 17, TestItem_3dMate.Type.Plane, 2210 ),
					new TestItem_3dMate( 1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Plane, 2301 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305 ),

					new TestItem_3dMate( 1376, 22, TestItem_3dMate.Type.Line, 1480, 38, TestItem_3dMate.Type.Line, 2336 ),
					new TestItem_3dMate( 1643, 22, TestItem_3dMate.Type.Line, 1778, 10, TestItem_3dMate.Type.Line, 2340 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Line, 2036, 10, TestItem_3dMate.Type.Line, 2344 ),

					new TestItem_3dMate( 1376, 27, TestItem_3dMate.Type.Point, 1480, 11, TestItem_3dMate.Type.Point, 2350 ),
					new TestItem_3dMate( 1643, 19, TestItem_3dMate.Type.Point, 1778, 10, TestItem_3dMate.Type.Point, 2354 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Point, 2036, 10, TestItem_3dMate.Type.Point, 2358 ),

					new TestItem_3dMate( 1376, 27, TestItem_3dMate.Type.Point, 1480, 38, TestItem_3dMate.Type.Line, 2364 ),
					new TestItem_3dMate( 1643, 27, TestItem_3dMate.Type.Point, 1778, 10, TestItem_3dMate.Type.Line, 2368 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Point, 2036, 10, TestItem_3dMate.Type.Line, 2372 ),

					new TestItem_3dMate( 1376, 13, TestItem_3dMate.Type.Plane, 1480, 19, TestItem_3dMate.Type.Point, 2378 ),
					new TestItem_3dMate( 1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Point, 2382 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Point, 2386 ),

					new TestItem_3dMate( 1376, 13, TestItem_3dMate.Type.Plane, 1480, 38, TestItem_3dMate.Type.Line, 2392 ),
					new TestItem_3dMate( 1643, 13, TestItem_3dMate.Type.Plane, 1778, 10, TestItem_3dMate.Type.Line, 2396 ),
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Line, 2400 ),

					//2
					new TestItem_3dMate( 2844, 5, TestItem_3dMate.Type.Plane, 2857, 17, TestItem_3dMate.Type.Plane, 3421 ),
					new TestItem_3dMate( 3484, 9, TestItem_3dMate.Type.Plane, 3486, 5, TestItem_3dMate.Type.Plane, 3434 ),
					new TestItem_3dMate( 3571, 17, TestItem_3dMate.Type.Plane, 3487, 5, TestItem_3dMate.Type.Plane, 3447 ),
					new TestItem_3dMate( 3488, 5, TestItem_3dMate.Type.Plane, 3489, 33, TestItem_3dMate.Type.Plane, 3460 )
			};
			bool bRes = true;
			for (int i = 0; i < TestArray.Length; i++)
			{
				bool bOk = true;
				
				McObjectId idSolidForColor = McObjectId.Null;
				McEntity objA = null;
				McEntity objB = null;
				Matrix3d objATfmOld = Matrix3d.Identity;
				Matrix3d objBTfmOld = Matrix3d.Identity;
				Matrix3d objATfm = Matrix3d.Identity;
				Matrix3d objBTfm = Matrix3d.Identity;
				Matrix3d objATfmNew = Matrix3d.Identity;
				Matrix3d objBTfmNew = Matrix3d.Identity;
				IMc3dConstraintApplicable constraintApplicableObj = null;
				bool bBlockFlag = false;
				double constraintInitialValue = 0.0;
				try
				{
					TestItem_3dMate item = TestArray[i];
					
					idSolidForColor = McObjectId.FromHandle(item.mSolfR, McDocumentsManager.GetActiveDoc().ID);
					
					var idSolidA = McObjectId.FromHandle(item.mhEnt1);
					objA = idSolidA.GetObjectOfType<McEntity>();
					objATfm = GetObjectTfm(objA);
					
					var idSolidB = McObjectId.FromHandle(item.mhEnt2);
					objB = idSolidB.GetObjectOfType<McEntity>();
					objBTfm = GetObjectTfm(objB);

					// запоминаем начальное положение объекта для того,чтобы вернуть объект в начальное положение
					objATfmOld = objATfm;
					objBTfmOld = objBTfm;
					
					// Для обработки блока
					constraintApplicableObj = objA.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApplicableObj == null)
					{
						constraintApplicableObj = objA.ID.GetObjectOfType<StandardObjects.McBlockRef>();
						if (constraintApplicableObj == null)
							throw new System.NullReferenceException();
						
						bBlockFlag = true;
					}
					if(objB is StandardObjects.McBlockRef)
						bBlockFlag = true;

					// Выполняем команду создания констрейна для обработки имени команды
					// как по всем типам объектов, так и по блоку
					if (!bBlockFlag)
					{
						string csFlags = null;
						if (item.mType_1 == TestItem_3dMate.Type.Plane)
							csFlags += " cmdid=1";
						if (item.mType_1 == TestItem_3dMate.Type.Line)
							csFlags += " cmdid=2";
						// Only this test maps Point to cmdid=3.
						if (item.mType_1 == TestItem_3dMate.Type.Point)
							csFlags += " cmdid=3";								
						
						csFlags += " obj=" + item.mhEnt1.ToString() + ",gsm=" + item.mGSM1.ToString();
						
						if (item.mType_2 == TestItem_3dMate.Type.Plane)
							csFlags += " cmdid=1";
						if (item.mType_2 == TestItem_3dMate.Type.Line)
							csFlags += " cmdid=2";
						if (item.mType_2 == TestItem_3dMate.Type.Point)
							csFlags += " cmdid=3";								
											
						// The first Plane–Point row, for example, yields " cmdid=1 obj=1376,gsm=13
						// cmdid=3 obj=1480,gsm=19 num=0".
						csFlags += " obj=" + item.mhEnt2.ToString() + ",gsm=" + item.mGSM2.ToString() + " num=0";
						
						// Добавляем констрейнты
						McContext.TestExecuteCommand("3dmate", csFlags);
						
				    }
				    // The refresh runs on the block path as well, unlike in the angle test.
				    McObjectManager.UpdateAll();
				    
				    // Для обработки блока
					constraintApplicableObj = objA.ID.GetObjectOfType<Mc3dSolid>();
					// The constraint holder is looked up again after the command without touching
					// bBlockFlag, so the list read below comes from a freshly opened object.
					if(constraintApplicableObj == null)
					{
						constraintApplicableObj = objA.ID.GetObjectOfType<StandardObjects.McBlockRef>();
						if (constraintApplicableObj == null)
							throw new System.NullReferenceException();
					}
				    
					var arrConstraints = constraintApplicableObj.GetAttached3dConstraints();
					if (arrConstraints == null || arrConstraints.Count == 0)
					{
						bOk = false;
					}
					else
					{		    
				        constraintInitialValue = arrConstraints[0].Value;
						objBTfm = GetObjectTfm(objB);
						
						// Moves the first object with 3dmove: objset names its handle, the two
						// obj= entries pass two fixed handles, and opt= is empty; the first row
						// gives " objset=1376 obj=2200 obj=2201 opt=".
						string csCmdOptions = " objset=" + item.mhEnt1.ToString() + " obj=" + 2200.ToString() + " obj=" + 2201.ToString() + " opt=";
						McContext.TestExecuteCommand("3dmove", csCmdOptions);										
						
						McObjectManager.UpdateAll();
						objBTfmNew = GetObjectTfm(objB);
						// The second object must follow the move; an unchanged transform fails the
						// row.
						if (objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;
						
						objBTfm = objBTfmNew;
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = GetObjectTfm(objA);
					
						// Sets the value to 40 and refreshes; the row fails only if neither object
						// moved.
						arrConstraints[0].Value = 40;
						
						McObjectManager.UpdateAll();
						objATfmNew = GetObjectTfm(objA);
						objBTfmNew = GetObjectTfm(objB);
						// Если позиция не поменялась, то считаем что ограничения 
						// не сработали, или сработали неправильно 
						if (objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) && objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;
						
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = objATfmNew;
						objBTfm = objBTfmNew;
						
						// Проверка ограничения с фиксированным первым объектом
						Mc3dSolid solid = objA.ID.GetObjectOfType<Mc3dSolid>();
						// Opened through the ID rather than cast, so the fixed-first step runs
						// only when the first object opens as a solid.
						if (solid != null)
						{
							objATfm = objATfmNew;
							objBTfm = objBTfmNew;
							solid.IsFixed = true;
						    // With the first object fixed at value 80, it must stay and the second
						    // must move.
						    arrConstraints[0].Value = 80;
							
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
							// Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) || objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d) )
						        bOk = false;
						    solid.IsFixed = false;
						}
						
						// Проверка ограничения с фиксированным вторым объектом
						Mc3dSolid solid2 = objB.ID.GetObjectOfType<Mc3dSolid>();
						// The fixed-second step needs the second object to open as a solid; at
						// value 100 the second must stay and the first must move.
						if (solid2 != null)
						{
							objATfm = objATfmNew;
							objBTfm = objBTfmNew;
							solid2.IsFixed = true;
						    arrConstraints[0].Value = 100;
							
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
							// Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d) || objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) )
						        bOk = false;
						    solid2.IsFixed = false;
						}	
					}
				}
				catch
				{
					// Any exception fails the row; cleanup, restore and painting still run.
					bOk = false;
				}
				
				// Удаляем констрейнты
				if (constraintApplicableObj != null)
				{
				    // Same cleanup as the angle test: the block path restores the first
				    // constraint's value, the other path erases every attached constraint.
				    var constraints = constraintApplicableObj.GetAttached3dConstraints();
				    if (bBlockFlag)
				    {
				        if (constraints != null && constraints.Count > 0)
				            constraints[0].Value = constraintInitialValue;
				    }
				    else
				    {
				        foreach(var constraint in constraints)
				        {
				            constraint.DbObject.Erase();
				        }
				    }
				}

				// Возвращаем объект в исходное положение
				if (objA != null)
				{
				    // Same inverse-based restore: saved·inverse(current) brings each object back
				    // to the transform captured at row start.
				    Matrix3d tfmA_tmp = GetObjectTfm(objA);
				    Matrix3d tfmA_tmp2 = tfmA_tmp.Inverse();
				    var errorMatrix = tfmA_tmp2.PreMultiplyBy( objATfmOld );
					if (objA is HistoryItem)
					    (objA as HistoryItem).TransformDependent(errorMatrix);
					else
					    objA.DbEntity.Transform(errorMatrix);
				}
				
				// Возвращаем объект в исходное положение
				if (objB != null)
				{
				    Matrix3d tfm_tmp = GetObjectTfm(objB);
				    Matrix3d tfm_tmp2 = tfm_tmp.Inverse();
				    var errorMatrix = tfm_tmp2.PreMultiplyBy( objBTfmOld );
					if (objB is HistoryItem)
					    (objB as HistoryItem).TransformDependent(errorMatrix);
					else
					    objB.DbEntity.Transform(errorMatrix);
				}
				
				McObjectManager.UpdateAll();
				// Раскращиваем объекты		
				SetColor(bOk, idSolidForColor);
				// Each row clears the total if it failed.
				bRes	   &= bOk; // результат теста
			}
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}
		#endregion

		#region 3dBlockConstraint constraint creation
		/// <summary>
		/// Turns one entity into a block whose name is "block" followed by the two numbers with no
		/// separator, so cycle 5 and index 12 give "block512"; the base point is the origin.
		/// Returns false on a null result or any exception.
		/// </summary>
		public bool CreateBlockConstraints(McObjectId idEnt1, int iCycleNumber, int iCommandIndex)
		{
			McDocument plugCtx = McDocument.ActiveDocument;
			var idArr = new List<McObjectId>();
			try
			{
				idArr.Add(idEnt1);
				Point3d ptBase = Point3d.Origin;
				string blkName = "block" + iCycleNumber.ToString() + iCommandIndex.ToString();
				
				var res = plugCtx.CreateBlock(idArr, blkName, true, ptBase, true);
				if (res == null)
				{
					// A null result is reported as an Alert debug message naming the block before
					// returning false.
					McContext.DebugOutputMessage("failed to create block named \"" + blkName + "\"", McContext.DebugMessageTypeEnum.Alert);
					return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion
		
		#region 3dBlockConstraint constraint check
		/// <summary>
		/// Passes only if the entity found by the handle has at least one attached constraint and
		/// every one of them reports Constrained status; the entity is painted with the outcome
		/// either way.
		/// </summary>
		public bool CheckBlockConstraints(long mhEnt2)
		{
			bool bOk = true;
			var idEnt2 = McObjectId.FromHandle(mhEnt2);
			var entWithBase = idEnt2.GetObjectOfType<McEntity>();
			// The entity is reopened through its own ID and cast with as, so an entity that cannot
			// carry constraints gives null here.
			var entToCheck = entWithBase.ID.GetObjectOfType<McEntity>() as IMc3dConstraintApplicable;
			var arrConstraints = entToCheck.GetAttached3dConstraints();
			// An empty list fails at once; otherwise any constraint that is not Constrained clears
			// the flag, and the loop still visits the rest.
			if (arrConstraints.Count == 0)	
				bOk = false;
			else
			{
				foreach(var constr in arrConstraints)
				{
					if (Mc3D.HistoryItemStatus.Constrained != constr.Status)
						bOk = false;
				}
			}
			
			SetColor(bOk, idEnt2);
			return bOk;
		}
		#endregion
		
		#region 3dBlockConstraint unblock entities
		/// <summary>
		/// Scans one document for block references and returns the first one whose block document
		/// has the same ID as the given one, or null if none does.
		/// </summary>
		private McBlockRef FindBlkRef(McDocument docWhere, McDocument blkDoc)
		{
			ObjectFilter filter = new ObjectFilter();
			filter.AddDoc(docWhere);
			// The filter limits the search to the given document and the block-reference type.
			filter.AddType(StandardObjects.McBlockRef.TypeID);
			var idArr = filter.GetObjects();
			foreach(var id in idArr)
			{
				var blkref = id.GetObjectOfType<McBlockRef>();
				if (blkref == null)
					continue;
				
				// The IDs are compared, so the first match in filter order wins and any later
				// references to the same block are ignored.
				if (blkref.BlockDocument.ID == blkDoc.ID)
					return blkref;
			}
			return null;
		}
		
		/// <summary>
		/// Rebuilds the same name as CreateBlockConstraints, so the same cycle and index must be
		/// passed to find that block, then adds its reference to the selection set.
		/// </summary>
		public bool UnblockConstraints(int iCycleNumber, int iCommandIndex)
		{
			bool bOk = true;
			McDocument plugCtx = McDocument.ActiveDocument;
			try
			{
				string blkName = "block" + iCycleNumber.ToString() + iCommandIndex.ToString();
				// The block is looked up by name and its document taken; a null document returns
				// false.
				var doc = McDocument.GetDocument(plugCtx.GetBlock(blkName));
				if (doc == null)
				{
					bOk = false;
					return bOk;
				}
				
				var blkref = FindBlkRef(plugCtx, doc);
				// If no reference is found, reading ID on null throws and the catch returns false;
				// on success the reference is added to the current selection.
				McObjectManager.SelectionSet.AddToSelection(blkref.ID);
			}
			catch
			{
				bOk = false;
			}
			return bOk;
		}
		#endregion
		
		#region 3dBlockConstraint constraint creation/check
		/// <summary>
		/// Block mate test: only a handle table, a command name and a number are set up here;
		/// BlockConstraintsControl does the work and its result is reported and returned.
		/// </summary>
		[CommandMethod("test_3dBlockMate", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dBlockMate()
		{
			TestItem_3dBlockConstraint[] TestArray = null;
			TestArray = new TestItem_3dBlockConstraint[]
				{	                						
					new TestItem_3dBlockConstraint( 4915, 4133 ),
					new TestItem_3dBlockConstraint( 4719, 4951 ),
					new TestItem_3dBlockConstraint( 4817, 4987 ),
					new TestItem_3dBlockConstraint( 4573, 4921 ),
					new TestItem_3dBlockConstraint( 4725, 4957 ),
					new TestItem_3dBlockConstraint( 4823, 4993 ),
					new TestItem_3dBlockConstraint( 21308, 21036 ),
					new TestItem_3dBlockConstraint( 21168, 21374 ),
					new TestItem_3dBlockConstraint( 21238, 21440 ),
					new TestItem_3dBlockConstraint( 21102, 21692 ),
					new TestItem_3dBlockConstraint( 21172, 21758 ),
					new TestItem_3dBlockConstraint( 21242, 21824 ),
					new TestItem_3dBlockConstraint( 19276, 19946 ),
					new TestItem_3dBlockConstraint( 19470, 19536 ),
					new TestItem_3dBlockConstraint( 19602, 19606 ),
					new TestItem_3dBlockConstraint( 20036, 19799 ),
					new TestItem_3dBlockConstraint( 20166, 20294 ),
					new TestItem_3dBlockConstraint( 20422, 20566 ),
					new TestItem_3dBlockConstraint( 20488, 20492 ),
					new TestItem_3dBlockConstraint( 22319, 22385 ),
					new TestItem_3dBlockConstraint( 22517, 22513 ),
					new TestItem_3dBlockConstraint( 22660, 22726 ),
					new TestItem_3dBlockConstraint( 22854, 22858 ),
					new TestItem_3dBlockConstraint( 5254, 5255 ),
					new TestItem_3dBlockConstraint( 5256, 5257 ),
					new TestItem_3dBlockConstraint( 5258, 5259 ),
					new TestItem_3dBlockConstraint( 23004, 23070 ),
					new TestItem_3dBlockConstraint( 5262, 5263 ),
					new TestItem_3dBlockConstraint( 35167, 35173 ),
					new TestItem_3dBlockConstraint( 35178, 35176 ),
					new TestItem_3dBlockConstraint( 35182, 35181 ),
					new TestItem_3dBlockConstraint( 35187, 35189 ),
					new TestItem_3dBlockConstraint( 35193, 35195 ),
					new TestItem_3dBlockConstraint( 35198, 35199 ),
					new TestItem_3dBlockConstraint( 35206, 35207 ),
					new TestItem_3dBlockConstraint( 35213, 35214 ),
					new TestItem_3dBlockConstraint( 35221, 35222 ),
					new TestItem_3dBlockConstraint( 35230, 35229 ),
					new TestItem_3dBlockConstraint( 35244, 35235 ),
					new TestItem_3dBlockConstraint( 35239, 35246 ),
					new TestItem_3dBlockConstraint( 35258, 35249 ),
					new TestItem_3dBlockConstraint( 35253, 35260 ),
					new TestItem_3dBlockConstraint( 35264, 35265 ),
					new TestItem_3dBlockConstraint( 35317, 35322 ),
					new TestItem_3dBlockConstraint( 35273, 35271 ),
					new TestItem_3dBlockConstraint( 35276, 35277 ),
					new TestItem_3dBlockConstraint( 35284, 35286 ),
					new TestItem_3dBlockConstraint( 35289, 35290 ),
					new TestItem_3dBlockConstraint( 35296, 35297 ),
					new TestItem_3dBlockConstraint( 35304, 35305 ),
					new TestItem_3dBlockConstraint( 35311, 35312 ),
					new TestItem_3dBlockConstraint( 35327, 35325 )
				};
			
			// The command name and the number 5 are passed to BlockConstraintsControl unchanged.
			string cmdName = "TEST_3dBlockMate";
			int iNumber = 5;
			bool bRes = true;
			bRes = BlockConstraintsControl(TestArray, cmdName, iNumber);
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}

		/// <summary>
		/// Block angle test, built the same way as the block mate test, with its own table and the
		/// number 4.
		/// </summary>
		[CommandMethod("test_3dBlockAngle", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dBlockAngle()
		{
			TestItem_3dBlockConstraint[] TestArray = null;

			TestArray = new TestItem_3dBlockConstraint[]
				{	                						
					new TestItem_3dBlockConstraint( 23160, 23226 ),
					new TestItem_3dBlockConstraint( 23292, 23358 ),
					new TestItem_3dBlockConstraint( 23552, 23486 ),
					new TestItem_3dBlockConstraint( 23681, 23747 ),
					new TestItem_3dBlockConstraint( 23879, 23813 ),
					new TestItem_3dBlockConstraint( 25040, 25044 ),
					new TestItem_3dBlockConstraint( 25312, 25378 ),
					new TestItem_3dBlockConstraint( 25444, 25510 ),
					new TestItem_3dBlockConstraint( 26098, 26030 ),
					new TestItem_3dBlockConstraint( 26172, 26166 ),
					new TestItem_3dBlockConstraint( 26841, 26909 ),
					new TestItem_3dBlockConstraint( 24069, 24135 ),
					new TestItem_3dBlockConstraint( 24263, 24267 ),
					new TestItem_3dBlockConstraint( 24395, 24461 ),
					new TestItem_3dBlockConstraint( 24527, 24593 ),
					new TestItem_3dBlockConstraint( 24788, 24784 ),
					new TestItem_3dBlockConstraint( 25110, 25114 ),
					new TestItem_3dBlockConstraint( 25180, 25246 ),
					new TestItem_3dBlockConstraint( 25894, 25962 ),
					new TestItem_3dBlockConstraint( 26435, 26503 ),
					new TestItem_3dBlockConstraint( 26571, 26639 ),
					new TestItem_3dBlockConstraint( 30564, 30495 ),
					new TestItem_3dBlockConstraint( 30756, 30691 ),
					new TestItem_3dBlockConstraint( 30884, 30947 ),
					new TestItem_3dBlockConstraint( 31015, 31080 ),
					new TestItem_3dBlockConstraint( 31269, 31334 ),
					new TestItem_3dBlockConstraint( 31525, 31462 ),
					new TestItem_3dBlockConstraint( 31657, 31720 ),
					new TestItem_3dBlockConstraint( 31914, 31851 ),
					new TestItem_3dBlockConstraint( 32045, 32108 ),
					new TestItem_3dBlockConstraint( 32240, 32303 ),
					new TestItem_3dBlockConstraint( 32576, 32710 ),
					new TestItem_3dBlockConstraint( 32642, 32775 ),
					new TestItem_3dBlockConstraint( 32962, 33096 ),
					new TestItem_3dBlockConstraint( 33028, 33161 ),
					new TestItem_3dBlockConstraint( 33413, 33350 ),
					new TestItem_3dBlockConstraint( 34778, 34846 ),
					new TestItem_3dBlockConstraint( 33551, 33614 ),
					new TestItem_3dBlockConstraint( 33742, 33805 ),
					new TestItem_3dBlockConstraint( 33934, 34000 ),
					new TestItem_3dBlockConstraint( 34127, 34190 ),
					new TestItem_3dBlockConstraint( 34320, 34383 ),
					new TestItem_3dBlockConstraint( 34515, 34516 ),
					new TestItem_3dBlockConstraint( 34586, 34649 ),
					new TestItem_3dBlockConstraint( 34973, 35038 )
				};
			
			string cmdName = "TEST_3dBlockAngle";
			int iNumber = 4;
			bool bRes = true;
			bRes = BlockConstraintsControl(TestArray, cmdName, iNumber);
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}

		/// <summary>
		/// Block tangent test: its table, name and the number 3 go to BlockConstraintsControl.
		/// </summary>
		[CommandMethod("test_3dBlockTangent", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dBlockTangent()
		{
			TestItem_3dBlockConstraint[] TestArray = null;
			TestArray = new TestItem_3dBlockConstraint[]
				{	            
					new TestItem_3dBlockConstraint( 14207, 14415 ),
					new TestItem_3dBlockConstraint( 27061, 27128 ),
					new TestItem_3dBlockConstraint( 27324, 27257 ),
					new TestItem_3dBlockConstraint( 27453, 27458 ),
					new TestItem_3dBlockConstraint( 27526, 27593 ),
					new TestItem_3dBlockConstraint( 27722, 27727 ),
					new TestItem_3dBlockConstraint( 27856, 27923 ),
					new TestItem_3dBlockConstraint( 29259, 29327 ),
					new TestItem_3dBlockConstraint( 29712, 29649 ),
					new TestItem_3dBlockConstraint( 29455, 29518 ),
					new TestItem_3dBlockConstraint( 30031, 30095 ),
					new TestItem_3dBlockConstraint( 29840, 29903 ),
					new TestItem_3dBlockConstraint( 30285, 30221 )
				};
			
			string cmdName = "TEST_3dBlockTangent";
			int iNumber = 3;
			bool bRes = true;
			bRes = BlockConstraintsControl(TestArray, cmdName, iNumber);
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}

		/// <summary>
		/// Block symmetry test: five handle pairs, with the number 2.
		/// </summary>
		[CommandMethod("test_3dBlockSymmetry", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dBlockSymmetry()
		{
			TestItem_3dBlockConstraint[] TestArray = null;
			TestArray = new TestItem_3dBlockConstraint[]
				{	                						
					new TestItem_3dBlockConstraint( 28268, 28274 ),
					new TestItem_3dBlockConstraint( 28078, 28174 ),
					new TestItem_3dBlockConstraint( 28342, 28348 ),
					new TestItem_3dBlockConstraint( 28857, 28792 ),
					new TestItem_3dBlockConstraint( 28985, 28922 )
				};
			
			string cmdName = "TEST_3dBlockSymmetry";
			int iNumber = 2;
			bool bRes = true;
			bRes = BlockConstraintsControl(TestArray, cmdName, iNumber);
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}

		/// <summary>
		/// Block insert test: six handle pairs, with the number 1.
		/// </summary>
		[CommandMethod("test_3dBlockInsert", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dBlockInsert()
		{
			TestItem_3dBlockConstraint[] TestArray = null;
			TestArray = new TestItem_3dBlockConstraint[]
				{	             
					new TestItem_3dBlockConstraint( 17580, 17467 ),
					new TestItem_3dBlockConstraint( 17654, 17720 ),
					new TestItem_3dBlockConstraint( 17795, 17784 ),
					new TestItem_3dBlockConstraint( 1900, 1906 ),
					new TestItem_3dBlockConstraint( 1832, 1826 ),
					new TestItem_3dBlockConstraint( 1675, 1758 )
				};
			
			string cmdName = "TEST_3dBlockInsert";
			int iNumber = 1;
			bool bRes = true;
			bRes = BlockConstraintsControl(TestArray, cmdName, iNumber);
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}
		#endregion

		#region 3dInsert constraint creation
		/// <summary>
		/// Insert test: same row flow as the mate test, but the command is given no cmdid, and the
		/// first object is moved by a fixed displacement instead of a command.
		/// </summary>
		[CommandMethod("test_3dInsert", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public bool test_a3dm_3dinsert()
		{
			// One Plane–Plane row on the first handle set, then five Plane–Plane rows on other
			// handles; element types are stored but not used in this test.
			TestItem_3dMate[] TestArray = null;
			// 1
			TestArray = new TestItem_3dMate[]
				{	                						
					new TestItem_3dMate( 1893, 10, TestItem_3dMate.Type.Plane, 2036, 10, TestItem_3dMate.Type.Plane, 2305 ),

					//2
					new TestItem_3dMate( 3507, 22, TestItem_3dMate.Type.Plane, 3506, 22, TestItem_3dMate.Type.Plane, 3434 ),
					new TestItem_3dMate( 3505, 22, TestItem_3dMate.Type.Plane, 3619, 17, TestItem_3dMate.Type.Plane, 3447 ),
					new TestItem_3dMate( 3502, 26, TestItem_3dMate.Type.Plane, 3504, 22, TestItem_3dMate.Type.Plane, 3460 ),
					new TestItem_3dMate( 3929, 22, TestItem_3dMate.Type.Plane, 3931, 5, TestItem_3dMate.Type.Plane, 4162 ),
					new TestItem_3dMate( 4374, 5, TestItem_3dMate.Type.Plane, 4384, 5, TestItem_3dMate.Type.Plane, 4229 )
			};
			bool bRes = true;
			for (int i = 0; i < TestArray.Length; i++)
			{
				bool bOk = true;
				
				McObjectId idSolidForColor = McObjectId.Null;
				McEntity objA = null;
				McEntity objB = null;
				Matrix3d objATfmOld = Matrix3d.Identity;
				Matrix3d objBTfmOld = Matrix3d.Identity;
				Matrix3d objATfm = Matrix3d.Identity;
				Matrix3d objBTfm = Matrix3d.Identity;
				Matrix3d objATfmNew = Matrix3d.Identity;
				Matrix3d objBTfmNew = Matrix3d.Identity;
				IMc3dConstraintApplicable constraintApplicableObj = null;
				bool bBlockFlag = false;	
				double constraintInitialValue = 0.0;
				try
				{
					TestItem_3dMate item = TestArray[i];
					
					idSolidForColor = McObjectId.FromHandle(item.mSolfR, McDocumentsManager.GetActiveDoc().ID);
					
					var idSolidA = McObjectId.FromHandle(item.mhEnt1);
					objA = idSolidA.GetObjectOfType<McEntity>();
					objATfm = GetObjectTfm(objA);
					
					var idSolidB = McObjectId.FromHandle(item.mhEnt2);
					objB = idSolidB.GetObjectOfType<McEntity>();
					objBTfm = GetObjectTfm(objB);
					
					// запоминаем начальное положение объекта для того,чтобы вернуть объект в начальное положение
					objATfmOld = objATfm;
					objBTfmOld = objBTfm;
					
					// Для обработки блока
					constraintApplicableObj = objA.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApplicableObj == null)
					{
						constraintApplicableObj = objA.ID.GetObjectOfType<StandardObjects.McBlockRef>();
						if (constraintApplicableObj == null)
							throw new System.NullReferenceException();
						
						bBlockFlag = true;
					}
					if(objB is StandardObjects.McBlockRef)
						bBlockFlag = true;

					// Выполняем команду создания констрейна для обработки имени команды
					// как по всем типам объектов, так и по блоку
					if (!bBlockFlag)
					{
						// Only the obj/gsm pairs are written; the first row yields "
						// obj=1893,gsm=10 obj=2036,gsm=10 num=0".
						string csFlags = null;											
						
						csFlags += " obj=" + item.mhEnt1.ToString() + ",gsm=" + item.mGSM1.ToString();
						
											
						csFlags += " obj=" + item.mhEnt2.ToString() + ",gsm=" + item.mGSM2.ToString() + " num=0";
						
						// Добавляем констрейнты
						McContext.TestExecuteCommand("3dinsert", csFlags);
				    }
				    // Refresh runs on both paths before the holder is looked up again.
				    McObjectManager.UpdateAll();
				    
				    // Для обработки блока
					constraintApplicableObj = objA.ID.GetObjectOfType<Mc3dSolid>();
					if(constraintApplicableObj == null)
					{
						constraintApplicableObj = objA.ID.GetObjectOfType<StandardObjects.McBlockRef>();
						if (constraintApplicableObj == null)
							throw new System.NullReferenceException();
					}
				    
					var arrConstraints = constraintApplicableObj.GetAttached3dConstraints();
					if (arrConstraints == null || arrConstraints.Count == 0)
					{
						bOk = false;
					}
					else
					{
					    constraintInitialValue = arrConstraints[0].Value;
						objBTfm = GetObjectTfm(objB);
						// Сдвигаем в сторону объект с которым производилась привязка и
						// проверяем как привязались объекты
						Matrix3d matrxTransl = Matrix3d.Displacement(new Vector3d(100.0, 50.0, 30.0));
						// Moves the first object by (100, 50, 30) through its database entity,
						// even when it is a history item, unlike the rotation in the angle test.
						objA.DbEntity.Transform( matrxTransl );
						
						McObjectManager.UpdateAll();
						objBTfmNew = GetObjectTfm(objB);
						// The second object must follow the displacement; an unchanged transform
						// fails the row.
						if (objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;
						
						// Запоминаем положение объекта для дальнейших сравнений
						objBTfm = objBTfmNew;
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = GetObjectTfm(objA);
					
						// Перемещаем объект в сторону с которым производили привязку на 40 по оси Y
						arrConstraints[0].Value = 40;
						
						McObjectManager.UpdateAll();
						objATfmNew = GetObjectTfm(objA);
						objBTfmNew = GetObjectTfm(objB);
						// Если позиция не поменялась, то считаем что ограничения 
						// не сработали, или сработали неправильно 
						if (objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) && objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d))
							bOk = false;
						
						// Запоминаем положение объектов для дальнейших сравнений
						objATfm = objATfmNew;
						objBTfm = objBTfmNew;
						
						// Проверка ограничения с фиксированным первым объектом
						Mc3dSolid solidA = objA as Mc3dSolid;
						// The fixed-first step runs only if the first object casts to a solid; at
						// value 80 it must stay and the second must move.
						if (solidA != null)
						{
							solidA.IsFixed = true;
						    arrConstraints[0].Value = 80;
						    
						    // Перемещаем объект на 80 по оси Y
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
						    // Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) || objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d) )
						        bOk = false;
						    solidA.IsFixed = false;
						}
						
						// Проверка ограничения с фиксированным вторым объектом
						Mc3dSolid solidB = objB as Mc3dSolid;
						if (solidB != null)
						{
							// Baselines move to the positions after the 80 step before the second
							// object is fixed.
							objATfm = objATfmNew;
							objBTfm = objBTfmNew;
							// Перемещает первый объект на 100 по оси Y
							solidB.IsFixed = true;
						    arrConstraints[0].Value = 100;
							
						    McObjectManager.UpdateAll();
						    objATfmNew = GetObjectTfm(objA);
						    objBTfmNew = GetObjectTfm(objB);
							// Если изменилась позиция обоих объектов,
						    // считаем что ограничения сработали неправильно 
						    if (!objBTfm.IsEqualTo(objBTfmNew, Mc3D.Service.Tol3d) || objATfm.IsEqualTo(objATfmNew, Mc3D.Service.Tol3d) )
						        bOk = false;
						    // Released before cleanup so the restore can move it.
						    solidB.IsFixed = false;
						}	
					}
				}
				catch
				{
					bOk = false;
				}
				
				// Удаляем констрейнты
				if (constraintApplicableObj != null)
				{
				    // Same cleanup as the other pair tests: restore the value on the block path,
				    // erase all attached constraints otherwise.
				    var constraints = constraintApplicableObj.GetAttached3dConstraints();
				    if (bBlockFlag)
				    {
				        if (constraints != null && constraints.Count > 0)
				            constraints[0].Value = constraintInitialValue;
				    }
				    else
				    {
				        foreach(var constraint in constraints)
				        {
				            constraint.DbObject.Erase();
				        }
				    }
				}
				
				// Возвращаем объект в исходное положение				
				if (objA != null)
				{
				    // Same saved·inverse(current) restore for both objects.
				    Matrix3d tfmA_tmp = GetObjectTfm(objA);
				    Matrix3d tfmA_tmp2 = tfmA_tmp.Inverse();
				    var errorMatrix = tfmA_tmp2.PreMultiplyBy( objATfmOld );
					if (objA is HistoryItem)
					    (objA as HistoryItem).TransformDependent(errorMatrix);
					else
					    objA.DbEntity.Transform(errorMatrix);
				}
				
				// Возвращаем объект в исходное положение
				if (objB != null)
				{
				    Matrix3d tfm_tmp = GetObjectTfm(objB);
				    Matrix3d tfm_tmp2 = tfm_tmp.Inverse();
				    var errorMatrix = tfm_tmp2.PreMultiplyBy( objBTfmOld );
					if (objB is HistoryItem)
					    (objB as HistoryItem).TransformDependent(errorMatrix);
					else
					    objB.DbEntity.Transform(errorMatrix);
				}
				
				McObjectManager.UpdateAll();
				// Раскращиваем объекты		
				SetColor(bOk, idSolidForColor);
				// Row result is AND-ed into the total.
				bRes	   &= bOk; // результат теста
			}
			
			// Синхронизация с контрольной сборкой	
			Common.SetTestResult(bRes);
			return bRes;
		}
		#endregion
		
		#region 3dBlockConstraint constraint check
		/// <summary>
		/// Walks the current pick set and reads each object's handle into a local; a null or empty
		/// selection skips the loop.
		/// </summary>
		[CommandMethod("test_check_bref_handle", CommandFlags.Modal | CommandFlags.Redraw |
					   				  CommandFlags.UsePickSet | CommandFlags.NoBlockEditor)]
		public void test_check_bref_handle()
		{
			var arr = McObjectManager.SelectionSet.CurrentSelection;
			if (arr != null && arr.Count > 0)
			{
				foreach(var id in arr)
				{
					long hand = id.Handle;
				}
			}
		}
		#endregion
		#endregion
	}
}
