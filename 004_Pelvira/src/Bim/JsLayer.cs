/*
 * Groups a named layer with a comment, a BCF path, a list of JsSelect selections and the JsApply
 * changes to use on them. The constructor gives every member a non-null value, but the setters
 * accept null without checks.
 */
using System.Collections.Generic;

namespace Pelvira.Bim
{
   public class JsLayer
   {
      public JsLayer()
      {
         _Name = "";
         _Comment = "";
         _BcfPath = "";
         _Selections = new List<JsSelect>();
         _Apply = new JsApply();
      }
      string _Name;
      string _Comment;
      string _BcfPath;

      List<JsSelect> _Selections;
      JsApply _Apply;

      public string Name
      {
         get { return _Name; }
         set { _Name = value; }
      }
      public string Comment
      {
         get { return _Comment; }
         set { _Comment = value; }
      }
      public string BcfPath
      {
         get { return _BcfPath; }
         set { _BcfPath = value; }
      }
      public List<JsSelect> Selections
      {
         get { return _Selections; }
         set { _Selections = value; }
      }
      public JsApply Apply
      {
         get { return _Apply; }
         set { _Apply = value; }
      }
   }
}
