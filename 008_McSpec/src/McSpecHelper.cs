/*
 * Static helpers for specification objects in a Pelvira document. They read a format block's
 * properties, narrow the format choice list, resolve partition ids from tree view models, and move
 * leaders between specifications after records are cut and pasted. They also parse denomination
 * strings, filter and group specification records, walk the specification-object tree, toggle
 * record attribute bits and create new specification objects. The class keeps no state of its own,
 * and every method works directly on the document model passed in or found through
 * McObjectManager. GetImplRecords builds on the GetRecords filter, and CreateSpecObj ends by
 * calling CheckActiveSpecificationObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.CustomStandardProperties;
using Pelvira.DatabaseServices;
using Pelvira.DocumentManagement;
using Pelvira.Geometry;
using Pelvira.Properties;
using Pelvira.Properties.UITypeEditors;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.Symbols.Reports;
using Pelvira.Symbols.Specification;
using Pelvira.Symbols.Specification.PM;
using Pelvira.Utility.Conditions;

using Pelvira.Wpf;
using Pelvira.Wpf.Converters;

using McPropertyEditor;
using System.Windows;

namespace McSpec
{
    /// <summary>
    /// Has only static methods and no fields, so callers never need an instance and nothing is
    /// shared between calls.
    /// </summary>
    public class McSpecHelper
    {
        /// <summary>
        /// Reads three named properties from the format's DbEntity, viewed as a McPropertySource,
        /// and returns each as a string. A missing property or a null value leaves that output
        /// empty. The result is true whenever fmt is non-null, even if all three outputs stay
        /// empty, and false only for a null fmt.
        /// </summary>
        public static bool GetFormatProperties(McFormat fmt, out string Designation, out string Denomination, out string Format)
        {
            // The outputs are assigned before the null check, so callers get empty strings rather
            // than nulls even when the method returns false.
            Designation = string.Empty;
            Denomination = string.Empty;
            Format = string.Empty;
            if (fmt != null)
            {
                // One variable is reused for all three lookups, and it is reassigned from GetValue
                // before each test, so no value leaks from one property into the next.
                object propertyValue = null;
                McProperty prop = ((McPropertySource)fmt.DbEntity).ObjectProperties.GetProperty("Designation");
                if (prop != null)
                {
                    propertyValue = prop.GetValue();
                    if (propertyValue != null)
                    {
                        Designation = propertyValue.ToString();
                    }
                }
                // The "DrawingName" property feeds the Denomination output, so the property name
                // and the output name differ on purpose.
                prop = ((McPropertySource)fmt.DbEntity).ObjectProperties.GetProperty("DrawingName");
                if (prop != null)
                {
                    propertyValue = prop.GetValue();
                    if (propertyValue != null)
                    {
                        Denomination = propertyValue.ToString();
                    }
                }
                prop = ((McPropertySource)fmt.DbEntity).ObjectProperties.GetProperty("Format");
                if (prop != null)
                {
                    propertyValue = prop.GetValue();
                    if (propertyValue != null)
                    {
                        Format = propertyValue.ToString();
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills a type converter's standard value list from Constants.FormatValues, and a null
        /// converter is ignored. For a bound format, the first entry of the list is dropped.
        /// </summary>
        public static void Set_FormatValues(StandardValuesTypeConverter tc, bool IsFormatBound)
        {
            if (tc != null)
            {
                if (IsFormatBound)
                {
                    // GetRange(1, Count - 1) copies every entry except index 0 into a new list;
                    // for example, five values give four, starting at the second. The list must
                    // have at least one entry, or GetRange throws.
                    tc.StandardValues = Constants.FormatValues.GetRange(1, Constants.FormatValues.Count - 1);
                }
                else
                {
                    // The unbound case assigns the shared constant list itself rather than a copy.
                    tc.StandardValues = Constants.FormatValues;
                }
            }
        }

        /// <summary>
        /// Looks up the partition id on either a record node or a partition node, testing the
        /// record node first. Any other view model type logs a message and returns -1; a null view
        /// model returns -1 without logging.
        /// </summary>
        public static int GetPartitionID(ViewModels.SpecBaseNodeViewModel vm)
        {
            if (vm != null)
            {
                ViewModels.SpecRecNodeViewModel svmrn = vm as ViewModels.SpecRecNodeViewModel;
                if (svmrn != null)
                    return svmrn.PartitionID;
                ViewModels.SpecPartitionNodeViewModel svmpn = vm as ViewModels.SpecPartitionNodeViewModel;
                if (svmpn != null)
                    return svmpn.PartitionID;
                McContext.DebugOutputMessage("Error: cant get partition id.");
            }
            return -1;
        }

        /// <summary>
        /// Moves leaders after records are cut from source specifications and pasted into specDest.
        /// RecordsMoveMap is keyed by source specification object id, and each value maps an old
        /// record id in that source to its new record id in specDest. A null specDest or an empty
        /// map returns at once. For each valid pair, the leaders that reference the old record are
        /// either moved whole to specDest or lose only that record and stay on the source.
        /// </summary>
        public static void CutPaste_MoveLeaders(Pelvira.Symbols.Specification.McSpecification specDest, Dictionary<McObjectId, Dictionary<int, int>> RecordsMoveMap)
        {
            if (specDest == null || RecordsMoveMap.Count == 0)
            {
                return;
            }
            foreach (McObjectId spec_source_id in RecordsMoveMap.Keys)
            {
                // Null source ids, and entries whose map is null or empty, are skipped without a
                // message.
                if (!spec_source_id.IsNull)
                {
                    Dictionary<int, int> moveMap = RecordsMoveMap[spec_source_id];
                    if (moveMap != null && moveMap.Count != 0)
                    {
                        // The id must resolve to a specification object that has a specification;
                        // if either step fails, the whole entry is skipped.
                        McSpecificationObject spec_source_obj = spec_source_id.GetObject() as McSpecificationObject;
                        if (spec_source_obj != null)
                        {
                            McSpecification spec_source = spec_source_obj.getSpecification();
                            if (spec_source != null)
                            {
                                // цикл по переносимым строкам
                                foreach (int oldRecID in moveMap.Keys)
                                {
                                    // Negative old or new record ids mark records that were not
                                    // placed, so those pairs are left alone.
                                    if (oldRecID < 0)
                                    {
                                        continue;
                                    }
                                    int newRecID = moveMap[oldRecID];
                                    if (newRecID < 0)
                                    {
                                        continue;
                                    }
                                    // The source's leaders are queried again for every old record
                                    // id, not once per source specification.
                                    List<SpecLeaderInfo> all_spec_leaders = new List<SpecLeaderInfo>();
                                    foreach (SpecLeaderInfo sli in spec_source.GetLeaders())
                                    {
                                        foreach (SpecLeaderItemInfo item in sli.items)
                                        {
                                            if (item.iRecordId == oldRecID)
                                            {
                                                // The break keeps a leader from being added twice
                                                // when it lists the same record in more than one
                                                // item.
                                                all_spec_leaders.Add(sli);
                                                break;
                                            }
                                        }
                                    }
                                    foreach (SpecLeaderInfo leader_info in all_spec_leaders)
                                    {
                                        McSpecLeader mcSpecLeader = McObjectManager.GetObject(leader_info.idLeader) as McSpecLeader;
                                        if (mcSpecLeader != null)
                                        {
                                            List<SpecLeaderItemInfo> items = leader_info.items;
                                            if (items != null && items.Count > 0)
                                            {
                                                // A leader with several items moves as a whole only
                                                // when every one of its records is being moved. For
                                                // example, with items for records 3 and 7 and a map
                                                // {3→10, 7→11}, the items become 10 and 11 and the
                                                // leader goes to specDest. With the map {3→10}, only
                                                // the item for record 3 is removed and the leader
                                                // stays on the source.
                                                if (items.Count > 1)
                                                {
                                                    // выносим из выноски позиции
                                                    bool isOurSet = true;
                                                    foreach (SpecLeaderItemInfo item in leader_info.items)
                                                    {
                                                        if (!moveMap.ContainsKey(item.iRecordId))
                                                        {
                                                            isOurSet = false;
                                                            break;
                                                        }
                                                    }

                                                    if (isOurSet)
                                                    {
                                                        foreach (SpecLeaderItemInfo item in leader_info.items)
                                                        {
                                                            // Every item is remapped to its new record id, and
                                                            // its position is reset to 0 before the leader is
                                                            // registered in the destination.
                                                            item.iRecordId = moveMap[item.iRecordId];
                                                            item.iPosition = 0;
                                                        }

                                                        McObjectId linkId;

                                                        // The leader is detached from the source first, both
                                                        // as a leader and through its object link, so that
                                                        // the source no longer refers to it once specDest
                                                        // takes it over.
                                                        spec_source.RemoveLeader(leader_info.idLeader);

                                                        linkId = mcSpecLeader.ObjectLink();

                                                        if (!linkId.IsNull)
                                                        {
                                                            spec_source.RemoveObjectLink(linkId);
                                                        }

                                                        // The leader is repointed to the destination's spec
                                                        // object before specDest stores and refreshes it.
                                                        // The leader then updates against specDest with the
                                                        // flag false and then true, and its entity is
                                                        // written last.
                                                        mcSpecLeader.SetSpecObjectID((McObjectId)specDest.GetSpecObjectID());

                                                        specDest.SetLeader(leader_info);

                                                        specDest.UpdateLeaderInfo(leader_info.idLeader);

                                                        mcSpecLeader.UpdateSpecification(specDest, false);
                                                        mcSpecLeader.UpdateSpecification(specDest, true);

                                                        mcSpecLeader.DbEntity.Update();
                                                    }
                                                    else
                                                    {
                                                        // Only the items for the moved record are removed;
                                                        // the leader is stored back on the source and
                                                        // refreshed against it, with the same
                                                        // false-then-true call order.
                                                        leader_info.items.RemoveAll(item => item.iRecordId == oldRecID);
                                                        spec_source.SetLeader(leader_info);
                                                        mcSpecLeader.UpdateSpecification(spec_source, false);
                                                        mcSpecLeader.UpdateSpecification(spec_source, true);
                                                        // The record at newRecID in specDest gets no leader
                                                        // from this branch, so its SpecRAUpdateByLeader and
                                                        // SpecRACanExcludeFromCalc bits are cleared. A
                                                        // missing attribute value counts as 0, and 0 is
                                                        // written back.
                                                        object recAttr = specDest.GetRecordData(newRecID, (int)SpecStandartFields.SpecFieldAttributes);
                                                        if (recAttr == null)
                                                        {
                                                            recAttr = 0;
                                                        }
                                                        if (recAttr != null && recAttr is int)
                                                        {
                                                            int attrs = (int)recAttr;
                                                            attrs &= ~(int)SpecRecordAttributes.SpecRAUpdateByLeader;
                                                            attrs &= ~(int)SpecRecordAttributes.SpecRACanExcludeFromCalc;
                                                            specDest.SetRecordData(newRecID, (int)SpecStandartFields.SpecFieldAttributes, attrs);
                                                        }

                                                        mcSpecLeader.DbEntity.Update();
                                                    }
                                                }
                                                else
                                                {
                                                    // просто переносим            
                                                    spec_source.RemoveLeader(leader_info.idLeader);

                                                    McObjectId linkId;
                                                    linkId = mcSpecLeader.ObjectLink();

                                                    if (!linkId.IsNull)
                                                    {
                                                        spec_source.RemoveObjectLink(linkId);
                                                    }

                                                    // First() cannot fail here, because this branch runs
                                                    // only when items.Count is exactly 1.
                                                    var firstItem = leader_info.items.First();

                                                    // The single item is pointed at the new record with
                                                    // position 0, and the same detach, repoint, store
                                                    // and refresh order is then used as in the
                                                    // multi-item move.
                                                    firstItem.iRecordId = newRecID;
                                                    firstItem.iPosition = 0;

                                                    mcSpecLeader.SetSpecObjectID((McObjectId)specDest.GetSpecObjectID());

                                                    specDest.SetLeader(leader_info);

                                                    specDest.UpdateLeaderInfo(leader_info.idLeader);

                                                    mcSpecLeader.UpdateSpecification(specDest, false);
                                                    mcSpecLeader.UpdateSpecification(specDest, true);

                                                    mcSpecLeader.DbEntity.Update();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a denomination on '$' into name, standard size and standard, trimming each part.
        /// For example, "Bolt $ M10 $ X" gives "Bolt", "M10" and "X", and "Bolt $ M10" leaves the
        /// standard empty. With four or more parts, only name and size are set, because the
        /// standard is read only when there are exactly three. Without '$', the whole string
        /// becomes the name untrimmed. It returns false only for null input.
        /// </summary>
        public static bool Parse_Denomination(string strDenomination, out string name, out string standardSize, out string standard)
        {
            name = string.Empty;
            standardSize = string.Empty;
            standard = string.Empty;
            if (strDenomination == null)
                return false;

            if (strDenomination.Contains('$'))
            {
                string[] split = strDenomination.Split('$');
                // A string with '$' always splits into at least two parts; for example, "Bolt$"
                // gives "Bolt" and an empty size.
                if (split.Count() > 1)
                {
                    name = split[0].Trim();
                    standardSize = split[1].Trim();
                    if (split.Count() == 3)
                    {
                        standard = split[2].Trim();
                    }
                }
            }
            else
            {
                name = strDenomination;
            }

            return true;
        }

        /// <summary>
        /// Возвращает список выносок спецификации, содержащих строку с идентификатором iRecID
        /// </summary>
        public static List<SpecLeaderInfo> GetRecLeaders(McSpecification spec, int iRecID)
        {
            // A null specification or a negative record id gives an empty list. Otherwise each
            // matching leader appears once, in the order GetLeaders returns them.
            List<SpecLeaderInfo> result = new List<SpecLeaderInfo>();
            if (spec != null && iRecID >= 0)
            {
                foreach (SpecLeaderInfo sli in spec.GetLeaders())
                {
                    foreach (SpecLeaderItemInfo item in sli.items)
                    {
                        if (item.iRecordId == iRecID)
                        {
                            result.Add(sli);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Searches the full specification-object tree built by
        /// SpecObjectTreeNode.GetSpecObjectsTree.
        /// </summary>
        public static McSpecificationObject FindChildSpecObj(McObjectId parentSpecObjID, int childRecID)
        {
            return FindChildSpecObj(SpecObjectTreeNode.GetSpecObjectsTree(), parentSpecObjID, childRecID);
        }

        /// <summary>
        /// Finds the parent's node, which is either a root or a node found through Find in a root's
        /// subtree, taking the first match. It then checks only that node's direct children and
        /// returns the first whose record id in the parent specification equals childRecID. It
        /// returns null for a null parent id, an empty tree, an unknown parent, no children or no
        /// match.
        /// </summary>
        public static McSpecificationObject FindChildSpecObj(List<SpecObjectTreeNode> rootNodesList, McObjectId parentSpecObjID, int childRecID)
        {
            if (parentSpecObjID.IsNull)
                return null;
            if (rootNodesList == null)
                return null;
            if (rootNodesList.Count == 0)
                return null;
            SpecObjectTreeNode root = null;
            foreach (SpecObjectTreeNode node in rootNodesList)
            {
                if (node != null)
                {
                    if (parentSpecObjID == node.SpecObjID)
                    {
                        root = node;
                        break;
                    }
                    else
                    {
                        // A failed Find on one root moves the search on to the next root.
                        root = node.Find(parentSpecObjID);
                        if (root != null)
                            break;
                    }
                }
            }

            if (root == null)
                return null;
            List<SpecObjectTreeNode> childNodes = root.GetChildren();
            if (childNodes == null)
                return null;
            if (childNodes.Count == 0)
                return null;
            foreach (SpecObjectTreeNode cnode in childNodes)
            {
                if (cnode != null)
                {
                    // Each child id is resolved through the object manager, and children that do
                    // not resolve to a specification object are skipped.
                    McSpecificationObject cnodeObj = McObjectManager.GetObject(cnode.SpecObjID) as McSpecificationObject;
                    if (cnodeObj != null && cnodeObj.Get_RecordID_InParentSpec() == childRecID)
                    {
                        return cnodeObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Метод устанавливает признак активного объекта
        /// для выбранного в документе объекта спецификации
        /// </summary>
        public static void CheckActiveSpecificationObject()
        {
            // With no active document, or if the native helper object cannot be created, the
            // method returns without doing anything. The helper is created anew on every call.
            McDocument doc = McDocumentsManager.GetActiveDoc();
            if (doc == null)
                return;
            McSpecNativeCodeUtilities nativeUtilities = McObjectManager.Create(McSpecNativeCodeUtilities.TypeID) as McSpecNativeCodeUtilities;
            if (nativeUtilities == null)
                return;
            nativeUtilities.CheckActiveSpecObj(doc.ID);
        }

        /// <summary>
        /// Sets or clears the bits of iAttribute in a record's attributes field. For example,
        /// attributes 0101 with iAttribute 0010 become 0111 when adding; attributes 0101 with
        /// iAttribute 0100 become 0001 when clearing. A missing value counts as 0. A non-int value,
        /// a null spec or a failed write returns false.
        /// </summary>
        public static bool ChangeRecordAttribute(McSpecification spec, int iRecordID, int iAttribute, bool bAdd)
        {
            if (spec != null)
            {
                object record_attrs = spec.GetRecordData(iRecordID, (int)SpecStandartFields.SpecFieldAttributes);
                if (record_attrs == null)
                {
                    record_attrs = 0;
                }
                if (record_attrs != null && record_attrs is int)
                {
                    int attrs = (int)record_attrs;
                    if (bAdd)
                    {
                        attrs |= iAttribute;
                    }
                    else
                    {
                        attrs &= ~iAttribute;
                    }

                    if (spec.SetRecordData(iRecordID, (int)SpecStandartFields.SpecFieldAttributes, attrs))
                    {
                        // Only when iAttribute is exactly SpecRAComment and is being cleared is
                        // the comment text also set to null. A mask that combines SpecRAComment
                        // with other bits does not trigger this.
                        if ((int)SpecRecordAttributes.SpecRAComment == iAttribute && !bAdd)
                        {
                            if (!spec.SetRecordData(iRecordID, (int)SpecStandartFields.SpecFieldComment, null))
                            {
                                McContext.DebugOutputMessage("Error: cant set record data.");
                            }
                        }
                        // True reports that the attribute write succeeded; a failure to clear the
                        // comment is only logged and does not change the result.
                        return true;
                    }
                    else
                    {
                        McContext.DebugOutputMessage("Error: cant set record data.");
                    }
                }
                else
                {
                    McContext.DebugOutputMessage("Error: attribute data is null or incorrect type.");
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the record's sort order field, or -1 for a null spec, a negative id or a value
        /// that is not an int.
        /// </summary>
        public static int GetSortOrder(McSpecification spec, int iRecID)
        {
            if (spec != null && iRecID >= 0)
            {
                object orderObj = spec.GetRecordData(iRecID, (int)SpecStandartFields.SpecFieldSortOrder);
                if (orderObj is int)
                {
                    return (int)orderObj;
                }
            }
            return -1;
        }

        /// <summary>
        /// Groups records into outer key, then partition id, then records, with missing partitions
        /// under -1. For stamp and explication specs, the outer key is the implementation id. For
        /// the format part-marks type, it is the format field, with 0 when missing. For the spec
        /// type whose value is 0, only records with a negative implementation go under key 0.
        /// Records of any other type are not grouped, and the result stays empty.
        /// </summary>
        public static Dictionary<int, Dictionary<int, List<SpecRecord>>> sGetGroupedRecords(McSpecification spec, out SpecType st, out List<int> partitions)
        {
            var result = new Dictionary<int, Dictionary<int, List<SpecRecord>>>();
            // With a null spec, st stays -1 cast to SpecType, and both collections are returned
            // empty.
            st = (SpecType)(-1);
            partitions = new List<int>();
            if (spec == null)
                return result;
            st = spec.GetDocType();
            if (st == SpecType.SpecTypeStamp || st == SpecType.SpecTypeExplication)
            {
                // Stamp and explication specs get their groups created ahead of time: key -1 for
                // records with no implementation and 0 to count-1 for each performance entry. For
                // example, two entries and style partitions {5, 8} give keys -1, 0 and 1, each
                // with empty lists for 5 and 8.
                result[-1] = new Dictionary<int, List<SpecRecord>>();
                int sCount = spec.GetPerfInfoCount();
                for (int i = 0; i < sCount; i++)
                {
                    result[i] = new Dictionary<int, List<SpecRecord>>();
                }
            }
            SpecStyle specStyle = spec.GetStyle();
            if (specStyle != null)
            {
                int pCount = specStyle.GetPartitionCount();
                for (int i = 0; i < pCount; i++)
                {
                    partitions.Add(specStyle.GetPartitionId(i));
                }
            }
            // Only the inner dictionaries change inside this loop, so enumerating the outer keys
            // stays valid.
            foreach (int key in result.Keys)
            {
                foreach (int part in partitions)
                {
                    result[key][part] = new List<SpecRecord>();
                }
            }
            var cData = spec.GetAllRecords();
            foreach (SpecRecord r in cData)
            {
                var ruid = r.GetUID();

                // A missing or non-int implementation field counts as -1, so such records go to
                // the -1 group, the same as explicit -1.
                int implId = -1;
                var impl = r.GetFieldCont((int)SpecStandartFields.SpecFieldImpl);
                if (impl is int)
                {
                    implId = (int)impl;
                }
                int partId = -1;
                var part = r.GetFieldCont((int)SpecStandartFields.SpecFieldPartition);
                if (part is int)
                {
                    partId = (int)part;
                }
                int fmtId = 0;
                var fmt = r.GetFieldCont((int)SpecStandartFields.SpecFieldFormat);
                if (fmt is int)
                {
                    fmtId = (int)fmt;
                }
                if (st == (SpecType)0)
                {
                    if (implId < 0)
                    {
                        if (!result.ContainsKey(0))
                        {
                            result[0] = new Dictionary<int, List<SpecRecord>>();
                        }
                        if (!result[0].ContainsKey(partId))
                        {
                            result[0][partId] = new List<SpecRecord>();
                        }
                        result[0][partId].Add(r);
                    }
                }
                else if (st == SpecType.SpecTypeStamp || st == SpecType.SpecTypeExplication)
                {
                    // Groups for keys that were not created ahead of time, such as an
                    // implementation id beyond the performance count, are added as records arrive.
                    if (!result.ContainsKey(implId))
                    {
                        result[implId] = new Dictionary<int, List<SpecRecord>>();
                    }
                    if (!result[implId].ContainsKey(partId))
                    {
                        result[implId][partId] = new List<SpecRecord>();
                    }
                    result[implId][partId].Add(r);
                }
                else if (st == SpecType.SpecTypePartMarksFormat)
                {
                    if (!result.ContainsKey(fmtId))
                    {
                        result[fmtId] = new Dictionary<int, List<SpecRecord>>();
                    }
                    if (!result[fmtId].ContainsKey(partId))
                    {
                        result[fmtId][partId] = new List<SpecRecord>();
                    }
                    result[fmtId][partId].Add(r);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the records that pass every filtered field, with AND across fields and OR across
        /// each field's value list. A field whose list is null or empty adds no condition, and a
        /// null or empty filter returns all records. For example, {SpecFieldImpl: [2, null],
        /// SpecFieldPartition: [5]} keeps a record with no implementation in partition 5 and
        /// rejects one with implementation 3.
        /// </summary>
        public static List<SpecRecord> GetRecords(McSpecification spec, Dictionary<SpecStandartFields, List<object>> filter)
        {
            List<SpecRecord> result = new List<SpecRecord>();
            if (spec != null)
            {
                List<SpecRecord> records = spec.GetAllRecords();
                if (filter == null || filter.Count == 0)
                {
                    result.AddRange(records);
                }
                else
                {
                    foreach (SpecRecord rec in records)
                    {
                        bool iscontinue = true;
                        foreach (SpecStandartFields key in filter.Keys)
                        {
                            List<object> objs = filter[key];
                            if (objs != null && objs.Count > 0)
                            {
                                bool ismatch = false;
                                foreach (object obj in objs)
                                {
                                    object recObj = rec.GetFieldCont((int)key);
                                    // A null value in the list matches only an empty field, and a
                                    // null field never matches a non-null value.
                                    if (recObj == null && obj == null)
                                    {
                                        ismatch = true;
                                        break;
                                    }
                                    else if (recObj == null && obj != null)
                                    {
                                        continue;
                                    }
                                    else if (recObj != null && obj == null)
                                    {
                                        continue;
                                    }
                                    else if (recObj.Equals(obj))
                                    {
                                        ismatch = true;
                                        break;
                                    }
                                }
                                // The first field with no matching value ends the checks for that
                                // record.
                                iscontinue = ismatch;
                                if (!iscontinue)
                                    break;
                            }
                        }
                        if (iscontinue)
                        {
                            result.Add(rec);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the records of one implementation, grouped by partition id. Every style
        /// partition is present even when it has no records, and records with no int partition go
        /// under -1, which is created when first needed.
        /// </summary>
        public static Dictionary<int, List<SpecRecord>> GetImplRecords(McSpecification spec, int iImplIndex)
        {
            Dictionary<int, List<SpecRecord>> result = new Dictionary<int, List<SpecRecord>>();
            if (spec == null)
                return result;
            SpecStyle specStyle = spec.GetStyle();
            if (specStyle != null)
            {
                int pCount = specStyle.GetPartitionCount();
                for (int i = 0; i < pCount; i++)
                {
                    result[specStyle.GetPartitionId(i)] = new List<SpecRecord>();
                }
            }

            // The filter selects records by the implementation index field.
            Dictionary<SpecStandartFields, List<object>> filter = new Dictionary<SpecStandartFields, List<object>>();
            List<object> implIndexFilter = new List<object>() { iImplIndex };
            // For index -1, the value list becomes [-1, null], so records whose implementation
            // field is empty are included as well.
            if (iImplIndex == -1)
            {
                // нулевая реализация - записи без реализации - impl_id == -1 или NULL
                implIndexFilter.Add(null);
            }
            filter[SpecStandartFields.SpecFieldImpl] = implIndexFilter;
            var records = GetRecords(spec, filter);
            foreach (var rec in records)
            {
                int partId = -1;
                object part = rec.GetFieldCont((int)SpecStandartFields.SpecFieldPartition);
                if (part is int)
                {
                    partId = (int)part;
                }
                if (!result.ContainsKey(partId))
                {
                    result[partId] = new List<SpecRecord>();
                }
                result[partId].Add(rec);
            }
            return result;
        }
        /// <summary>
        /// Метод проверяет родственные связи объекта спецификации.
        /// Возвращает истину, если дочерний объект спецификации
        /// является непосредственным потомком родительского.
        /// </summary>
        /// <param name="parentSpecObj_ID">ObjectId родительского объекта спецификации.</param>
        /// <param name="childSpecObj_ID">ObjectId дочернего объекта спецификации.</param>
        public static bool IsItMyChild(McObjectId parentSpecObj_ID, McObjectId childSpecObj_ID)
        {
            // Walks up the parent chain from the child, so it returns true when parentSpecObj_ID
            // is the direct parent or any ancestor above it. Null ids, or the same id passed
            // twice, return false. The walk stops with false when a parent id is null or an object
            // does not resolve to a specification object.
            if (parentSpecObj_ID.IsNull || childSpecObj_ID.IsNull)
                return false;
            if (parentSpecObj_ID == childSpecObj_ID)
                return false;
            McSpecificationObject csspObj = McObjectManager.GetObject(childSpecObj_ID) as McSpecificationObject;
            while (csspObj != null)
            {
                McObjectId parentSpecObj = csspObj.Get_ParentSpecObject();
                if (parentSpecObj.IsNull)
                    return false;
                if (parentSpecObj == parentSpecObj_ID)
                    return true;
                csspObj = McObjectManager.GetObject(parentSpecObj) as McSpecificationObject;
            }
            return false;
        }

        /// <summary>
        /// Метод возвращает ObjectId всех реакторов на графический блок,
        /// принадлежащих классу McSpecificationObject.
        /// </summary>
        public static List<McObjectId> GetSpecObjectsAttachedToFormat(McFormat fmt)
        {
            // Keeps only those reactors of the format's entity whose type id is exactly
            // McSpecificationObject's, and skips null ids. A null format or a null reactor list
            // gives an empty list.
            List<McObjectId> result = new List<McObjectId>();
            if (fmt != null)
            {
                List<McObjectId> reactors = fmt.DbEntity.GetReactors();
                if (reactors != null)
                {
                    foreach (McObjectId id in reactors)
                    {
                        if (!id.IsNull && id.QueryObjectTypeID() == McSpecificationObject.TypeID)
                        {
                            result.Add(id);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a specification object, adds it to the document, updates it and then refreshes
        /// the active-object marker. Adding comes first, so the new object is already in the
        /// document when the active document is checked. If creation fails, it returns null and the
        /// document is left untouched.
        /// </summary>
        public static McSpecificationObject CreateSpecObj()
        {
            McSpecificationObject specObj = McObjectManager.Create(McSpecificationObject.TypeID) as McSpecificationObject;
            if (specObj != null)
            {
                McObjectManager.Add2Document(specObj.DbObject);
                specObj.DbObject.Update();
                McSpecHelper.CheckActiveSpecificationObject();
            }
            return specObj;
        }
    }
}
