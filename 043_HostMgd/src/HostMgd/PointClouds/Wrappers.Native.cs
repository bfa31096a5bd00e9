// The native halves of the point-cloud wrappers (parameters, iterators, colorings, features):
// releasing deletes the wrapped native object (the console host creates none, so the pointers stay null).
namespace HostMgd.PointClouds
{
  public partial class VisualizationParams
  {
    /// <summary>
    /// The @ lets the C# keyword params be used as a field name; the field is deleted first and set
    /// to null after.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(@params, 0);
      @params = null;
    }

    /// <summary>
    /// Routes the base wrapper's release through DestroyUnmanaged, so releasing these parameters
    /// deletes the native object they hold.
    /// </summary>
    protected override void DeleteUnmanagedObject() => DestroyUnmanaged();
  }

  public partial class PointCloudVertexIterator
  {
    /// <summary>
    /// The sequential iterator keeps its native object in iterator.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(iterator, 0);
      iterator = null;
    }

    /// <summary>
    /// Releasing the iterator wrapper runs the delete-and-clear above.
    /// </summary>
    protected override void DeleteUnmanagedObject() => DestroyUnmanaged();
  }

  public partial class RandomPointCloudVertexIterator
  {
    /// <summary>
    /// The random-access iterator keeps its object in a separate field, random_iterator.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(random_iterator, 0);
      random_iterator = null;
    }

    /// <summary>
    /// Same release hook as the sequential iterator.
    /// </summary>
    protected override void DeleteUnmanagedObject() => DestroyUnmanaged();
  }

  public partial class ColoringWithColor
  {
    /// <summary>
    /// Every coloring wrapper stores its native object in a field named coloring and clears it
    /// after deleting.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByElevation
  {
    /// <summary>
    /// The elevation coloring releases in the same way as the color coloring.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByIntensity
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByEchoNumber
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByCode
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringWithDefaultColor
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringBySourceId
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByDeviation
  {
    /// <summary>
    /// The deviation coloring follows the same delete-then-clear order.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByNormals
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByFeatures
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByFeatureTypes
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class ColoringByDimension
  {
    /// <summary>
    /// The dimension coloring is the last coloring, released the same way.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(coloring, 0);
      coloring = null;
    }
  }

  public partial class GeometricFeature
  {
    /// <summary>
    /// Every geometric feature, base or derived, keeps its native object in unmanagedFeature and
    /// deletes it the same way.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class PlaneFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class Planes2IntersectionFeature
  {
    /// <summary>
    /// The two-plane intersection feature follows the shared feature pattern.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class Planes3IntersectionFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class CylinderFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class PipeFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class SphereFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class AggregateGeometricFeature
  {
    /// <summary>
    /// The aggregate feature deletes only the object held in its own field.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class ConstructionGeometricFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class TeeFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class ConeFeature
  {
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class TorusFeature
  {
    /// <summary>
    /// The torus feature is the last feature wrapper, released like the others.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedFeature, 0);
      unmanagedFeature = null;
    }
  }

  public partial class PointCloudInfo
  {
    /// <summary>
    /// The cloud information wrapper uses its own field, unmanagedInfo, deleted and then set to
    /// null.
    /// </summary>
    private unsafe void DestroyUnmanaged()
    {
      Module1.delete(unmanagedInfo, 0);
      unmanagedInfo = null;
    }
  }
}
