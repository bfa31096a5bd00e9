/*
 * Describes a comparison filter as a property name, a condition word and a value. The six public
 * constants are the accepted condition words. The two ConvertCondition overloads map these words
 * to and from the McJsConditionFilter.JsCondition enum, falling back to Equal wherever a value is
 * not recognised.
 */
namespace Pelvira.Bim
{
   public class JsConditionFilter
   {
      public const string Equal = "Equal";
      public const string NotEqual = "NotEqual";
      public const string Greater = "Greater";
      public const string GreaterOrEqual = "GreaterOrEqual";
      public const string Less = "Less";
      public const string LessOrEqual = "LessOrEqual";

      /// <summary>
      /// Any enum value not listed in the switch returns the Equal word, so the result is never
      /// null.
      /// </summary>
      internal static string ConvertCondition(McJsConditionFilter.JsCondition condition)
      {
            switch (condition)
            {
               case McJsConditionFilter.JsCondition.eEqual: return Equal;
               case McJsConditionFilter.JsCondition.eNotEqual: return NotEqual;
               case McJsConditionFilter.JsCondition.eGreater: return Greater;
               case McJsConditionFilter.JsCondition.eGreaterOrEqual: return GreaterOrEqual;
               case McJsConditionFilter.JsCondition.eLess: return Less;
               case McJsConditionFilter.JsCondition.eLessOrEqual: return LessOrEqual;
            }
            return Equal;
      }

      /// <summary>
      /// Matching ignores case because both sides are lowered, so "greaterorequal" and
      /// "GREATERorEqual" both give eGreaterOrEqual. Null, empty or unknown words give eEqual. A
      /// filter built by the constructor, whose Condition is empty, therefore converts to eEqual.
      /// </summary>
      internal static McJsConditionFilter.JsCondition ConvertCondition(string sCondition)
      {
         if (string.IsNullOrEmpty(sCondition)) return McJsConditionFilter.JsCondition.eEqual;

         McJsConditionFilter.JsCondition condition = McJsConditionFilter.JsCondition.eEqual;

         var typeName = sCondition.ToLower();

         if (typeName == Equal.ToLower())
            condition = McJsConditionFilter.JsCondition.eEqual;
         else if (typeName == NotEqual.ToLower())
            condition = McJsConditionFilter.JsCondition.eNotEqual;
         else if (typeName == Greater.ToLower())
            condition = McJsConditionFilter.JsCondition.eGreater;
         else if (typeName == GreaterOrEqual.ToLower())
            condition = McJsConditionFilter.JsCondition.eGreaterOrEqual;
         else if (typeName == Less.ToLower())
            condition = McJsConditionFilter.JsCondition.eLess;
         else if (typeName == LessOrEqual.ToLower())
            condition = McJsConditionFilter.JsCondition.eLessOrEqual;

         return condition;
      }

      public JsConditionFilter()
      {
         _Name = "";
         _Condition = "";
         // Value starts null and accepts any object, and no type is checked here.
         _Value = null;
      }

      string _Name;
      string _Condition;
      object _Value;

      public string Name
      {
         get { return _Name; }
         set { _Name = value; }
      }

      public string Condition
      {
         get { return _Condition; }
         set { _Condition = value; }
      }

      public object Value
      {
         get { return _Value; }
         set { _Value = value; }
      }

   }
}
