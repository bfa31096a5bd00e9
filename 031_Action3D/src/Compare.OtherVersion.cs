/*
 * Registers four test commands that check the 3D parts in the current selection and report pass or
 * fail through Common.SetTestResult. Each test reads the current selection and passes it back to
 * SetSelection. It inspects objects only when that call returns non-zero; otherwise, or when no
 * object qualifies, the test passes. The volume and bound tests use the first qualifying part as
 * the baseline. They fail when any later part differs from it after rounding to three decimals, or
 * when a rounded value is zero. The status test walks the history children of each selected body
 * and fails on any non-Ok status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Constants;
using Pelvira.Symbols;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;
using Pelvira.ApplicationServices;

namespace Action3D
{
	[ContainsCommands()]
	class Compare
	{
		/// <summary>
		/// Shows the numbered test names as notifications; it reads no selection and sets no test
		/// result.
		/// </summary>
		[CommandMethod("3DCOMPARE_INFO", CommandFlags.NoUndoMarker | CommandFlags.InteractionUnallowed | CommandFlags.NoBlockEditor)]
		public void test000()
		{
			McContext.ShowNotification("001 3DCOMPARE_VOLUME");
			McContext.ShowNotification("002 3DCOMPARE_BOUND");
			McContext.ShowNotification("003 3DCOMPARE_STATUS_OK");
		}

		[CommandMethod("3DCOMPARE_VOLUME", CommandFlags.Session | CommandFlags.NoUndoMarker | CommandFlags.InteractionUnallowed)]
		public bool test_3DCOMPARE_VOLUME()
		{
			List<McObjectId>  selection = McObjectManager.SelectionSet.CurrentSelection;
			var result = McObjectManager.SelectionSet.SetSelection(selection);

			// -1 means no baseline has been taken yet; the first part with a host solid replaces
			// it.
			double volume = -1;
			double comparevolume;		
			bool test_failed = false;

			if(result != 0)
			{
				foreach (var id in selection)
				{
					if (id.IdentifiesObjectOfType<HistoryItem>())
					{
						HistoryItem item = id.GetObject() as HistoryItem;
						if (item != null && item.Is3dPart)
						{
							// Вычисление размеров модели
							Mc3dSolid solid = item.HostSolid;
							if(solid != null)
							{
								if (volume == -1)
									volume = Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero);

								comparevolume = Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero);

								// Both sides are rounded to three decimals, so volumes that differ
								// by less than about 0.0005 compare equal: 12.3454 and 12.3449
								// both become 12.345.
								if (volume != comparevolume)
									test_failed = true;

								if (0 == Math.Round(solid.Volume, 3, MidpointRounding.AwayFromZero))
									test_failed = true;
							}
						}
					}
				}
			}

			Common.SetTestResult(!test_failed);

			return !test_failed;
		}

		[CommandMethod("3DCOMPARE_BOUND", CommandFlags.Session | CommandFlags.NoUndoMarker | CommandFlags.InteractionUnallowed)]
		public bool test_3DCOMPARE_BOUND()
		{
			List<McObjectId> selection = McObjectManager.SelectionSet.CurrentSelection;
			var result = McObjectManager.SelectionSet.SetSelection(selection);

			double volume = -1;
			double comparevolume;
			double x;
			double y;
			double z;
			bool test_failed = false;

			if (result != 0)
			{
				foreach (var id in selection)
				{
					if (id.IdentifiesObjectOfType<McDbEntity>() && id.IdentifiesObjectOfType<HistoryItem>())
					{
						HistoryItem item = id.GetObject() as HistoryItem;
						if (item != null && item.Is3dPart)
						{
							McDbEntity solid = id.GetObject().Cast<McDbEntity>();
							if (solid != null)
							{
								BoundBlock box = solid.BoundingBox;

								if (box != null)
								{
									Vector3d xyz = box.Diagonal;

									x = Math.Round(xyz.X, 3, MidpointRounding.AwayFromZero);
									y = Math.Round(xyz.Y, 3, MidpointRounding.AwayFromZero);
									z = Math.Round(xyz.Z, 3, MidpointRounding.AwayFromZero);

									// A zero extent is replaced by 1, so a flat part contributes
									// its area instead of zeroing the product: a diagonal of (10,
									// 20, 0) gives 10 * 20 * 1 = 200.
									x = (x == 0) ? 1 : x;
									y = (y == 0) ? 1 : y;
									z = (z == 0) ? 1 : z;
									

									if (volume == -1)
										volume = Math.Round(x * y * z, 3, MidpointRounding.AwayFromZero);

									comparevolume = Math.Round(x * y * z, 3, MidpointRounding.AwayFromZero);

									if (volume != comparevolume)
										test_failed = true;

									// After that substitution the product can still round to zero
									// for tiny parts: 0.001 cubed is 1e-9, which rounds to 0 and
									// fails the test.
									if (0 == Math.Round(x * y * z, 3, MidpointRounding.AwayFromZero))
										test_failed = true;
								}
							}
						}
					}
				}
			}

			Common.SetTestResult(!test_failed);

			return !test_failed;
		}

		[CommandMethod("3DCOMPARE_STATUS", CommandFlags.Session | CommandFlags.NoUndoMarker | CommandFlags.InteractionUnallowed)]
		public bool test_3DCOMPARE_STATUS()
		{
			List<McObjectId> selection = McObjectManager.SelectionSet.CurrentSelection;
			var result = McObjectManager.SelectionSet.SetSelection(selection);

			bool test_failed = false;

			DocHistory history = McDocumentsManager.GetActiveSheet().Get3dHistory();			

			if (history != null && result != 0)
			{
				foreach (var id in selection)
				{
					if (id.IdentifiesObjectOfType<HistoryItem>())
					{
						HistoryItem item = id.GetObject() as HistoryItem;
						// The check runs on the history children of the selected item's host
						// solid, not of the item itself.
						item = item.HostSolid;

						if (item != null)
						{
							List<McObjectId> items = history.GetChildrenForItem(item.ID, true);

							foreach (var child in items)
							{
								var childitem = child.GetObject() as HistoryItem;
								var msg = childitem.Name + "(" + childitem.Status.ToString() + ")";

								// Проверка статуса операции
								if (childitem.Status != HistoryItemStatus.Ok)
									test_failed = true;

							}
						}					

					}
				}
			}

			Common.SetTestResult(!test_failed);

			return !test_failed;
		}
	}
}
