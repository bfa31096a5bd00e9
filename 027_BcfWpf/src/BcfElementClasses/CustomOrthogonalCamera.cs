/*
 * Serializable holder for an orthogonal camera: view point, target, up vector and view-to-world
 * scale. The only constructor sets all four values together. Vector3D is a struct, so each getter
 * returns a copy, and changing a component of a returned vector does not change the camera. Each
 * vector setter compares by value with Equals and stores only a different vector.
 */
using System;
using System.Windows.Media.Media3D;

namespace BcfElementClasses
{
   [Serializable]
   public class CustomOrthogonalCamera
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
      /// Stored exactly as given. Zero or negative scales are not rejected.
      /// </summary>
      private double m_viewToWorldScale;
      public double ViewToWorldScale
      {
         get => m_viewToWorldScale;
         set
         {
            if (m_viewToWorldScale != value)
            {
               m_viewToWorldScale = value;
            }
         }
      }

      /// <summary>
      /// Конструктор
      /// </summary>
      /// <param name="cameraViewPoint">Точка расположения камеры</param>
      /// <param name="cameraTarget">Ориентация камеры</param>
      /// <param name="cameraUpVector">Вектор верха</param>
      /// <param name="viewToWorldScale">Масштаб камеры</param>
      public CustomOrthogonalCamera(Vector3D cameraViewPoint, Vector3D cameraTarget, Vector3D cameraUpVector,
         double viewToWorldScale)
      {
         m_cameraViewPoint = cameraViewPoint;
         m_cameraTarget = cameraTarget;
         m_cameraUpVector = cameraUpVector;
         m_viewToWorldScale = viewToWorldScale;
      }
   }
}
