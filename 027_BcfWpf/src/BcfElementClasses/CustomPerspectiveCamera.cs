/*
 * Serializable holder for a perspective camera: view point, target, up vector and field of view.
 * The only constructor sets all four values together. Vector3D is a struct, so each getter hands
 * out a copy, and editing that copy leaves the camera unchanged. Each setter compares by value and
 * stores only a value that differs.
 */
using System;
using System.Windows.Media.Media3D;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomPerspectiveCamera
   {
      private Vector3D m_cameraViewPoint;
      public Vector3D CameraViewPoint
      {
         get => m_cameraViewPoint;
         set
         {
            if (!m_cameraViewPoint.Equals(value))
            {
               m_cameraViewPoint = value;
            }
         }
      }

      private Vector3D m_cameraTarget;
      public Vector3D CameraTarget
      {
         get => m_cameraTarget;
         set
         {
            if (!m_cameraTarget.Equals(value))
            {
               m_cameraTarget = value;
            }
         }
      }
      
      private Vector3D m_cameraUpVector;
      public Vector3D CameraUpVector
      {
         get => m_cameraUpVector;
         set
         {
            if (!m_cameraUpVector.Equals(value))
            {
               m_cameraUpVector = value;
            }
         }
      }
      
      /// <summary>
      /// Kept as supplied with no range check or unit conversion, so values such as 0 or 400 are
      /// stored unchanged.
      /// </summary>
      private double m_fieldOfView;
      public double FieldOfView
      {
         get => m_fieldOfView;
         set
         {
            if (m_fieldOfView != value)
            {
               m_fieldOfView = value;
            }
         }
      }

      /// <summary>
      /// Конструктор
      /// </summary>
      /// <param name="cameraViewPoint">Точка расположения камеры</param>
      /// <param name="cameraTarget">Ориентация камеры</param>
      /// <param name="cameraUpVector">Вектор верха</param>
      /// <param name="fieldOfView">Угол обгзора камеры в градусах</param>
      public CustomPerspectiveCamera(Vector3D cameraViewPoint, Vector3D cameraTarget, Vector3D cameraUpVector,
         double fieldOfView)
      {
         m_cameraViewPoint = cameraViewPoint;
         m_cameraTarget = cameraTarget;
         m_cameraUpVector = cameraUpVector;
         m_fieldOfView = fieldOfView;
      }
   }
}
