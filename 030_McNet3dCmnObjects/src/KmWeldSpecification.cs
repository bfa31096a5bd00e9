/*
 * Builds a weld specification table. It collects weld objects, groups them into rows by standard,
 * symbol and rounded leg, fills a template table loaded from the database, and copies that table
 * into a WeldSpecTableExt entity. The parameterless constructor runs the interactive path:
 * SelectingWelds, CreateTable, AddToCurrentDocument, then MoveTable. The two-argument constructor
 * only refills an existing entity from a given list of weld ids. The shared state is m_weldsIds
 * and m_TableExt: the ids must be set before CreateTable, and the entity must exist before
 * CreateTable copies into it.
 */
namespace McNet3dCmnObjects
{
    public class KmWeldSpecification
    {
        /// <summary>
        /// Database id of the template table that CreateTable loads; if that load fails, no table
        /// is produced.
        /// </summary>
        public const long TEMPLATE_DB_ID = 5532511887725379897;
        /// <summary>
        /// Entity that receives the filled table; Table, SaveTable, MoveTable and OnJigMouseMove
        /// all go through it, so it must be assigned first.
        /// </summary>
        private WeldSpecTableExt m_TableExt;
        /// <summary>
        /// Placement starts immediately; if no welds are selected, m_TableExt is left unassigned.
        /// </summary>
        public KmWeldSpecification()
        {
            PlaceSpecification();
        }

        /// <summary>
        /// Refills an existing entity from stored ids without prompting, adding to the document or
        /// moving; the CreateTable result is not checked here.
        /// </summary>
        public KmWeldSpecification(List<McObjectId> weldIds, WeldSpecTableExt tableExt)
        {
            m_TableExt = tableExt;
            m_weldsIds = weldIds;
            CreateTable();

        }

        public Pelvira.Symbols.Tables.McTable Table 
        {
            get
            {
                return m_TableExt.Table;
            }
        }

        /// <summary>
        /// Tags the entity through custom properties with a flag and the current weld id array.
        /// </summary>
        public void SaveTable()
        {
            m_TableExt.DbEntity.CustomProperties["IsWeldSpec"] = true;
            m_TableExt.DbEntity.CustomProperties["WeldIdsArr"] = m_weldsIds.ToArray();

        }

        /// <summary>
        /// The new entity gets its own copy of the selected ids; it is added to the document only
        /// after the template loaded, and then the user places it.
        /// </summary>
        public void PlaceSpecification()
        {
            if (!SelectingWelds())
            {
                return;
            }
            m_TableExt = new WeldSpecTableExt();
            m_TableExt.weldIds = new List<McObjectId>(m_weldsIds);
            
            if (CreateTable() == hresult.e_Fail)
            {
                return;
            }
            m_TableExt.DbEntity.AddToCurrentDocument();
            MoveTable();
        }

        /// <summary>
        /// One specification line. Length is divided by 1000 on construction (2500 becomes 2.5),
        /// and the Length, Mass and Leg getters round to MathRoundingNumber digits.
        /// </summary>
        private struct WeldTableRow
        {
            public WeldTableRow(string standard, string weldType, double leg, double length, double mass)
            {
                this.Standard = standard;
                this.Symbol = weldType;
                this.leg = leg;
                this.length = length / 1000;
                this.mass = mass;
                MathRoundingNumber = 2;
            }
            public WeldTableRow(string standard, string weldType, double leg)
            {
                this.Standard = standard;
                this.Symbol = weldType;
                this.leg = leg;
                this.length = 0;
                this.mass = 0;
                MathRoundingNumber = 2;
            }
            public WeldTableRow(KmWeldInst weld)
            {
                this.Standard = weld.WeldStandart;
                this.Symbol = weld.WeldSymbol;
                this.leg = weld.WeldLeg;
                this.length = weld.WeldLength / 1000;
                this.mass = weld.WeldMass;
                MathRoundingNumber = 2;
            }

            /// <summary>
            /// Number of decimal digits for the rounding getters; every constructor sets it to 2.
            /// </summary>
            public int MathRoundingNumber { get; set; }
            public string Standard { get; set; }
            public string Symbol { get; set; }

            /// <summary>
            /// Reads are rounded, writes store the raw value, so each += in CombineWelds starts
            /// from the rounded value: 1.234 + 0.5 is stored as 1.73.
            /// </summary>
            public double Length
            {
                get 
                {
                    return System.Math.Round(length, MathRoundingNumber);

                }

                set 
                { 
                    length = value;

                } 
            }
            public double Mass
            {
                get
                {
                    return System.Math.Round(mass, MathRoundingNumber);

                }

                set
                {
                    mass = value;

                }
            }
            public double Leg
            {
                get
                {
                    return System.Math.Round(leg, MathRoundingNumber);

                }

                set
                {
                    leg = value;

                }
            }
            private double length;
            private double mass;
            private double leg;

            public void CombineWelds(List<KmWeldInst> welds)
            {
                foreach(KmWeldInst weld in welds)
                {
                    CombineWelds(weld);
                }
            }
            /// <summary>
            /// Adds one weld's length (divided by 1000) and mass; as this is a struct, callers must
            /// store the changed copy back, as PrepareTableData does.
            /// </summary>
            public void CombineWelds(KmWeldInst weld)
            {
                this.Length += weld.WeldLength / 1000;
                this.Mass += weld.WeldMass;
            }

            /// <summary>
            /// Row identity for List.IndexOf: length and mass are ignored, and Leg is compared
            /// after rounding, so legs 5.001 and 4.999 both read as 5 and merge.
            /// </summary>
            public override bool Equals(object? obj)
            {
                WeldTableRow other = (WeldTableRow)obj;
                return this.Standard.Equals(other.Standard) && this.Symbol.Equals(other.Symbol) && this.Leg.Equals(other.Leg);
            }
            /// <summary>
            /// Hashes the same three fields as Equals; unchecked lets the 17/31 multiply-add wrap
            /// on overflow instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                int result = 17;

                unchecked
                {
                    result = result * 31 + this.Standard.GetHashCode();
                    result = result * 31 + this.Symbol.GetHashCode();
                    result = result * 31 + this.Leg.GetHashCode();
                }

                return result;
            }
        }

        /// <summary>
        /// Column positions in the template: standard, symbol, leg, length, mass.
        /// </summary>
        private const short STANDART_INDEX = 0;
        private const short SYMBOL_INDEX = 1;
        private const short LEG_INDEX = 2;
        private const short LENGTH_INDEX = 3;
        private const short MASS_INDEX = 4;

        /// <summary>
        /// Ids of the welds to list, set by SelectingWelds or by the second constructor.
        /// </summary>
        private List<McObjectId> m_weldsIds;

        /// <summary>
        /// Grouped and sorted rows produced by PrepareTableData and consumed by FillTable.
        /// </summary>
        private List<WeldTableRow> m_tableRows;

        /// <summary>
        /// Uses the current selection when it is not empty, otherwise prompts the user. Only ids
        /// whose objects are KmWeldInst are kept. Returns false on an empty prompt result or when
        /// no weld remains, which stops PlaceSpecification.
        /// </summary>
        private bool SelectingWelds()
        {
            m_weldsIds = new List<McObjectId>();
            ICollection<McObjectId> selectedWelds;
            if(McObjectManager.SelectionSet.CurrentSelection.Count == 0)
            {
                selectedWelds = McObjectManager.SelectObjects(Resources.Strings.SelectObjects);
                if (selectedWelds.Count == 0)
                {
                    return false;
                }
            }

            else
            {
                selectedWelds = McObjectManager.SelectionSet.CurrentSelection;
            }

            foreach (McObjectId id in selectedWelds)
            {
                if (id.GetObject() as McEntity is KmWeldInst)
                {
                    m_weldsIds.Add(id);
                    continue;
                }

            }



            if (m_weldsIds.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the template into a temporary table, fills it, then copies it into m_TableExt.
        /// Returns e_Fail only when the template load fails, otherwise 0.
        /// </summary>
        private Pelvira.hresult CreateTable()
        {
            McTable table = new McTable();
            if (!table.LoadFromBase(TEMPLATE_DB_ID))
            {
                return hresult.e_Fail;
            }
            FillTable(table);

            m_TableExt.CloneOtherTableEntity(table);
            return 0;
        }



        /// <summary>
        /// Data rows start right after the header rows. Example: 2 header rows and 3 grouped rows
        /// fill rows 2 to 4, leftover template data rows from row 5 are deleted, and the totals of
        /// the rounded lengths and masses go to the last row.
        /// </summary>
        private void FillTable(McTable table)
        {
            PrepareTableData();

            int headerSize = GetHeaderSize(table);

            double length = 0;
            double mass = 0;

            for (int i = 0; i < m_tableRows.Count; i++)
            {
                // Grows the data section when there are more rows than the template provides.
                AddOrGetDataRow(i + headerSize, table);
                table.SetCellText(i + headerSize, STANDART_INDEX, m_tableRows[i].Standard);
                table.SetCellText(i + headerSize, SYMBOL_INDEX, m_tableRows[i].Symbol);
                table.SetCellText(i + headerSize, LEG_INDEX, m_tableRows[i].Leg.ToString());
                table.SetCellText(i + headerSize, LENGTH_INDEX, m_tableRows[i].Length.ToString());
                table.SetCellText(i + headerSize, MASS_INDEX, m_tableRows[i].Mass.ToString());
                length += m_tableRows[i].Length;
                mass += m_tableRows[i].Mass;
            }

            DeleteDataRows(headerSize + m_tableRows.Count, table);

            // The final row is treated as the totals row, so the template must end with it.
            int totalLength = table.Rows.Count - 1;
            table.SetCellText(totalLength, LENGTH_INDEX, length.ToString());
            table.SetCellText(totalLength, MASS_INDEX, mass.ToString());

            // Alignment runs last so that rows added above are covered too.
            SetCellsCenterAlign(table);
        }
        private void SetCellsCenterAlign(McTable table)
        {
            
            foreach (var row in table.Rows)
            {
                foreach(var cell in row.Cells)
                {
                    cell.VerticalTextAlign = Pelvira.Geometry.VertTextAlign.Center;
                    cell.HorizontalTextAlign = Pelvira.Geometry.HorizTextAlign.Center;
                }
            }
        }

        /// <summary>
        /// Welds with IncludeInSpecification off are skipped. Each remaining weld either opens a
        /// row or is merged into the equal one. The row is read, changed and written back because
        /// the list indexer returns a copy. Rows are finally ordered by symbol with String.Compare.
        /// </summary>
        private void PrepareTableData()
        {
            m_tableRows = new List<WeldTableRow>();

            for (int i = 0; i < m_weldsIds.Count; i++)
            {
                KmWeldInst weld = m_weldsIds[i].GetObject() as KmWeldInst;
                if (weld.IncludeInSpecification)
                {
                    WeldTableRow row = new WeldTableRow(weld);
                    int ind = m_tableRows.IndexOf(row);
                    if (ind == -1)
                    {
                        m_tableRows.Add(row);
                    }
                    else
                    {
                        WeldTableRow existing = m_tableRows[ind];
                        existing.CombineWelds(weld);
                        m_tableRows[ind] = existing;
                    }
                }
                
            }
           
            m_tableRows.Sort((x, y) => String.Compare(x.Symbol, y.Symbol));
        }

        /// <summary>
        /// The table itself is excluded from the jig while it follows the cursor. Cancelling erases
        /// the entity already added; otherwise it stays where the last mouse move put it.
        /// </summary>
        private void MoveTable()
        {
            InputJig jig = new InputJig();
            jig.ExcludeObject(m_TableExt.ID);
            jig.MouseMove = OnJigMouseMove;
            var res = jig.GetPoint("Выберите точку вставки таблицы:");
            if (res.Result == InputResult.ResultCode.Cancel)
            {
                m_TableExt.DbEntity.Erase();
                return;
                
            }
        }

        /// <summary>
        /// Each mouse move shifts the entity so that its bounding-box maximum corner lands on the
        /// cursor point.
        /// </summary>
        protected void OnJigMouseMove(object? _em, InputEventArgs args)
        {
            m_TableExt.TryModify();
            Pelvira.Geometry.Point3d point = m_TableExt.DbEntity.BoundingBox.GetMaximumPoint();
            Pelvira.Geometry.Matrix3d shift = Pelvira.Geometry.Matrix3d.Displacement(args.Point - point);
            m_TableExt.DbEntity.Transform(shift);
            m_TableExt.DbEntity.Update();
        }
        /// <summary>
        /// Deleting shifts the next row into the same index, so the index never advances; the loop
        /// stops at the first non-data row or at the end.
        /// </summary>
        public void DeleteDataRows(int iRowFrom, Pelvira.Symbols.Tables.McTable table)
        {
            while (iRowFrom < table.Rows.Count && (int)table.Rows[iRowFrom].SectionType ==
                (int)Pelvira.Symbols.Tables.SectionTypeEnum.Data)
            {
                table.Rows.Delete(iRowFrom);
            }
        }

        /// <summary>
        /// Public form working on the entity's own table; a negative index returns false.
        /// </summary>
        public bool AddOrGetDataRow(int iRow)
        {
            if (iRow < 0)
            {
                return false;
            }
            return AddOrGetDataRow(iRow, m_TableExt.Table);
        }

        /// <summary>
        /// Past the end, the last row is copied and appended; an existing data row is reused as is;
        /// otherwise CopyRange is called from the row above.
        /// </summary>
        private bool AddOrGetDataRow(int iRow, Pelvira.Symbols.Tables.McTable table)
        {
            if (iRow >= table.Rows.Count)
            {
                return table.Rows.Copy(table.Rows.Count - 1);
            }

            if ((int)table.Rows[iRow].SectionType == (int)Pelvira.Symbols.Tables.SectionTypeEnum.Data)
            {
                return true;
            }
            return table.Rows.CopyRange(iRow - 1, iRow, 1, true);
        }

        /// <summary>
        /// Counts the leading header and continuation rows, which equals the index of the first
        /// data row: header, continuation, data gives 2. A null table gives 0.
        /// </summary>
        public int GetHeaderSize(Pelvira.Symbols.Tables.McTable table)
        {
            if (table == null)
            {
                return 0;
            }

            int startDataInd = 0;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                Pelvira.Symbols.Tables.SectionTypeEnum sectionType = table.Rows[i].SectionType;
                if (sectionType != Pelvira.Symbols.Tables.SectionTypeEnum.Header &&
                    sectionType != Pelvira.Symbols.Tables.SectionTypeEnum.Continuation)
                {
                    break;
                }
                startDataInd++;
            }

            return startDataInd;
        }
    }
}
