/*
 * Collects the changes a layer applies to the view: camera, translation, transparency, visibility
 * and colour. Each setter stores its value and ORs a bit into Flags. Flags therefore records which
 * properties were assigned explicitly, even when the assigned value equals the default.
 */
using System;
using System.Drawing;

using Pelvira.Runtime;
using Pelvira.Geometry;

namespace Pelvira.Bim
{
   public class JsApply
   {
      public JsApply()
      {
         _Camera = new JsCamera();
         _Translation = new JsTranslation();
         _Transparency = 1.0f;
         _Visibility = true;
         System.Drawing.Color color = System.Drawing.Color.White;
         _Color = color;
         _Flags = 0;
      }

      JsCamera _Camera;
      JsTranslation _Translation;
      float _Transparency;
      bool _Visibility;
      System.Drawing.Color _Color;
      uint _Flags;

      /// <summary>
      /// There is one bit per property. For example, setting Transparency and then Color gives
      /// Flags 0x0002 | 0x0008 = 0x000A.
      /// </summary>
      static uint Flag_Translation = 0x0001;
      static uint Flag_Transparency = 0x0002;
      static uint Flag_Visibility = 0x0004;
      static uint Flag_Color = 0x0008;
      static uint Flag_Camera = 0x0010;



      /// <summary>
      /// Changing a field of the returned camera, such as Camera.FieldOfView, sets only the
      /// camera's own flag. Flag_Camera is set only when a whole camera object is assigned here.
      /// </summary>
      public JsCamera Camera
      {
         get { return _Camera; }
         set 
         { 
            _Camera = value; 
            _Flags |= Flag_Camera; 
         }
      }

      public JsTranslation Translation
      {
         get { return _Translation; }
         set 
         { 
            _Translation = value; 
            _Flags |= Flag_Translation; 
         }
      }

      public float Transparency
      {
         get { return _Transparency; }
         set
         {
            _Transparency = value;
            _Flags |= Flag_Transparency;
         }
      }

      public bool Visibility
      {
         get { return _Visibility; }
         set 
         { 
            _Visibility = value; 
            _Flags |= Flag_Visibility;
         }
      }

      public System.Drawing.Color Color
      {
         get { return _Color; }
         set 
         { 
            _Color = value; 
            _Flags |= Flag_Color; 
         }
      }

      public UInt32 Flags
      {
         get { return _Flags; }
         internal set { _Flags = value; }
      }

   }
}
