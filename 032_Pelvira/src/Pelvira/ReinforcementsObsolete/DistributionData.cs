using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Pelvira.Geometry;

namespace Pelvira.ReinforcementsObsolete {
// структура данных для распределения по зоне
public class DistributionData {
  /// <summary>
  /// По умолчанию выключено: новое распределение не повторяется, пока не включено явно.
  /// </summary>
  private bool _bEnabled;
  private Point3d _ptSketchRodPosition;
  /// <summary>
  /// Интервал 0.0 по умолчанию; его надо задать до использования.
  /// </summary>
  private double _rInterval;
  /// <summary>
  /// 0 по умолчанию.
  /// </summary>
  private int _nRodsCount;
  private string _sStandardName;
  /// <summary>
  /// Классы и стандарт по умолчанию пустые строки, а не null.
  /// </summary>
  private string _sClassName;
  private double _rDiameter;
  private Vector3d _vDirection;
  /// <summary>
  /// Ровно один список на экземпляр; сеттер заменяет его целиком, а геттер отдаёт тот же изменяемый
  /// список.
  /// </summary>
  private List<double> _arrRodLengths;
  // повторять или нет это распределение
  public bool IsEnabled {
    [return: MarshalAs(UnmanagedType.U1)] get {
      return _bEnabled;
    }
    [param: MarshalAs(UnmanagedType.U1)] internal set {
      _bEnabled = value;
    }
  }
  // позиция эскизного стержня
  public Point3d SketchRodPosition {
    get {
      return _ptSketchRodPosition;
    }
    internal set {
      _ptSketchRodPosition = value;
    }
  }
  // интервал распределения
  public double Interval {
    get {
      return _rInterval;
    }
    internal set {
      _rInterval = value;
    }
  }
  // число стержней - отрисовать только это количество стержней
  public int RodsCount {
    get {
      return _nRodsCount;
    }
    internal set {
      _nRodsCount = value;
    }
  }
  // стандарт
  public string StandardName {
    get {
      return _sStandardName;
    }
    internal set {
      _sStandardName = value;
    }
  }
  // класс
  public string ClassName {
    get {
      return _sClassName;
    }
    internal set {
      _sClassName = value;
    }
  }
  // диаметр
  public double Diameter {
    get {
      return _rDiameter;
    }
    internal set {
      _rDiameter = value;
    }
  }
  // направление (расстояние будет отложено по этому направлению)
  public Vector3d Direction {
    get {
      return _vDirection;
    }
    internal set {
      _vDirection = value;
    }
  }
  // длины стержней: если распределяемые стержни с оттяжками, то здесь надо
  // задать длины каждого стержня включая оттяжки
  public List<double> RodLengths {
    get {
      return _arrRodLengths;
    }
    internal set {
      _arrRodLengths = value;
    }
  }
  /// <summary>
  /// Значения по умолчанию: выключено, позиция в начале координат, направление по оси X, числа
  /// нулевые, строки пустые, список длин пуст.
  /// </summary>
  public DistributionData() {
    _bEnabled = false;
    Vector3d vector = new Vector3d();
    Point3d origin = Point3d.Origin;
    _ptSketchRodPosition = origin;
    _rInterval = 0.0;
    _nRodsCount = 0;
    _sStandardName = "";
    _sClassName = "";
    _rDiameter = 0.0;
    // Направление по умолчанию — единичный вектор оси X, поэтому интервал откладывается вдоль X.
    vector = Vector3d.XAxis;
    _vDirection = vector;
    _arrRodLengths = new List<double>();
  }
}
}
