/*
 * Runs an interactive loop in which the user picks, edits and removes welds between curves and
 * surfaces, using an input jig for input and a WeldBuilder that holds the candidate welds and the
 * made welds. Edit repeats until a mode ends it: each pass rebuilds the connection curves of the
 * data and then acts on the current Command, which the jig's command ids switch. While the cursor
 * moves, OnMouseMove previews a candidate or drags a weld end, and ControlByAction applies each
 * click or cancel. All three share EditingState: ChooseWeld, the choosing/dragging flag, the
 * dragged end and the last removed weld.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using McNet3dCmnObjects.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using static Pelvira.Geometry.Unit;
using Pelvira.Mc3D;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices.StandardObjects.Linear;
using System.Text;
using static Pelvira.DatabaseServices.StandardObjects.McView;
using static Pelvira.Globals;
using static Pelvira.DatabaseServices.McDocumentsManager;
using System.Linq;

namespace McNet3dCmnObjects
{
    public class WeldDataSelectionService
    {
        /// <summary>
        /// The numeric values double as jig command ids, because Edit casts CommandID straight to
        /// this type; automatic must stay 1 and the others follow in order up to rebuild at 8.
        /// </summary>
        public enum Command
        {
            automatic = 1,
            manual,
            editing,
            back,
            terminate,
            bySurf,
            allWelds,
            rebuild
        }

        private InputJig mJig;
        private WeldBuilder mWb;
        private McTransientGraphics mTG;
        /// <summary>
        /// Passed to the WeldBuilder in the constructor and read by OnMouseMove, ControlByAction
        /// and Edit.
        /// </summary>
        private EditingState mState = new EditingState();
        /// <summary>
        /// First entity picked in manual mode; OnMouseMove refuses it as the second pick.
        /// </summary>
        private EntityGeometry mFirstInManual;
        private Command currentCommand = Command.automatic;
        /// <summary>
        /// Mode to return to after back, or after a by-surface weld is built.
        /// </summary>
        private Command prevCommand;

        Tolerance mTol = Mc3D.Service.Tol3d;

        public void SetCommand(Command command)
        {
            currentCommand = command;
        }

        public WeldDataSelectionService(ICollection<McObjectId> idsSel)
        {
            mJig = new InputJig();
            mTG = new McTransientGraphics();

            mWb = new WeldBuilder(idsSel, mTG, mState, new WeldData());
        }

        private void OnMouseMove(object sender, InputEventArgs args)
        {
            // Rejecting this hover keeps the second manual pick off the entity already picked
            // first.
            if (mFirstInManual != null && args.ObjectId == mFirstInManual.SubentId)
            {
                args.Accept = false;
                return;
            }
            
            Point3d mousePos;

            // Automatic and editing modes project the raw cursor onto the view plane, while other
            // modes use the jig's processed point. The segment from args.Point to that projection
            // is the pick line that welds are tested against.
            if (currentCommand == Command.editing || currentCommand == Command.automatic)
            {
                mousePos = args.ViewPlane.ClosestPointTo(args.RawPoint);
            }
            else
            {
                mousePos = args.ViewPlane.ClosestPointTo(args.Point);
            }

            LineSeg3d mousePointLine = new LineSeg3d(args.Point, mousePos);

            // Previews from the previous move are cleared before this move draws anything.
            mTG.HideAll();

            if (currentCommand == Command.editing)
            {
                // When chosing is false, an end of ChooseWeld is being dragged, and fromStart
                // decides whether the start or the end follows the cursor.
                if (!mState.chosing)
                {
                    if (mState.fromStart)
                    {
                        mState.ChooseWeld.SetStartPoint(mousePointLine.Line);
                    }
                    else
                    {
                        mState.ChooseWeld.SetEndPoint(mousePointLine.Line);
                    }
                }
                else
                {
                    mWb.DrawMark(mState.ChooseWeld);
                    mWb.SetWeldByLine(mousePointLine);
                }
            }


            if (currentCommand == Command.automatic)
            {
                if (mState.chosing)
                {
                    var size = McDocumentsManager.GetActiveSheet().ActiveView.GetPixelSize(mousePos);
                    // The aperture system variable gives the search size, and twice that value is
                    // passed as well.
                    double mAperSize = (int)McNativeGate.GetSystemVariable(SystemVariable.MC3D_APERTURESIZE);
                    mWb.BuildWeldByLine(mousePointLine, mAperSize, mAperSize * 2);
                    // A weld removed by the last click would be found again at once under the
                    // cursor. While the candidate equals it, the candidate is dropped; as soon as
                    // another weld is found, the mark is cleared.
                    if (mState.mDeletedWeld != null && mState.ChooseWeld != null)
                    {
                        if (mState.ChooseWeld.Equals(mState.mDeletedWeld))
                        {
                            mState.ChooseWeld = null;
                        }
                        else
                        {
                            mState.mDeletedWeld = null;
                        }
                    }
                }
            }

            // ChooseWeld is drawn here, and Draw skips it outside manual mode so it is not drawn
            // twice.
            mWb.DrawWeld(mState.ChooseWeld);
            Draw(mWb.MadeWelds);
        }

        /// <summary>
        /// Applies one jig result and returns whether Edit keeps looping.
        /// </summary>
        private bool ControlByAction(InputResult res)
        {
            if (res.Result == InputResult.ResultCode.Cancel)
            {
                // A cancel while dragging puts the moved end back to fixParam and returns to
                // choosing; a cancel while choosing returns false, which ends Edit. For example,
                // an interval [2, 8] dragged from the start to [3.5, 8] goes back to [2, 8].
                if (!mState.chosing)
                {
                    if (mState.fromStart)
                    {
                        mState.ChooseWeld.mTempInterval.Set(mState.fixParam, mState.ChooseWeld.mTempInterval.Upper);
                    }
                    else
                    {
                        mState.ChooseWeld.mTempInterval.Set(mState.ChooseWeld.mTempInterval.Lower, mState.fixParam);
                    }
                    mState.chosing = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (res.Result == InputResult.ResultCode.Normal)
            {
                if (currentCommand == Command.automatic)
                {
                    // A click that found no weld geometry or no id does nothing.
                    if (mState.ChooseWeld.WeldGeom == null || mState.ChooseWeld.ParentsId == null) return true;

                    bool dup;
                    Weld existingWeld;
                    // A different weld on the same key is moved to the next free index and handled
                    // as new. The same weld found again is removed instead, so clicking a made
                    // weld toggles it off.
                    dup = mWb.MadeWelds.mWelds.TryGetValue(mState.ChooseWeld.ParentsId, out existingWeld);

                    if (dup && !existingWeld.Equal(mState.ChooseWeld))
                    {
                        int mIdx = 0;
                        do
                        {
                            mIdx++;
                        }
                        while (mWb.MadeWelds.mWelds.ContainsKey(new PairId(mState.ChooseWeld.ParentsId.id1, mState.ChooseWeld.ParentsId.id2, mIdx)));
                        mState.ChooseWeld.ParentsId = new PairId(mState.ChooseWeld.ParentsId.id1, mState.ChooseWeld.ParentsId.id2, mIdx);
                        dup = false;
                    }

                    if (!dup)
                    {
                        var del = new List<PairId>();
                        // ExistIn reports in del the keys of made welds to drop before the new one
                        // is added; when it returns true, nothing is added.
                        if (!mWb.ExistIn(mWb.MadeWelds.mWelds, mState.ChooseWeld, out del))
                        {
                            foreach (var deletedIdx in del)
                            {
                                mWb.MadeWelds.mWelds.Remove(deletedIdx);
                            }

                            // If a surface-checked candidate has the same geometry, it replaces
                            // ChooseWeld and takes over the index chosen above.
                            List<Weld> checkedWelds = mWb.SurfacesCheck(mWb.mWelds.Values.ToList(), mWb.Surfaces);

                            foreach (var weld in checkedWelds)
                            {
                                if (weld.WeldGeom.IsEqualGeometry(mState.ChooseWeld.WeldGeom, mTol, true))
                                {
                                    weld.ParentsId.SetId(mState.ChooseWeld.ParentsId.Idx);
                                    mState.ChooseWeld = weld;
                                    break;
                                }
                            }

                            // The final key uses the two surface subentity ids together with the
                            // kept index.
                            mState.ChooseWeld.ParentsId = new PairId(mState.ChooseWeld.SurfEnt1.SubentId, mState.ChooseWeld.SurfEnt2.SubentId, mState.ChooseWeld.ParentsId.Idx);
                            mWb.MadeWelds.mWelds.Add(mState.ChooseWeld.ParentsId, mState.ChooseWeld);
                        }
                    }
                    else
                    {
                        if (existingWeld == null) return true;

                        mState.mDeletedWeld = existingWeld;
                        // Both intervals are refreshed before the removal, because the made entry
                        // can no longer be looked up by this key afterwards.
                        mWb.MadeWelds.mWelds[existingWeld.ParentsId].RefreshInterval();
                        mWb.mWelds[existingWeld.ParentsId].RefreshInterval();
                        mWb.MadeWelds.mWelds.Remove(existingWeld.ParentsId);
                    }
                }

                if (currentCommand == Command.editing)
                {
                    // A click while choosing starts dragging and stores in fixParam the end about
                    // to move, which Cancel restores. A click while dragging keeps the new end and
                    // goes back to choosing.
                    if (mState.chosing && mState.ChooseWeld.mTempInterval != null)
                    {
                        mState.chosing = false;
                        if (mState.fromStart)
                        {
                            mState.fixParam = mState.ChooseWeld.mTempInterval.Lower;
                        }
                        else
                        {
                            mState.fixParam = mState.ChooseWeld.mTempInterval.Upper;
                        }
                    }
                    else
                    {
                        mState.chosing = true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the jig command string: a header part, then one entry of id, localized text and
        /// keyword for each of terminate, by-surface and all-welds.
        /// </summary>
        private void SetCommands()
        {
            StringBuilder commands = new StringBuilder();
            commands.AppendFormat("2;{0};{1};", (int)Command.terminate, -1);

            commands.Append(string.Format("{0}/{1}/{2};",
                                          (int)Command.terminate,
                                          Strings.Terminate,
                                          "TERMAINATE"));
            commands.Append(string.Format("{0}/{1}/{2};",
                                          (int)Command.bySurf,
                                          Strings.BuildBySurface,
                                          "BUILD BY SURFACE"));
            commands.Append(string.Format("{0}/{1}/{2};",
                                          (int)Command.allWelds,
                                          Strings.CreateAllWelds,
                                          "CREATE ALL WELDS"));

            mJig.SetCommands(commands.ToString());
        }

        /// <summary>
        /// Loops until the user picks a surface the builder knows. Returns false on cancel, or when
        /// a command switches away from by-surface.
        /// </summary>
        private bool SelectSurf(ref EntityGeometry surf)
        {
            while (true)
            {
                InputResult res = mJig.GetEntity(Strings.SelectEntity, (uint)SelFilter.Surfaces | (uint)SelFilter.Libs | (uint)SelFilter.Users);
                // A command ID other than 2 switches the mode. Picking starts again only while
                // the mode stays by-surface. Only surfaces the builder knows end the loop.
                if (mJig.GetCommand().CommandID != 2 && mJig.GetCommand().CommandID > 0)
                {
                    currentCommand = (Command)mJig.GetCommand().CommandID;
                    SetCommands();
                    if (currentCommand != Command.bySurf) return false;
                    continue;
                }
                if (res.Result == InputResult.ResultCode.Cancel) return false;

                surf = res.Geometry;

                if (mWb.ContainSurface(surf.SubentId))
                {
                    break;
                }
            }

            return true;
        }

        public void Edit(WeldData data)
        {
            SetCommands();

            // Rebuild runs without cursor previews.
            if (currentCommand != Command.rebuild)
                mJig.MouseMove = OnMouseMove;

            mJig.For3d = true;
            bool go = true;
            InputResult res = null;

            // The builder takes the data before the loop; each pass then rebuilds the data's
            // connection curves from its current welds.
            mWb.SetWeldData(data);

            try
            {
                while (go)
                {
                    data.MakeConnectionCurves();

                    // Back restores the mode saved by the last switch.
                    if (currentCommand == Command.back)
                    {
                        currentCommand = prevCommand;
                        SetCommands();
                    }

                    if (currentCommand == Command.terminate)
                    {
                        return;
                    }

                    if (currentCommand == Command.automatic)
                    {
                        mJig.AutoHighlight = false;
                        res = mJig.GetPoint(Strings.SelectWeld);
                        // Any command other than automatic saves this mode in prevCommand. The
                        // click result is still passed to ControlByAction in this pass.
                        if (mJig.GetCommand().CommandID != 1 && mJig.GetCommand().CommandID > 0)
                        {
                            prevCommand = currentCommand;
                            currentCommand = (Command)mJig.GetCommand().CommandID;
                            SetCommands();
                        }

                        go = ControlByAction(res);
                        if (!go)
                        {
                            return;
                        }
                    }

                    // Manual mode needs two picks, and the first must be a curve or surface the
                    // builder knows, otherwise the pass starts over.
                    if (currentCommand == Command.manual)
                    {
                        mJig.AutoHighlight = true;
                        mState.ChooseWeld = null;
                        bool isCurve = false;
                        bool isSurface = false;
                        mState.ChooseWeld = null;
                        mFirstInManual = null;

                        res = mJig.GetEntity(Strings.SelectEntity + " 1", (uint)SelFilter.Curves | (uint)SelFilter.Surfaces | (uint)SelFilter.Libs | (uint)SelFilter.Users);
                        if (mJig.GetCommand().CommandID != 2 && mJig.GetCommand().CommandID > 0)
                        {
                            prevCommand = currentCommand;
                            currentCommand = (Command)mJig.GetCommand().CommandID;
                            SetCommands();
                            continue;
                        }
                        if (res.Result == InputResult.ResultCode.Cancel) return;

                        EntityGeometry firstSubEnt = res.Geometry;

                        isCurve = mWb.ContainCurve(firstSubEnt.SubentId);
                        isSurface = mWb.ContainSurface(firstSubEnt.SubentId);

                        if (!isSurface && !isCurve)
                        {
                            continue;
                        }

                        mFirstInManual = firstSubEnt;

                        res = mJig.GetEntity(Strings.SelectEntity + " 2", (uint)SelFilter.Curves | (uint)SelFilter.Surfaces | (uint)SelFilter.Libs | (uint)SelFilter.Users);
                        if (mJig.GetCommand().CommandID != 2 && mJig.GetCommand().CommandID > 0)
                        {
                            prevCommand = currentCommand;
                            currentCommand = (Command)mJig.GetCommand().CommandID;
                            SetCommands();
                            continue;
                        }
                        if (res.Result == InputResult.ResultCode.Cancel) return;
                        EntityGeometry secondSubEnt = res.Geometry;

                        // If a made weld exists under the pair's key, it and the welds at each
                        // following index are refreshed and removed, and nothing is built. Only a
                        // pair with no made weld reaches BuildWeld. For example, with welds at the
                        // first key and at index 1, both are removed and mIdx ends at 2.
                        Action<EntityGeometry, EntityGeometry, WeldType> createManual = (e1, e2, type) =>
                        {
                            Weld weld = new Weld();
                            weld.Set(type, e1, e2, data.mWidth, 0);
                            int mIdx = 0;

                            Weld existWeld;
                            while (mWb.MadeWelds.mWelds.TryGetValue(weld.ParentsId, out existWeld))
                            {
                                mWb.mWelds[existWeld.ParentsId].RefreshInterval();
                                mWb.MadeWelds.mWelds[existWeld.ParentsId].RefreshInterval();

                                mWb.MadeWelds.mWelds.Remove(existWeld.ParentsId);
                                weld.SetId(++mIdx);
                            }

                            if (mIdx == 0)
                            {
                                mWb.BuildWeld(e1, e2, type, data.mWidth);
                            }                            
                        };

                        // For curve-surface and surface-surface welds the surface pick is passed
                        // first. When the second pick is a curve, the picks keep their order; when
                        // the second pick is a surface, they are swapped.
                        if (mWb.ContainCurve(secondSubEnt.SubentId))
                        {
                            if (isCurve)
                            {
                                createManual(firstSubEnt, secondSubEnt, WeldType.CurveCurve);
                            }
                            if (isSurface)
                            {
                                createManual(firstSubEnt, secondSubEnt, WeldType.CurveSurface);
                            }
                        }
                        if (mWb.ContainSurface(secondSubEnt.SubentId))
                        {
                            if (isCurve)
                            {
                                createManual(secondSubEnt, firstSubEnt, WeldType.CurveSurface);
                            }

                            if (isSurface)
                            {
                                createManual(secondSubEnt, firstSubEnt, WeldType.SurfaceSurface);
                            }
                        }
                    }

                    if (currentCommand == Command.editing)
                    {
                        mJig.AutoHighlight = false;
                        res = mJig.GetPoint(Strings.SelectWeld);
                        // A switch away from editing still passes the click to ControlByAction,
                        // then starts the next pass in the new mode.
                        if (mJig.GetCommand().CommandID != 3 && mJig.GetCommand().CommandID > 0)
                        {
                            currentCommand = (Command)mJig.GetCommand().CommandID;
                            SetCommands();
                            go = ControlByAction(res);
                            continue;
                        }
                        go = ControlByAction(res);
                        if (!go)
                        {
                            return;
                        }
                    }

                    if (currentCommand == Command.bySurf)
                    {
                        mJig.AutoHighlight = true;
                        mState.ChooseWeld = null;

                        EntityGeometry firstSurf = null;
                        EntityGeometry secondSurf = null;

                        // Picked surfaces are shown in blue on a separate graphics set, which is
                        // hidden after the weld is built or when the mode changes.
                        McTransientGraphics SelectedSurfs = new McTransientGraphics();

                        if (!SelectSurf(ref firstSurf))
                        {
                            // A mode change goes on to the next pass; a cancel ends Edit.
                            if (currentCommand != Command.bySurf) continue;
                            return;
                        }

                        firstSurf.Color = Color.Blue;

                        SelectedSurfs.Show(firstSurf);

                        if (!SelectSurf(ref secondSurf))
                        {
                            if (currentCommand != Command.bySurf)
                            {
                                SelectedSurfs.HideAll();
                                continue;
                            }
                            return;
                        }

                        secondSurf.Color = Color.Blue;

                        SelectedSurfs.Show(secondSurf);

                        mWb.BuildSurfToSurfWeld(firstSurf, secondSurf);

                        if (mWb.MadeWelds.mWelds.Count > 0)
                        {
                            // A new Weld built from the last made weld becomes ChooseWeld.
                            mState.ChooseWeld = new Weld(mWb.MadeWelds.mWelds.Last().Value);
                        }

                        SelectedSurfs.HideAll();

                        // After one surface pair, the mode returns to prevCommand.
                        currentCommand = prevCommand;
                        SetCommands();
                    }

                    if (currentCommand == Command.allWelds)
                    {
                        mJig.AutoHighlight = false;

                        // Every candidate passes through SurfacesCheck and is keyed by its surface
                        // pair. An equal weld on the same key is skipped, and a different one
                        // takes the next free index. mIdx is not reset between welds, so indices
                        // keep rising over the whole run. This mode ends Edit after one pass.
                        List<Weld> welds = new List<Weld>(mWb.BuildAllWelds());

                        List<Weld> checkedWelds = mWb.SurfacesCheck(welds, mWb.Surfaces);

                        int mIdx = 1;

                        foreach (Weld weld in checkedWelds)
                        {
                            weld.ParentsId = new PairId(weld.SurfEnt1.SubentId, weld.SurfEnt2.SubentId);

                            if (mWb.MadeWelds.mWelds.ContainsKey(weld.ParentsId))
                            {
                                if (mWb.MadeWelds.mWelds[weld.ParentsId].Equal(weld))
                                    continue;

                                while (mWb.MadeWelds.mWelds.ContainsKey(weld.ParentsId))
                                    weld.ParentsId.SetId(mIdx++);
                            }

                            mWb.MadeWelds.mWelds.Add(weld.ParentsId, weld);
                        }

                        return;
                    }

                    if (currentCommand == Command.rebuild)
                    {
                        // Rebuild replaces every made weld with the welds RebuildWelds returns for
                        // data, then ends Edit.
                        List<Weld> welds = new List<Weld>(mWb.RebuildWelds(data));

                        mWb.MadeWelds.mWelds.Clear();

                        int mIdx = 1;

                        foreach (Weld weld in welds)
                        {
                            // A clash on the same pair takes the next index not yet in use.
                            while (mWb.MadeWelds.mWelds.ContainsKey(weld.ParentsId))
                                weld.ParentsId.SetId(mIdx++);

                            mWb.MadeWelds.mWelds.Add(weld.ParentsId, weld);
                        }
                        return;
                    }
                }
            }
            finally
            {
                mTG.HideAll();
            }
        }

        public void Update(WeldData data)
        {
            // The copy keeps the entries to rebuild after the builder takes data and its made
            // welds are cleared. Each entry is rebuilt with its own width and the service's 3D
            // tolerance.
            var copyOfWelds = new Dictionary<PairId, Weld>(data.mWelds);

            mWb.SetWeldData(data);

            mWb.MadeWelds.mWelds.Clear();

            foreach (var wld in copyOfWelds)
            {
                mWb.BuildWeld(wld.Value, wld.Value.mWidth, Mc3D.Service.Tol3d);
            }
        }

        public void Draw(WeldData data)
        {
            foreach (var weld in data.mWelds)
            {
                // OnMouseMove draws ChooseWeld, so it is skipped here except in manual mode.
                if (weld.Value.Equals(mState.ChooseWeld) && currentCommand != Command.manual) continue;

                mWb.DrawWeld(weld.Value);
            }

            // connectionCurves must already have been filled by MakeConnectionCurves. Each curve
            // is drawn through a temporary curve-curve weld with empty entities, the data's width
            // and a fixed id.
            foreach (var crv in data.connectionCurves)
            {
                EntityGeometry geometry = crv;
                Weld w = new Weld(WeldType.CurveCurve,
                                  new EntityGeometry(), new EntityGeometry(),
                                  crv, data.mWidth, 0);

                w.SetId(9000);

                mWb.DrawWeld(w);
            }
        }
    }
}
