/*
 * Holds an output format, a target path and an archive switch. Reset restores all three to the
 * values the constructor gives, so one instance can be reused between outputs.
 */
namespace Pelvira.Bim
{
   public class JsOutput
   {
      public JsOutput()
      {
         _Format = "";
         _Path = "";
         _Archive = false;
      }
      string _Format;
      string _Path;
      bool _Archive;

      public string Format
      {
         get { return _Format; }
         set { _Format = value; }
      }
      public string Path
      {
         get { return _Path; }
         set { _Path = value; }
      }
      public bool Archive
      {
         get { return _Archive; }
         set { _Archive = value; }
      }
      public void Reset()
      {
         _Path = "";
         _Format = "";
         _Archive = false;
      }
   }
}
