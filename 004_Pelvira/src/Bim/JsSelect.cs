/*
 * Describes one selection: an IFC file path, a list of type filters, a storey condition filter, an
 * output structure file path and option flags. Unlike in JsApply, these setters do not set flag
 * bits, so callers set Flags themselves.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.Bim
{
   public class JsSelect
   {
      public JsSelect()
      {
         _Flags = 0;
         _IfcFilePath = "";
         _TypeFilters = new List<string>();
         _StoreyFilter = new JsConditionFilter();
         _OutStructureFilePath = "";
      }

      string _IfcFilePath;
      List<string> _TypeFilters;
      JsConditionFilter _StoreyFilter;
      string _OutStructureFilePath;
      uint _Flags;

      public uint Flags
      {
         get { return _Flags; }
         set { _Flags = value; }
      }
      public string IfcFilePath
      {
         get { return _IfcFilePath; }
         set { _IfcFilePath = value; }
      }
      public List<string> TypeFilters
      {
         get { return _TypeFilters; }
         set { _TypeFilters = value; }
      }
      public JsConditionFilter StoreyFilter
      {
         get { return _StoreyFilter; }
         set { _StoreyFilter = value; }
      }
      public string OutStructureFilePath
      {
         get { return _OutStructureFilePath; }
         set { _OutStructureFilePath = value; }
      }

      /// <summary>
      /// A caller enables this public bit with Flags |= JsSelect.Flag_Architecture. Starting from
      /// 0, this makes Flags 0x0001.
      /// </summary>
      public static uint Flag_Architecture = 0x0001;

   }
}
