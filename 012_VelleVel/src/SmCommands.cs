using System;

namespace VelleVel
{
  /// <summary>
  /// Команды для свзяаи с ribbon. 
  /// Тут регистрируются все команды createFeature.
  /// </summary>
  public class SmCommands
  {
    /// <summary>
    /// Вызов команды создания сгиба.
    /// </summary>
    public static void CreateBend() { CreateFeature<SmBend>(); }

    /// <summary>
    /// Вызов команды создания сгиба по оси ребра.
    /// </summary>
    public static void CreateBendByEdge() { CreateFeature<SmEdge>(); }

    /// <summary>
    /// Вызов команды создания выштамповки.
    /// </summary>
    public static void CreateBead() { CreateFeature<SmBead>(); }

    /// <summary>
    /// Вызов команды создания изгиба. \ Создания изгиба по сегменту.
    /// </summary>
    public static void CreateBendOverSegment() { CreateFeature<SmBendOverSegment>(); }

    /// <summary>
    /// Вызов команды создания отверстия.
    /// </summary>
    public static void CreateHole() { CreateFeature<SmHole>(); }

    /// <summary>
    /// Вызов команды создания жалюзи.
    /// </summary>
    public static void CreateJalousie() { CreateFeature<SmJalousie>(); }

    /// <summary>
    /// Вызов команды создания ступеньки.
    /// </summary>
    public static void CreateJog() { CreateFeature<SmJog>(); }

    /// <summary>
    /// Вызов команды создания соединения \ полки.
    /// </summary>
    public static void CreateJointBend() { CreateFeature<SmJointBend>(); }

    /// <summary>
    /// Вызов команды создания плиты.
    /// </summary>
    public static void CreatePlate() { CreateFeature<SmPlate>(); }

    /// <summary>
    /// Вызов команды создания рассверловки.
    /// </summary>
    public static void CreateReamer() { CreateFeature<SmReamer>(); }

    /// <summary>
    /// Вызов команды создания тела по направляющим.
    /// </summary>
    public static void CreateRuledSolid() { CreateFeature<SmRuledSolid>(); }

    /// <summary>
    /// Вызов команды создания тела линейторного тела.
    /// </summary>
    public static void CreateRuledLineSolid() { CreateFeature<SmRuledLine>(); }

    /// <summary>
    /// Вызов команды создания тела --\-- Наложенного листа. Тела выдавленного в произвольном кирпавлении.
    /// </summary>
    public static void CreateSheetSolid() { CreateFeature<SmSheetSolid>(); }

    /// <summary>
    /// Вызов команды создания штамповки.
    /// </summary>
    public static void CreateStamp() { CreateFeature<SmStamp>(); }

    /// <summary>
    /// Вызов команды создания замыкания угла.
    /// </summary>
    public static void CreateCloseCorner() { CreateFeature<SmCorner>(); }

    /// <summary>
    /// Вызов команды создания развертывания.
    /// </summary>
    public static void CreateUnbend() { CreateFeature<SmUnbend>(); }

    /// <summary>
    /// Вызов команды создания сгиба \ Сгиб по рёбрам.
    /// </summary>
    public static void CreateBendByEdges() { CreateFeature<SmBendByEdges>(); }

    /// <summary>
    /// Вызов команды создания отгиба.
    /// </summary>
    public static void CreateCurling() { CreateFeature<SmCurling>(); }

    /// <summary>
    /// Вызов команды создания перемычки. \ Перемычки.
    /// </summary>
    public static void CreateJumper() { CreateFeature<SmJumper>(); }

    /// <summary>
    /// Вызов команды создания ребра.
    /// </summary>
    public static void CreateRib() { CreateFeature<SmRib>(); }

    /// <summary>
    /// Вызов метода создания элемента.
    /// </summary>
    /// <typeparam name="FeatureClass"> Тип элемента. </typeparam>
    /// <param name="action"> Действие. </param>
    static void CreateFeature<FeatureClass> (Action<FeatureClass>? action = null) 
      where FeatureClass : SmSheetMetalFeature, new()
    {
      // The command stops when SmUtils.CanExecute refuses, before sketch edit mode is left or a
      // feature is created.
      if (!SmUtils.CanExecute(true)) { return; }

      // Sketch edit mode is closed before the feature is made, so the new feature starts outside a
      // sketch.
      Pelvira.Mc3D.Service.ExitSketchEditMode(); 

      var feature = new FeatureClass();

      // The optional action can preset properties on the new feature before its edit step; every
      // registered command above passes none.
      action?.Invoke(feature);

      // Creating the feature does not open its edit step; OnEdit does, and it always runs last.
      feature.OnEdit();
    }
  }
}
