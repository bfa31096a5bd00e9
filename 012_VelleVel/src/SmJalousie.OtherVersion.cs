using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Standards.Parameters;
using Pelvira.DatabaseServices.DocumentVariables;
using VelleVel.Extensions;
using Pelvira.Geometry;
using BelneNor;
using Pelvira.DatabaseServices;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;

namespace VelleVel
{
  /// <summary>
  /// Класс элемента жалюзи
  /// </summary>
  [Serializable]
  [CustomEntity("DE7C93F3-70B3-4263-B467-84B1A2C218F3", "SmJalousie", "VelleVel.Resources.Strings.resources/SmJalousie")]
  class SmJalousie : SmSheetMetalFeature, ISmJalousie
  {
    #region Variables

    /// <summary>
    /// Id автомата высоты элемента
    /// </summary>
    public McObjectId m_idVarHeight;

    /// <summary>
    /// Id автомата ширины элемента
    /// </summary>
    public McObjectId m_idVarWidth;

    /// <summary>
    /// Id автомата радиуса скругления элемента
    /// </summary>
    public McObjectId m_idVarRadius;

    /// <summary>
    /// Ширина выступа элемента
    /// </summary>
    private double m_width = 10;

    /// <summary>
    /// Высота выступа элемента
    /// </summary>
    private double m_height = 5;

    /// <summary>
    /// Радиус скругления выступа элемента
    /// </summary>
    private double m_filletRadius;

    /// <summary>
    /// Коэффициент растяжения элемента
    /// </summary>
    private double m_coefficient = 0.4;

    /// <summary>
    /// Обратное направление выступа элемента
    /// </summary>
    private bool m_isReversedDirection;

    /// <summary>
    /// Противоположная сторона выступа элемента
    /// </summary>
    private bool m_isOppositeSide;

    /// <summary>
    /// Признак отключения растяжения материала при его изгибе
    /// </summary>
    private bool m_isStretching = true;

    /// <summary>
    /// Признак нормальной проекции толщины материала
    /// </summary>
    private bool m_isNormToThick;

    /// <summary>
    /// Тип отсчета высоты
    /// </summary>
    private SheetSolidHeightType m_heightType;

    /// <summary>
    /// Контейнер для привязки элемента
    /// </summary>
    private SketchContainer m_sketchContainer;

    /// <summary>
    /// Толщина металла основания
    /// </summary>
    private double m__metalThickness;
    #endregion
    /// <summary>
    /// Конструктор элемента
    /// </summary>
    public SmJalousie() : this(0)
    { }

    /// <summary>
    /// Конструктор элемента
    /// </summary>
    public SmJalousie(CreateObjectFlags flags) : base(4)
    {
      // The sketch container must exist before any property or method runs, because almost all
      // members dereference it.
      OnCreate(flags);
    }

    /// <summary>
    /// Идентификатор типа элемента
    /// </summary>
    public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmJalousie));

    /// <summary>
    /// Системное имя элемента
    /// </summary>
    public override string _SystemName => nameof(SmJalousie);

    #region Свойства

    /// <summary>
    /// Ширина элемента
    /// </summary>
    public double Width
    {
      // All parameter setters go through ChangeValue, so that changes are routed through the
      // geometry change handling and not written straight to the field.
      get => m_width; set => IChaningGeometryExtansion.ChangeValue(this, ref m_width, value);
    }

    /// <summary>
    /// Высота элемента
    /// </summary>
    public double Height
    {
      get => m_height; set => IChaningGeometryExtansion.ChangeValue(this, ref m_height, value);
    }

    /// <summary>
    /// Радиус скругления элемента
    /// </summary>
    public double FilletRadius
    {
      get => m_filletRadius; set => IChaningGeometryExtansion.ChangeValue(this, ref m_filletRadius, value);
    }

    /// <summary>
    /// Коэффициент растяжения элемента
    /// </summary>
    public double Coefficient
    {
      get => m_coefficient; set => IChaningGeometryExtansion.ChangeValue(this, ref m_coefficient, value);
    }

    /// <summary>
    /// Обратное направление элемента
    /// </summary>
    public bool IsReversedDirection
    {
      get => m_isReversedDirection; set => IChaningGeometryExtansion.ChangeValue(this, ref m_isReversedDirection, value);
    }

    /// <summary>
    /// Противоположная сторона элемента
    /// </summary>
    public bool IsOppositeSide
    {
      get => m_isOppositeSide; set => IChaningGeometryExtansion.ChangeValue(this, ref m_isOppositeSide, value);
    }

    /// <summary>
    /// Нормальная проекция основания
    /// </summary>
    public bool IsNormToThick
    {
      get => m_isNormToThick; set => IChaningGeometryExtansion.ChangeValue(this, ref m_isNormToThick, value);
    }

    /// <summary>
    /// Признак отключения растяжения
    /// </summary>
    public bool IsStretching
    {
      get => m_isStretching; set => IChaningGeometryExtansion.ChangeValue(this, ref m_isStretching, value);
    }
    /// <summary>
    /// Тип отсчета высоты
    /// </summary>
    public SheetSolidHeightType HeightType
    {
      get => m_heightType; set => IChaningGeometryExtansion.ChangeValue(this, ref m_heightType, value);
    }

    /// <summary>
    /// Минимальная возможная высота элемента для выбранного способа задания высоты
    /// </summary>
    public double HighMin { get; private set; }
    /// <summary>
    /// Толщина металла основания
    /// </summary>
    public double MetalThickness
    {
      get
      {
        // Zero marks "not yet computed". The thickness is read from the face once and cached. If
        // the face cannot be converted, the value stays 0 and is looked up again on the next call.
        if (m__metalThickness == 0)
        {
          var face = m_sketchContainer.GetSketch()?.PlanarEntityID.ConvertToC3D<MbFace>();
          if (face != null)
            m__metalThickness = face.GetThicknessMetalUnderFace();
        }
        return m__metalThickness;
      }
    }

    ///<summary>
    /// ID привязки
    ///</summary>
    public McObjectId SketchID
    {
      get => m_sketchContainer.ID;
      set
      {
        // если новое значение отличается от предыдущего
        if (m_sketchContainer.ID != value)
        {
          // The whole rebinding runs inside ChangeGeometry, so it is treated as one geometry
          // change.
          this.ChangeGeometry(() =>
          {
            // флаг показывающий, создается ли новый лист или меняется старый
            var isCreate = m_sketchContainer.ID.IsNull;
            m_sketchContainer.SetSketch(value, this.ID);
            // расположение объекта в 3-ем пространстве
            this.PlaceObject();
            // сброс параметра толщины основания масштабируемого элемента
            m__metalThickness = 0;
            // если это создается новый элемент
            if (isCreate)
            {
              // задаем значения параметров для нового объекта
              Width = MetalThickness * 2;
              // A new element starts at width = 2 × thickness and height = thickness. For a
              // thickness of 1.5 this gives width 3 and height 1.5.
              Height = MetalThickness;
            }
          });
        }
      }
    }
    #endregion
    #region Методы

    /// <summary>
    /// Метод, возвращающий локализованное имя класса элемента
    /// </summary>
    /// <returns></returns>
    public override string GetClassName()
    {
      return Strings.SmJalousie;
    }

    /// <summary>
    /// Метод расположения объекта в 3-ем пространстве
    /// </summary>
    /// <returns></returns>
    public override hresult PlaceObject()
    {
      // если объект уже был размещен, то выходим
      if (DbEntity.DocumentID != McObjectId.Null)
        return hresult.S_FALSE;

      // Nothing can be placed until a sketch is bound.
      if (m_sketchContainer.ID.IsNull)
        return hresult.S_FALSE;

      // получение плоскости основания
      var plane = m_sketchContainer.GetSketch();

      // ссылка на деталь 3d-проекта
      DbEntity.ParentId = plane.HostSolidID;

      // загоняем в бдпроекта объект обертку
      if (!McObjectManager.Add2Document(DbEntity))
        return hresult.E_FAIL;
      // The wrapper is parented to the solid that owns the sketch before it is added to the
      // document.
      return hresult.S_OK;
    }

    /// <summary>
    /// Метод записи параметров элемента в мс-файл
    /// </summary>
    /// <param name="stream"></param>
    public override hresult write(Pelvira.McStream stream)
    {
      //Blank - 1.0
      //Blank - 1.1
      //SmJalousie - 2.0
      //SmJalousie - 3.0
      //SmJalousie - 3.1
      //Параметры, уникальные для класса жалюзи
      if (!stream.PutVersion(3, 1))
        return hresult.E_FAIL;
      // запись параметров родителля
      if (base.write(stream).IsFailure())
        return hresult.E_FAIL;
      // The field order here must match read exactly: the doubles, then the four booleans, the
      // height type, the binding, and the three variable IDs.
      if (!stream.PutDouble(m_width))
        return hresult.E_FAIL;
      if (!stream.PutDouble(m_height))
        return hresult.E_FAIL;
      if (!stream.PutDouble(m_filletRadius))
        return hresult.E_FAIL;
      if (!stream.PutDouble(m_coefficient))
        return hresult.E_FAIL;
      if (!stream.PutBool(m_isReversedDirection))
        return hresult.E_FAIL;
      if (!stream.PutBool(m_isOppositeSide))
        return hresult.E_FAIL;
      if (!stream.PutBool(m_isStretching))
        return hresult.E_FAIL;
      if (!stream.PutBool(m_isNormToThick))
        return hresult.E_FAIL;
      if (!stream.PutEnumerable(m_heightType))
        return hresult.E_FAIL;
      // запись параметров привязки
      if (m_sketchContainer.write(stream).IsFailure())
        return hresult.E_FAIL;

      // The variable IDs exist only from version 3.1 on. The results of these puts are not
      // checked.
      stream.PutId(m_idVarHeight);
      stream.PutId(m_idVarWidth);
      stream.PutId(m_idVarRadius);

      if (!stream.WriteVersionBlockEnd())
        return hresult.E_FAIL;
      return hresult.S_OK;
    }

    /// <summary>
    /// Метод чтения параметров элемента из мс-файла
    /// </summary>
    /// <param name="stream"></param>
    public override hresult read(Pelvira.McStream stream)
    {
      //Blank - 1.0
      //Blank - 1.1
      //SmJalousie - 2.0
      //SmJalousie - 3.0
      //SmJalousie - 3.1
      //Параметры, уникальные для класса жалюзи
      short majorVer, minorVer;
      // считывание версии для чтения данных унаследованных от данного класса
      if (!stream.GetVersion(out majorVer, out minorVer))
        return hresult.E_INVALIDDATA;

      // Version 2 data uses a different layout, with the parent read through OldRead, so it is
      // handled separately.
      if (majorVer == 2)
        return ReadMajor2(stream);

      // Any major version other than 2 or 3 is rejected as invalid data.
      if (majorVer != 3)
        return hresult.E_INVALIDDATA;

      // считывание параметров родителльского класса
      if (base.read(stream).IsFailure())
        return hresult.E_FAIL;
      // чтение ширины
      if (!stream.GetDouble(out double readedWidth))
        return hresult.E_FAIL;

      // чтение высоты
      if (!stream.GetDouble(out double readedHeight))
        return hresult.E_FAIL;

      if (!stream.GetDouble(out double readedFilletRadius))
        return hresult.E_FAIL;

      if (!stream.GetDouble(out double readedCoefficient))
        return hresult.E_FAIL;

      if (!stream.GetBool(out bool readedIsReverseDirection))
        return hresult.E_FAIL;

      if (!stream.GetBool(out bool readedIsOppositeSide))
        return hresult.E_FAIL;

      if (!stream.GetBool(out bool readedIsStretching))
        return hresult.E_FAIL;

      if (!stream.GetBool(out bool readedIsNormToThick))
        return hresult.E_FAIL;

      SheetSolidHeightType readedHeightType = default;
      if (!stream.GetEnumerable(ref readedHeightType))
        return hresult.E_FAIL;

      // считывание параметров привязки
      var readedSketchContainer = new SketchContainer();
      if (readedSketchContainer.read(stream).IsFailure())
        return hresult.E_FAIL;

      // The links are cleared first so that 3.0 data, which has no variable IDs, does not keep
      // links from an earlier state.
      m_idVarHeight = McObjectId.Null;
      m_idVarWidth = McObjectId.Null;
      m_idVarRadius = McObjectId.Null;

      // Version 3.1 and later adds the three variable IDs after the binding.
      if (minorVer >= 1)
      {
        if (!stream.GetId(ref m_idVarHeight))
          return hresult.E_FAIL;
        if (!stream.GetId(ref m_idVarWidth))
          return hresult.E_FAIL;
        if (!stream.GetId(ref m_idVarRadius))
          return hresult.E_FAIL;
      }

      if (!stream.ReadVersionBlockEnd())
        return hresult.E_FAIL;
      // проверяем на то был ли таки разобран
      // надо ли перестраивать обертку созданного солида при регене объекта
      // (или раскладка-вставка, или загрузка документа)
      if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.InternalFileRead)
      {
        // если создаем из обычного объекта и значения не соответствуют уже
        // существующим, то перестраиваем
        if (m_width != readedWidth ||
            m_height != readedHeight ||
            m_filletRadius != readedFilletRadius ||
            m_coefficient != readedCoefficient ||
            m_isReversedDirection != readedIsReverseDirection ||
            m_isOppositeSide != readedIsOppositeSide ||
            m_isStretching != readedIsStretching ||
            m_isNormToThick != readedIsNormToThick ||
            m_heightType != readedHeightType ||
            !m_sketchContainer.Equals(readedSketchContainer))

          GeomChanged = true;
      }

      // The read values are applied only after every read step has succeeded, so a failed read
      // leaves these fields as they were.
      m_width = readedWidth;
      m_height = readedHeight;
      m_filletRadius = readedFilletRadius;
      m_coefficient = readedCoefficient;
      m_isReversedDirection = readedIsReverseDirection;
      m_isOppositeSide = readedIsOppositeSide;
      m_isStretching = readedIsStretching;
      m_isNormToThick = readedIsNormToThick;
      m_heightType = readedHeightType;

      // The container is swapped in the shared geometry collection before the field is reassigned,
      // so the collection never holds a container that this object no longer uses.
      ReplaceGeometryContainerInCollection(m_sketchContainer, readedSketchContainer);
      m_sketchContainer = readedSketchContainer;
      return EndRead();
    }

    /// <summary>
    /// Построение геометрии элемента
    /// </summary>
    /// <param name="currentSolid">Солид, получаемый в результате операции</param>
    /// <param name="createdSolid">Исходный солид</param>
    /// <param name="NeedToUniteCreateSolid">Требуется ли перестроить оболочку для создаваемого элемента</param>
    /// <param name="BendsData">Данные сгибов, для элемента не заполняются</param>
    /// <returns>Вид результата построения Solid'а</returns>
    protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
    {
      QueryFevGeometryDependsOn();
      BendsData = null;
      NeedToUniteCreateSolid = false;

      // CalculateHeight may also raise the stored m_height to its minimum.
      double height = CalculateHeight();

      // значения строителя
      var value = new MbJalousieValues(m_width, height, m_filletRadius,
          m_coefficient, m_isReversedDirection, m_isOppositeSide, m_isStretching, m_isNormToThick);

      // создаваемая плоскость на которой строится элемент
      PlanarSketch sk = m_sketchContainer.GetSketch();
      // исходная грань
      MbFace face = null;
      if (sk != null)
        face = sk.PlanarEntityID.ConvertToC3D<MbFace>();

      if (face == null && sk == null)
        return MbResultType.rtHasNoObjects;

      // The placement comes from the sketch's coordinate system. The line segments are projected
      // onto it.
      var place = SmUtils.ConvertEntityECSToMbPlacement3D(sk);

      var lineSeg = CreateLineSegFromSketch(sk, place);

      // The parent solid is copied, not modified. The result is returned through createdSolid.
      return ActionSheet.CreateJalousie(currentSolid, MbeCopyMode.cmCopy, face, place, lineSeg, value, new MbSNameMaker(), ref createdSolid);
    }

    /// <summary>
    /// Процедура срабатывает, после заполнения полей элементов при его создании.
    /// Выполняется перед процедурой создания солида typeRun == TRF_CREATE
    /// </summary>
    /// <param name="createObjectFlags"></param>
    protected void OnCreate(CreateObjectFlags createObjectFlags)
    {
      Name = Strings.SmJalousie;
      m_sketchContainer = new SketchContainer();
      // The container is registered in the geometry collection, so that read can later replace it
      // there.
      AddToGeometryContainerCollection(m_sketchContainer);
    }

    /// <summary>
    /// Метод, формирующий линия сплайна из построеннного на основе плоскости замкнутого контура
    /// </summary>
    /// <param name="sketch">Плоскость, на которой был построен элемент</param>
    /// <param name="place">Размещение</param>
    /// <returns></returns>
    MbLineSegment_RPArray CreateLineSegFromSketch(PlanarSketch sketch, MbPlacement3D place)
    {
      MbDirection oldD = new MbDirection();
      double oldLen = 0;
      bool first = true;

      // создание полилинии в виде линии сплайна из замкнутого контура основания
      MbLineSegment_RPArray points = new MbLineSegment_RPArray();

      // Only straight segments of the sketch are used. Arcs and other curves are left out of the
      // returned array.
      foreach (var item in sketch.GetCurvesWithoutProjection()
          .Where(x => x is LineSeg3d))
      {
        var c = SmUtils.Curve3dFromNativePtr(item.To3dModelerCurve());
        var curveOnPlace = c.GetProjection(place, BelneNor.Math.DefaultMathVersion());

        // A projection that does not come out as a line segment is skipped.
        if (curveOnPlace is MbLineSegment curve)
        {
          var d = curve.Direction();
          // This is the length in the X and Y of the direction only. It serves as the denominator
          // of the cosine test below.
          double len = System.Math.Sqrt(System.Math.Pow(d.ax, 2) + System.Math.Pow(d.ay, 2));
          if (first)
          {
            // Only the first segment is stored as the reference, so every later segment is
            // compared with the first one and not with its neighbour.
            oldD = d;
            oldLen = len;
            first = false;
          }
          else
          {
            // calc angle. проверка направления линий по часовой или против
            // если ак/(l*m)<0, значит тупой угол, переворачиваем линию
            // угол от 90° до 270°
            double ak = oldD.ax * d.ax + oldD.ay * d.ay;
            // The dot product divided by both lengths is the cosine of the angle between this
            // segment and the first one. A negative cosine means the angle is between 90° and
            // 270°, so the segment is reversed to point the same way. For example, first (1,0) and
            // this (-1,0) give -1/(1*1) = -1, so it is flipped.
            if ((ak / (oldLen * len)) < 0)
            {
              curve = new MbLineSegment(curve.point2, curve.point1);
            }
          }
          points.Add(curve);
        }
      }
      return points;
    }


    /// <summary>
    /// Метод расчета высоты элемента в зависимости от выбранных параметров отсчета высоты
    /// </summary>
    /// <returns></returns>
    private double CalculateHeight()
    {
      // грань для получения толщины материала стенки
      BelneNor.MbFace centralFace = m_sketchContainer.GetSketch()?.PlanarEntityID.ConvertToC3D<BelneNor.MbFace>();
      double height = 0;
      switch (m_heightType)
      {
        case SheetSolidHeightType.OutSide:
          // The height is measured from the outer side, so it may not go below the metal
          // thickness. With a thickness of 2 the minimum is 2.0001, and a user height of 1 becomes
          // 2.0001.
          HighMin = MetalThickness + 0.0001;

          height = m_height < HighMin ? HighMin : m_height;
          break;

        case SheetSolidHeightType.ToInside:
          // The height is measured to the inner side, so the thickness is taken off once the
          // minimum is met. With a thickness of 2 the minimum is 4.0001. A user height of 5 gives
          // round(5 - 2, 4) = 3, and a user height of 3 gives round(4.0001 - 2, 4) = 2.0001.
          HighMin = MetalThickness * 2 + 0.0001;
          height = m_height < HighMin ?
              System.Math.Round(HighMin - MetalThickness, 4) :
              System.Math.Round(m_height - MetalThickness, 4);

          break;

        case SheetSolidHeightType.FromFoundation:
          // The height is measured from the base, so the thickness is added. With a thickness of 2
          // a user height of 5 gives 7. A value below 0.0001 gives 0.0001 without the thickness
          // added.
          HighMin = 0.0001;
          height = m_height < HighMin ?
              HighMin : m_height + MetalThickness;

          break;
      }
      // The stored height is raised to the minimum, so the saved value and the shown value match
      // what was built. This happens during every rebuild. An unknown height type leaves HighMin
      // and the result unchanged.
      if (m_height < HighMin)
        m_height = HighMin;
      return height;
    }

    /// <summary>
    /// Процедура чтения второй мажорной версии
    /// </summary>
    private hresult ReadMajor2(Pelvira.McStream stream)
    {
      // чтение параметров Blank - 1.x
      if (OldRead(stream).IsFailure())
        return hresult.E_FAIL;

      // Here the values are read straight into the fields, so a failure part way through leaves
      // some of them changed.
      if (!stream.GetDouble(out m_width))
        return hresult.E_FAIL;
      if (!stream.GetDouble(out m_height))
        return hresult.E_FAIL;
      if (!stream.GetDouble(out m_filletRadius))
        return hresult.E_FAIL;
      if (!stream.GetDouble(out m_coefficient))
        return hresult.E_FAIL;
      if (!stream.GetBool(out m_isReversedDirection))
        return hresult.E_FAIL;
      if (!stream.GetBool(out m_isOppositeSide))
        return hresult.E_FAIL;
      if (!stream.GetBool(out m_isStretching))
        return hresult.E_FAIL;
      if (!stream.GetBool(out m_isNormToThick))
        return hresult.E_FAIL;
      if (!stream.GetEnumerable(ref m_heightType))
        return hresult.E_FAIL;
      // чтение параметров привязки
      if (m_sketchContainer.read(stream).IsFailure())
        return hresult.E_FAIL;
      if (!stream.ReadVersionBlockEnd())
        return hresult.E_FAIL;
      return EndRead();
    }

    /// <summary>
    /// Получение алгоритма назначения ключей граням созданного солида
    /// </summary>
    /// <param name="parentSolid">Исходный солид</param>
    /// <param name="createdSolid">Созданный солид</param>
    /// <param name="_BendsData">Данные сгибов</param>
    /// <returns></returns>
    internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
    {
      // The opposite-side flag is passed on, because the side chosen changes which faces the keys
      // go to.
      return new JalousieRKAlgorithm(createdSolid, m_sketchContainer, m_isOppositeSide);
    }
    #endregion
    #region Reactor

    /// <summary>
    /// Получить список зависимостей для генератора параметрических ссылок+
    /// </summary>
    /// <param name="AutoReplaceSubentIdByParentId"></param>
    /// <param name="RigidGeomDependsOnly"></param>
    /// <returns></returns>
    public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
    {
      List<McObjectId> dependsOnIDs = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

      // The linked variables are added only when the base logic allows variable dependencies for
      // this request.
      if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
      {
        if (!m_idVarHeight.IsNull)
          dependsOnIDs.Add(m_idVarHeight);
        if (!m_idVarWidth.IsNull)
          dependsOnIDs.Add(m_idVarWidth);
        if (!m_idVarRadius.IsNull)
          dependsOnIDs.Add(m_idVarRadius);
      }
      return dependsOnIDs;
    }

    /// <summary>
    /// Метод срабатывает для объекта созданного на основе предка при срабатывании реактора
    /// </summary>
    /// <param name="idsFrom">Cписок от кого принимать события.</param>
    public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
    {
      // The list is cleared, so reactors come only from the linked document variables. A null ID
      // is never added.
      idsFrom.Clear();
      if (!m_idVarHeight.IsNull)
        idsFrom.Add(m_idVarHeight);
      if (!m_idVarWidth.IsNull)
        idsFrom.Add(m_idVarWidth);
      if (!m_idVarRadius.IsNull)
        idsFrom.Add(m_idVarRadius);
      return false;
    }

    /// <summary>
    /// Метод вызывается при срабатывании сюда присоединенного реактора
    /// </summary>
    /// <param name="ObjFrom"> Объект для которого был вызван реактор</param>
    /// <param name="EventType"> Тип события</param>
    public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
    {
      base.OnReactor(ObjFrom, EventType);

      // для удобного использования
      DocumentVariablesManager docManager = this.ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Pelvira.DatabaseServices.Constraints.Constraint2dNetType.All);
      // Without a document variable manager no linked value can be processed, so nothing changes.
      if (docManager == null)
        return;

      // ЛОГИКА ДЛЯ ВЫСОТЫ ЭЛЕМЕНТА ---------------------------------
      double widthCopy = m_height;
      // Each linked variable is handled on its own. The value is written back only when the
      // variable reports a new value within 0 to MaxLength.
      if (ProcessReactorForVariable(docManager, EventType, ObjFrom.ID, m_idVarHeight, ref widthCopy,
                                    0, MaxLength))
        // если так то пишем в параметры объекта
        m_height = widthCopy;

      // ЛОГИКА ДЛЯ ШИРИНЫ ЭЛЕМЕНТА ---------------------------------
      widthCopy = m_width;
      if (ProcessReactorForVariable(docManager, EventType, ObjFrom.ID, m_idVarWidth, ref widthCopy,
                                    0, MaxLength))
        // если так то пишем в параметры объекта
        m_width = widthCopy;

      // ЛОГИКА ДЛЯ РАДИУСА СКРУГЛЕНИЯ ---------------------------------
      widthCopy = m_filletRadius;
      if (ProcessReactorForVariable(docManager, EventType, ObjFrom.ID, m_idVarRadius, ref widthCopy,
                                    0, MaxLength))
        // если так то пишем в параметры объекта
        m_filletRadius = widthCopy;
    }

    /// <summary>
    /// Обновление привязанных переменных документа
    /// </summary>
    protected override void UpdateVariables()
    {
      // Менеджер документа для регистрации или обновления формул
      DocumentVariablesManager docManager = this.ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Pelvira.DatabaseServices.Constraints.Constraint2dNetType.All);
      // OnUpdateVariable takes the ID by ref, so it can create the link and store its new ID in
      // the field.
      if (docManager == null)
        return;

      // обновление автомата
      docManager.OnUpdateVariable(this.ID, ref m_idVarWidth, m_width, 0.0, MaxLength,
                                  VariableValueType.Length, Strings.param_Width);
      // обновление автомата
      docManager.OnUpdateVariable(this.ID, ref m_idVarHeight, m_height, 0.0, MaxLength,
                                  VariableValueType.Length, Strings.param_Height);
      // обновление автомата
      docManager.OnUpdateVariable(this.ID, ref m_idVarRadius, m_filletRadius, 0.0, MaxLength,
          VariableValueType.Length, Strings.param_filletRadius);
    }

#endregion

    /// <summary>
    /// ID автомата для радиуса
    /// </summary>
    public McObjectId RadiusVarID { get => m_idVarRadius; }

    /// <summary>
    /// ID автомата для Ширины
    /// </summary>
    public McObjectId WidthVarID { get => m_idVarWidth; }

    /// <summary>
    /// ID автомата для Высоты
    /// </summary>
    public McObjectId HeightVarID { get => m_idVarHeight; }
  }
}
