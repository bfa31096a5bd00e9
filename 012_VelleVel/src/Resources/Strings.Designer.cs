namespace VelleVel.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VelleVel.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Должны быть выбраны хотя-бы
        ///{0} &lt;= xN &lt;= {1}.
        /// </summary>
        public static string are_not_selected {
            get {
                return ResourceManager.GetString("are_not_selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Углы и радиусы.
        /// </summary>
        public static string category_angleAndRadius {
            get {
                return ResourceManager.GetString("category_angleAndRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина загиба.
        /// </summary>
        public static string category_bendDeepness {
            get {
                return ResourceManager.GetString("category_bendDeepness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытие углов.
        /// </summary>
        public static string category_closingCorners {
            get {
                return ResourceManager.GetString("category_closingCorners", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее.
        /// </summary>
        public static string category_common {
            get {
                return ResourceManager.GetString("category_common", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продолжение сгиба.
        /// </summary>
        public static string category_continuationOfBend {
            get {
                return ResourceManager.GetString("category_continuationOfBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры загиба.
        /// </summary>
        public static string category_curling_bendingParameters {
            get {
                return ResourceManager.GetString("category_curling_bendingParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сгибы.
        /// </summary>
        public static string category_edges {
            get {
                return ResourceManager.GetString("category_edges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырезы.
        /// </summary>
        public static string category_freeing {
            get {
                return ResourceManager.GetString("category_freeing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Боковые грани.
        /// </summary>
        public static string category_lateralFace {
            get {
                return ResourceManager.GetString("category_lateralFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия сгиба.
        /// </summary>
        public static string category_locationBend {
            get {
                return ResourceManager.GetString("category_locationBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Профиль.
        /// </summary>
        public static string category_profile {
            get {
                return ResourceManager.GetString("category_profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сечение.
        /// </summary>
        public static string category_section {
            get {
                return ResourceManager.GetString("category_section", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери&lt;#{0}&gt;:.
        /// </summary>
        public static string cmd_segments {
            get {
                return ResourceManager.GetString("cmd_segments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Назад.
        /// </summary>
        public static string command_back {
            get {
                return ResourceManager.GetString("command_back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить.
        /// </summary>
        public static string command_cancel {
            get {
                return ResourceManager.GetString("command_cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Завершить.
        /// </summary>
        public static string command_finish {
            get {
                return ResourceManager.GetString("command_finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при построении операции.
        /// </summary>
        public static string console_errorBuildFeature {
            get {
                return ResourceManager.GetString("console_errorBuildFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значения параметра должны быть больше нуля!.
        /// </summary>
        public static string console_errorValue {
            get {
                return ResourceManager.GetString("console_errorValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери грань:.
        /// </summary>
        public static string console_face {
            get {
                return ResourceManager.GetString("console_face", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери цепочку граней и ломанную линию сгиба:.
        /// </summary>
        public static string console_facesAndFoldline {
            get {
                return ResourceManager.GetString("console_facesAndFoldline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери фиксированную грань и грани для сгиба:.
        /// </summary>
        public static string console_fixedFaceAndFoldFaces {
            get {
                return ResourceManager.GetString("console_fixedFaceAndFoldFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Этот контур не является незамкнутым контуром.
        /// </summary>
        public static string console_isNotCorrectOpenContour {
            get {
                return ResourceManager.GetString("console_isNotCorrectOpenContour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string console_no {
            get {
                return ResourceManager.GetString("console_no", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ломанную линию:.
        /// </summary>
        public static string console_polylineForSketch {
            get {
                return ResourceManager.GetString("console_polylineForSketch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ломанную линию или ребро:.
        /// </summary>
        public static string console_polylineForSketchOrEdge {
            get {
                return ResourceManager.GetString("console_polylineForSketchOrEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ломанную линию или плоскость:.
        /// </summary>
        public static string console_polylineForSketchOrPlane {
            get {
                return ResourceManager.GetString("console_polylineForSketchOrPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущее значение: {0}.
        /// </summary>
        public static string console_presentValue {
            get {
                return ResourceManager.GetString("console_presentValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Профиль не должен принадлежать другому объекту!.
        /// </summary>
        public static string console_ProfileMustNotBelogAnotherBody {
            get {
                return ResourceManager.GetString("console_ProfileMustNotBelogAnotherBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери вариант:.
        /// </summary>
        public static string console_selectAnOption {
            get {
                return ResourceManager.GetString("console_selectAnOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери гнущиеся грани:.
        /// </summary>
        public static string console_selectBendableFaces {
            get {
                return ResourceManager.GetString("console_selectBendableFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ребро линии сгиба:.
        /// </summary>
        public static string console_selectBendEdge {
            get {
                return ResourceManager.GetString("console_selectBendEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери контур:.
        /// </summary>
        public static string console_SelectContour {
            get {
                return ResourceManager.GetString("console_SelectContour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ребро:.
        /// </summary>
        public static string console_SelectEdge {
            get {
                return ResourceManager.GetString("console_SelectEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери последовательность ребер:.
        /// </summary>
        public static string console_selectEdgeSequence {
            get {
                return ResourceManager.GetString("console_selectEdgeSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери грань:.
        /// </summary>
        public static string console_SelectFace {
            get {
                return ResourceManager.GetString("console_SelectFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери фиксированную грань:.
        /// </summary>
        public static string console_selectFixedFace {
            get {
                return ResourceManager.GetString("console_selectFixedFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажи линию сгиба:.
        /// </summary>
        public static string console_selectFoldLine {
            get {
                return ResourceManager.GetString("console_selectFoldLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери контур для выделения углов:.
        /// </summary>
        public static string console_selectForCloseCorners {
            get {
                return ResourceManager.GetString("console_selectForCloseCorners", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери плоскость:.
        /// </summary>
        public static string console_SelectPlane {
            get {
                return ResourceManager.GetString("console_SelectPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери твёрдое тело:.
        /// </summary>
        public static string console_selectSolid {
            get {
                return ResourceManager.GetString("console_selectSolid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери поверхность:.
        /// </summary>
        public static string console_selectSurface {
            get {
                return ResourceManager.GetString("console_selectSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажи плоскую 2D-схему, состоящую из ребер и линий:.
        /// </summary>
        public static string console_Specify2DSketch {
            get {
                return ResourceManager.GetString("console_Specify2DSketch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string console_yes {
            get {
                return ResourceManager.GetString("console_yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все.
        /// </summary>
        public static string enum_All {
            get {
                return ResourceManager.GetString("enum_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полная длина.
        /// </summary>
        public static string enum_AllLength {
            get {
                return ResourceManager.GetString("enum_AllLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на вдоль линии сгиба.
        /// </summary>
        public static string enum_AlongFoldLine {
            get {
                return ResourceManager.GetString("enum_AlongFoldLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол.
        /// </summary>
        public static string enum_AngleBend {
            get {
                return ResourceManager.GetString("enum_AngleBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматически по всем углам.
        /// </summary>
        public static string enum_automaticAnglesCutting {
            get {
                return ResourceManager.GetString("enum_automaticAnglesCutting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматическая по ширине.
        /// </summary>
        public static string enum_automaticCuttingByWidth {
            get {
                return ResourceManager.GetString("enum_automaticCuttingByWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать сгиб.
        /// </summary>
        public static string enum_Bend {
            get {
                return ResourceManager.GetString("enum_Bend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на по внутренней линии сгиба.
        /// </summary>
        public static string enum_BendLineInside {
            get {
                return ResourceManager.GetString("enum_BendLineInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на по внешней линии сгиба.
        /// </summary>
        public static string enum_BendLineOutside {
            get {
                return ResourceManager.GetString("enum_BendLineOutside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каждую сторону отдельно.
        /// </summary>
        public static string enum_bendOverSegment_DoubleSidedBend {
            get {
                return ResourceManager.GetString("enum_bendOverSegment_DoubleSidedBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на по первичной стороне.
        /// </summary>
        public static string enum_bendOverSegment_FixedSide1 {
            get {
                return ResourceManager.GetString("enum_bendOverSegment_FixedSide1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на по вторичной стороне.
        /// </summary>
        public static string enum_bendOverSegment_FixedSide2 {
            get {
                return ResourceManager.GetString("enum_bendOverSegment_FixedSide2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обрезная.
        /// </summary>
        public static string enum_betChopped {
            get {
                return ResourceManager.GetString("enum_betChopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытая.
        /// </summary>
        public static string enum_betClosed {
            get {
                return ResourceManager.GetString("enum_betClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полукруглый с загибом.
        /// </summary>
        public static string enum_btHalfRound {
            get {
                return ResourceManager.GetString("enum_btHalfRound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Круговой с загибом.
        /// </summary>
        public static string enum_btRound {
            get {
                return ResourceManager.GetString("enum_btRound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на U-образный с загибом.
        /// </summary>
        public static string enum_btUType {
            get {
                return ResourceManager.GetString("enum_btUType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на V-образный с загибом.
        /// </summary>
        public static string enum_btVType {
            get {
                return ResourceManager.GetString("enum_btVType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По глубине и углу.
        /// </summary>
        public static string enum_ByDepthAndAngle {
            get {
                return ResourceManager.GetString("enum_ByDepthAndAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По проекции.
        /// </summary>
        public static string enum_ByProjection {
            get {
                return ResourceManager.GetString("enum_ByProjection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По стороне и углу.
        /// </summary>
        public static string enum_BySideAndAngle {
            get {
                return ResourceManager.GetString("enum_BySideAndAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По эскизу.
        /// </summary>
        public static string enum_BySketch {
            get {
                return ResourceManager.GetString("enum_BySketch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По двум граням: введите две высоты.
        /// </summary>
        public static string enum_ByTwoSides {
            get {
                return ResourceManager.GetString("enum_ByTwoSides", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отрезок.
        /// </summary>
        public static string enum_cbChord {
            get {
                return ResourceManager.GetString("enum_cbChord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окружность.
        /// </summary>
        public static string enum_cbCircle {
            get {
                return ResourceManager.GetString("enum_cbCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ребро.
        /// </summary>
        public static string enum_cbEdge {
            get {
                return ResourceManager.GetString("enum_cbEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Без округления.
        /// </summary>
        public static string enum_cbNone {
            get {
                return ResourceManager.GetString("enum_cbNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на С перекрытием.
        /// </summary>
        public static string enum_ccOverlap {
            get {
                return ResourceManager.GetString("enum_ccOverlap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на С разрывом.
        /// </summary>
        public static string enum_ccRip {
            get {
                return ResourceManager.GetString("enum_ccRip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вплотную.
        /// </summary>
        public static string enum_ccTight {
            get {
                return ResourceManager.GetString("enum_ccTight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Центр грани.
        /// </summary>
        public static string enum_Center {
            get {
                return ResourceManager.GetString("enum_Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По нескольким ребрам.
        /// </summary>
        public static string enum_cmByManyEdges {
            get {
                return ResourceManager.GetString("enum_cmByManyEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автоматически по ширине.
        /// </summary>
        public static string enum_cmByWidth {
            get {
                return ResourceManager.GetString("enum_cmByWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на До конца.
        /// </summary>
        public static string enum_cmToEnd {
            get {
                return ResourceManager.GetString("enum_cmToEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дополняющий угол.
        /// </summary>
        public static string enum_ComplementaryAngle {
            get {
                return ResourceManager.GetString("enum_ComplementaryAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По контуру по центру.
        /// </summary>
        public static string enum_curlingType_CenteredContour {
            get {
                return ResourceManager.GetString("enum_curlingType_CenteredContour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытый.
        /// </summary>
        public static string enum_curlingType_Closed {
            get {
                return ResourceManager.GetString("enum_curlingType_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытая петля.
        /// </summary>
        public static string enum_curlingType_ClosedLoop {
            get {
                return ResourceManager.GetString("enum_curlingType_ClosedLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двойной.
        /// </summary>
        public static string enum_curlingType_Double {
            get {
                return ResourceManager.GetString("enum_curlingType_Double", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открытый.
        /// </summary>
        public static string enum_curlingType_Opened {
            get {
                return ResourceManager.GetString("enum_curlingType_Opened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открытая петля.
        /// </summary>
        public static string enum_curlingType_OpenLoop {
            get {
                return ResourceManager.GetString("enum_curlingType_OpenLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на S-образный.
        /// </summary>
        public static string enum_curlingType_SType {
            get {
                return ResourceManager.GetString("enum_curlingType_SType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По расстоянию.
        /// </summary>
        public static string enum_Distance {
            get {
                return ResourceManager.GetString("enum_Distance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вниз.
        /// </summary>
        public static string enum_Down {
            get {
                return ResourceManager.GetString("enum_Down", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В середину.
        /// </summary>
        public static string enum_dt_Center {
            get {
                return ResourceManager.GetString("enum_dt_Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутрь.
        /// </summary>
        public static string enum_dt_InIn {
            get {
                return ResourceManager.GetString("enum_dt_InIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наружу.
        /// </summary>
        public static string enum_dt_InOut {
            get {
                return ResourceManager.GetString("enum_dt_InOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на До линии сгиба.
        /// </summary>
        public static string enum_dt_InProj {
            get {
                return ResourceManager.GetString("enum_dt_InProj", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутрь.
        /// </summary>
        public static string enum_dt_OutIn {
            get {
                return ResourceManager.GetString("enum_dt_OutIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наружу.
        /// </summary>
        public static string enum_dt_OutOut {
            get {
                return ResourceManager.GetString("enum_dt_OutOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на За линию сгиба.
        /// </summary>
        public static string enum_dt_OutProj {
            get {
                return ResourceManager.GetString("enum_dt_OutProj", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внешний.
        /// </summary>
        public static string enum_External {
            get {
                return ResourceManager.GetString("enum_External", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на тонкий в обе стороны.
        /// </summary>
        public static string enum_extrusionType_Both {
            get {
                return ResourceManager.GetString("enum_extrusionType_Both", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на тонкий по стрелке.
        /// </summary>
        public static string enum_extrusionType_Forward {
            get {
                return ResourceManager.GetString("enum_extrusionType_Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на тонкий по средней плоскости.
        /// </summary>
        public static string enum_extrusionType_MiddlePlane {
            get {
                return ResourceManager.GetString("enum_extrusionType_MiddlePlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на тонкий против стрелки.
        /// </summary>
        public static string enum_extrusionType_Reverse {
            get {
                return ResourceManager.GetString("enum_extrusionType_Reverse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прямой.
        /// </summary>
        public static string enum_Forward {
            get {
                return ResourceManager.GetString("enum_Forward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полная.
        /// </summary>
        public static string enum_Full {
            get {
                return ResourceManager.GetString("enum_Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол к ребру.
        /// </summary>
        public static string enum_gsAngle {
            get {
                return ResourceManager.GetString("enum_gsAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина.
        /// </summary>
        public static string enum_gsLength {
            get {
                return ResourceManager.GetString("enum_gsLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Относительное значение.
        /// </summary>
        public static string enum_gsRatio {
            get {
                return ResourceManager.GetString("enum_gsRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на К сегменту.
        /// </summary>
        public static string enum_gsSegmentRatio {
            get {
                return ResourceManager.GetString("enum_gsSegmentRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренний.
        /// </summary>
        public static string enum_Inside {
            get {
                return ResourceManager.GetString("enum_Inside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренний.
        /// </summary>
        public static string enum_Internal {
            get {
                return ResourceManager.GetString("enum_Internal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Замыкание.
        /// </summary>
        public static string enum_jumperType_Final {
            get {
                return ResourceManager.GetString("enum_jumperType_Final", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На полную ширину обеих ребер.
        /// </summary>
        public static string enum_jumperType_FullBothEdges {
            get {
                return ResourceManager.GetString("enum_jumperType_FullBothEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На полную ширину замыкающего ребра.
        /// </summary>
        public static string enum_jumperType_FullFinalEdge {
            get {
                return ResourceManager.GetString("enum_jumperType_FullFinalEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На полную ширину начального ребра.
        /// </summary>
        public static string enum_jumperType_FullInitialEdge {
            get {
                return ResourceManager.GetString("enum_jumperType_FullInitialEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние от обоих ребер.
        /// </summary>
        public static string enum_jumperType_Symmetric {
            get {
                return ResourceManager.GetString("enum_jumperType_Symmetric", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Влево.
        /// </summary>
        public static string enum_Left {
            get {
                return ResourceManager.GetString("enum_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Слева.
        /// </summary>
        public static string enum_LeftMargin {
            get {
                return ResourceManager.GetString("enum_LeftMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Слева.
        /// </summary>
        public static string enum_LeftOffset {
            get {
                return ResourceManager.GetString("enum_LeftOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По линии сгиба.
        /// </summary>
        public static string enum_lengthType_Bend {
            get {
                return ResourceManager.GetString("enum_lengthType_Bend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По внутреннему контуру.
        /// </summary>
        public static string enum_lengthType_ContourIn {
            get {
                return ResourceManager.GetString("enum_lengthType_ContourIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По внешнему контуру.
        /// </summary>
        public static string enum_lengthType_ContourOut {
            get {
                return ResourceManager.GetString("enum_lengthType_ContourOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По внутренней кривой.
        /// </summary>
        public static string enum_lengthType_TangetIn {
            get {
                return ResourceManager.GetString("enum_lengthType_TangetIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По внешней кривой.
        /// </summary>
        public static string enum_lengthType_TangetOut {
            get {
                return ResourceManager.GetString("enum_lengthType_TangetOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По средней плоскости.
        /// </summary>
        public static string enum_MedianPlane {
            get {
                return ResourceManager.GetString("enum_MedianPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string enum_No {
            get {
                return ResourceManager.GetString("enum_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обычная.
        /// </summary>
        public static string enum_noProcessing {
            get {
                return ResourceManager.GetString("enum_noProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение.
        /// </summary>
        public static string enum_offset {
            get {
                return ResourceManager.GetString("enum_offset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутреннее.
        /// </summary>
        public static string enum_OffsetInside {
            get {
                return ResourceManager.GetString("enum_OffsetInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наружное.
        /// </summary>
        public static string enum_OffsetOutside {
            get {
                return ResourceManager.GetString("enum_OffsetOutside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на До ребра.
        /// </summary>
        public static string enum_OneEdge {
            get {
                return ResourceManager.GetString("enum_OneEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Только.
        /// </summary>
        public static string enum_Only {
            get {
                return ResourceManager.GetString("enum_Only", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обратный.
        /// </summary>
        public static string enum_Opposite {
            get {
                return ResourceManager.GetString("enum_Opposite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутрь.
        /// </summary>
        public static string enum_Outside {
            get {
                return ResourceManager.GetString("enum_Outside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вправо.
        /// </summary>
        public static string enum_Right {
            get {
                return ResourceManager.GetString("enum_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cправа.
        /// </summary>
        public static string enum_RightMargin {
            get {
                return ResourceManager.GetString("enum_RightMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cправа.
        /// </summary>
        public static string enum_RightOffset {
            get {
                return ResourceManager.GetString("enum_RightOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По углам.
        /// </summary>
        public static string enum_segment_angle {
            get {
                return ResourceManager.GetString("enum_segment_angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По длине.
        /// </summary>
        public static string enum_segment_length {
            get {
                return ResourceManager.GetString("enum_segment_length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По линейному отклонению.
        /// </summary>
        public static string enum_segment_LinearDeviation {
            get {
                return ResourceManager.GetString("enum_segment_LinearDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По количеству.
        /// </summary>
        public static string enum_segment_quantity {
            get {
                return ResourceManager.GetString("enum_segment_quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на До последовательности ребер.
        /// </summary>
        public static string enum_SequenceEdge {
            get {
                return ResourceManager.GetString("enum_SequenceEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полный.
        /// </summary>
        public static string enum_Stamp_Full {
            get {
                return ResourceManager.GetString("enum_Stamp_Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутрь.
        /// </summary>
        public static string enum_Stamp_Inside {
            get {
                return ResourceManager.GetString("enum_Stamp_Inside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наружу.
        /// </summary>
        public static string enum_Stamp_Outside {
            get {
                return ResourceManager.GetString("enum_Stamp_Outside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на узкий порог.
        /// </summary>
        public static string enum_stampType_close {
            get {
                return ResourceManager.GetString("enum_stampType_close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на удлинённый порог внутрь.
        /// </summary>
        public static string enum_stampType_inward {
            get {
                return ResourceManager.GetString("enum_stampType_inward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на широкий порог.
        /// </summary>
        public static string enum_stampType_open {
            get {
                return ResourceManager.GetString("enum_stampType_open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на удлинённый порог наружу.
        /// </summary>
        public static string enum_stampType_outward {
            get {
                return ResourceManager.GetString("enum_stampType_outward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Лофт по криволинейной поверхности.
        /// </summary>
        public static string enum_Surface {
            get {
                return ResourceManager.GetString("enum_Surface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В произвольном направлении.
        /// </summary>
        public static string enum_TwoDirection {
            get {
                return ResourceManager.GetString("enum_TwoDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проколы по контуру.
        /// </summary>
        public static string enum_TwoIndent {
            get {
                return ResourceManager.GetString("enum_TwoIndent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вверх.
        /// </summary>
        public static string enum_Up {
            get {
                return ResourceManager.GetString("enum_Up", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно построить {0}.
        /// </summary>
        public static string Error_CantBuildFeature {
            get {
                return ResourceManager.GetString("Error_CantBuildFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери один незамкнутый эскиз или двухмерную ломанную линию!.
        /// </summary>
        public static string Error_SelectOneContour {
            get {
                return ResourceManager.GetString("Error_SelectOneContour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Должно быть самое малое {0} переменных со знаком равно (=) и не более {1}!.
        /// </summary>
        public static string evaluate_variable_expression {
            get {
                return ResourceManager.GetString("evaluate_variable_expression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Справка.
        /// </summary>
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Должны быть выбраны хотя-бы
        ///одна из переменных: {0}!.
        /// </summary>
        public static string is_not_selected {
            get {
                return ResourceManager.GetString("is_not_selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет лицензии для модуля: Листовой металл.
        /// </summary>
        public static string NoLicForSM {
            get {
                return ResourceManager.GetString("NoLicForSM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно построить/Восстановить {0}, так как неподходящая геометрия или значение переменных!.
        /// </summary>
        public static string notify_notPossibleBuild {
            get {
                return ResourceManager.GetString("notify_notPossibleBuild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Опции.
        /// </summary>
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Замыкание угла в начале ломанной линии.
        /// </summary>
        public static string param_allowClosedCornersBegin {
            get {
                return ResourceManager.GetString("param_allowClosedCornersBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Замыкание угла в конце ломанной линии.
        /// </summary>
        public static string param_allowClosedCornersEnd {
            get {
                return ResourceManager.GetString("param_allowClosedCornersEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Замыкание углов в промежуточных вершинах.
        /// </summary>
        public static string param_allowClosedCornersMiddle {
            get {
                return ResourceManager.GetString("param_allowClosedCornersMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Профиль прогиба.
        /// </summary>
        public static string param_allowProfileDeflection {
            get {
                return ResourceManager.GetString("param_allowProfileDeflection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ребро жесткости.
        /// </summary>
        public static string param_allowRibConvex {
            get {
                return ResourceManager.GetString("param_allowRibConvex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вогнутый контур.
        /// </summary>
        public static string param_allowSideConcave {
            get {
                return ResourceManager.GetString("param_allowSideConcave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол конуса.
        /// </summary>
        public static string param_Angle {
            get {
                return ResourceManager.GetString("param_Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол начала.
        /// </summary>
        public static string param_angleBegin {
            get {
                return ResourceManager.GetString("param_angleBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол конца.
        /// </summary>
        public static string param_angleEnd {
            get {
                return ResourceManager.GetString("param_angleEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На сколько градусов изгибать.
        /// </summary>
        public static string param_angleProfile {
            get {
                return ResourceManager.GetString("param_angleProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол изгиба.
        /// </summary>
        public static string param_angleType {
            get {
                return ResourceManager.GetString("param_angleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус округления основы.
        /// </summary>
        public static string param_baseFilletRadius {
            get {
                return ResourceManager.GetString("param_baseFilletRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сторона подгиба.
        /// </summary>
        public static string param_beadType {
            get {
                return ResourceManager.GetString("param_beadType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр точки на линии сгиба.
        /// </summary>
        public static string param_bendEdgePointParameter {
            get {
                return ResourceManager.GetString("param_bendEdgePointParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удлинение в начале сгиба.
        /// </summary>
        public static string param_bendExtensionLeft {
            get {
                return ResourceManager.GetString("param_bendExtensionLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удлинение в конце сгиба.
        /// </summary>
        public static string param_bendExtensionRight {
            get {
                return ResourceManager.GetString("param_bendExtensionRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина загиба.
        /// </summary>
        public static string param_bendLength {
            get {
                return ResourceManager.GetString("param_bendLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высвобождение сгиба.
        /// </summary>
        public static string param_bendRelease {
            get {
                return ResourceManager.GetString("param_bendRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол в начале сгиба.
        /// </summary>
        public static string param_bendSlopeLeft {
            get {
                return ResourceManager.GetString("param_bendSlopeLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол в конце сгиба.
        /// </summary>
        public static string param_bendSlopeRight {
            get {
                return ResourceManager.GetString("param_bendSlopeRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина загиба.
        /// </summary>
        public static string param_bendWidth {
            get {
                return ResourceManager.GetString("param_bendWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус округления дна.
        /// </summary>
        public static string param_bottomFilletRadius {
            get {
                return ResourceManager.GetString("param_bottomFilletRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина основы.
        /// </summary>
        public static string param_bottomWidth {
            get {
                return ResourceManager.GetString("param_bottomWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Побочные углы к плоскости сгибания в начале ломанной линии.
        /// </summary>
        public static string param_CloseBendsWayBegin {
            get {
                return ResourceManager.GetString("param_CloseBendsWayBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Побочные углы к плоскости сгибания в конце ломанной линии.
        /// </summary>
        public static string param_CloseBendsWayEnd {
            get {
                return ResourceManager.GetString("param_CloseBendsWayEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Побочные углы к плоскости сгибания в промежуточных вершинах.
        /// </summary>
        public static string param_CloseBendsWayMiddle {
            get {
                return ResourceManager.GetString("param_CloseBendsWayMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Способ закрытия угла в начале ломанной линии.
        /// </summary>
        public static string param_CloseCornerWayBegin {
            get {
                return ResourceManager.GetString("param_CloseCornerWayBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Способ закрытия угла в конце ломанной линии.
        /// </summary>
        public static string param_CloseCornerWayEnd {
            get {
                return ResourceManager.GetString("param_CloseCornerWayEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытие углов в промежуточных вершинах.
        /// </summary>
        public static string param_CloseCornerWayMiddle {
            get {
                return ResourceManager.GetString("param_CloseCornerWayMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Коэффициент.
        /// </summary>
        public static string param_Coefficient {
            get {
                return ResourceManager.GetString("param_Coefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол конуса.
        /// </summary>
        public static string param_ConeAngle {
            get {
                return ResourceManager.GetString("param_ConeAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол обрезания.
        /// </summary>
        public static string param_curling_cuttingAngle {
            get {
                return ResourceManager.GetString("param_curling_cuttingAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обрезать углы.
        /// </summary>
        public static string param_curling_cuttingCorners {
            get {
                return ResourceManager.GetString("param_curling_cuttingCorners", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Равные радиусы в углах.
        /// </summary>
        public static string param_curling_equalRadius {
            get {
                return ResourceManager.GetString("param_curling_equalRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина фальца.
        /// </summary>
        public static string param_curling_flangeLength {
            get {
                return ResourceManager.GetString("param_curling_flangeLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина фальца 2.
        /// </summary>
        public static string param_curling_flangeLength2 {
            get {
                return ResourceManager.GetString("param_curling_flangeLength2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус.
        /// </summary>
        public static string param_curling_radius {
            get {
                return ResourceManager.GetString("param_curling_radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус 2.
        /// </summary>
        public static string param_curling_radius2 {
            get {
                return ResourceManager.GetString("param_curling_radius2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол охвата.
        /// </summary>
        public static string param_curling_sweepingAngle {
            get {
                return ResourceManager.GetString("param_curling_sweepingAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип загиба кромки.
        /// </summary>
        public static string param_curling_type {
            get {
                return ResourceManager.GetString("param_curling_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырубка.
        /// </summary>
        public static string param_cutting {
            get {
                return ResourceManager.GetString("param_cutting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество сгибов.
        /// </summary>
        public static string param_cykBends {
            get {
                return ResourceManager.GetString("param_cykBends", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина прогиба.
        /// </summary>
        public static string param_depthOfDeflection {
            get {
                return ResourceManager.GetString("param_depthOfDeflection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина профиля.
        /// </summary>
        public static string param_depthProfile {
            get {
                return ResourceManager.GetString("param_depthProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина окна.
        /// </summary>
        public static string param_depthSlot {
            get {
                return ResourceManager.GetString("param_depthSlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Направление построения.
        /// </summary>
        public static string param_direction {
            get {
                return ResourceManager.GetString("param_direction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Направление построения.
        /// </summary>
        public static string param_directionBuild {
            get {
                return ResourceManager.GetString("param_directionBuild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение.
        /// </summary>
        public static string param_Displacement {
            get {
                return ResourceManager.GetString("param_Displacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип смещения прогиба.
        /// </summary>
        public static string param_displacementType {
            get {
                return ResourceManager.GetString("param_displacementType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние.
        /// </summary>
        public static string param_distance {
            get {
                return ResourceManager.GetString("param_distance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние 2.
        /// </summary>
        public static string param_distance2 {
            get {
                return ResourceManager.GetString("param_distance2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние в начале.
        /// </summary>
        public static string param_distanceBegin {
            get {
                return ResourceManager.GetString("param_distanceBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние в конце.
        /// </summary>
        public static string param_distanceEnd {
            get {
                return ResourceManager.GetString("param_distanceEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние до левой границы отсчета.
        /// </summary>
        public static string param_distanceSideL {
            get {
                return ResourceManager.GetString("param_distanceSideL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние до правой границы отсчета.
        /// </summary>
        public static string param_distanceSideR {
            get {
                return ResourceManager.GetString("param_distanceSideR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние от поверхности края.
        /// </summary>
        public static string param_distanceSurface {
            get {
                return ResourceManager.GetString("param_distanceSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота.
        /// </summary>
        public static string param_Elevation {
            get {
                return ResourceManager.GetString("param_Elevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конец.
        /// </summary>
        public static string param_end {
            get {
                return ResourceManager.GetString("param_end", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип основы ломанной линии.
        /// </summary>
        public static string param_endType {
            get {
                return ResourceManager.GetString("param_endType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исключить из проекции.
        /// </summary>
        public static string param_excludeFromProjections {
            get {
                return ResourceManager.GetString("param_excludeFromProjections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сторона выдавливания.
        /// </summary>
        public static string param_extrudeSide {
            get {
                return ResourceManager.GetString("param_extrudeSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Способ построения тонкой детали.
        /// </summary>
        public static string param_extrusionType {
            get {
                return ResourceManager.GetString("param_extrusionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус закругления в внутрь.
        /// </summary>
        public static string param_filletRadius {
            get {
                return ResourceManager.GetString("param_filletRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фиксированная сторона.
        /// </summary>
        public static string param_fixedSide {
            get {
                return ResourceManager.GetString("param_fixedSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид прерывания.
        /// </summary>
        public static string param_gap {
            get {
                return ResourceManager.GetString("param_gap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид прерывания в начале.
        /// </summary>
        public static string param_gapBegin {
            get {
                return ResourceManager.GetString("param_gapBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид прерывания в конце.
        /// </summary>
        public static string param_gapEnd {
            get {
                return ResourceManager.GetString("param_gapEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид прерывания для промежуточных вершин.
        /// </summary>
        public static string param_gapMiddle {
            get {
                return ResourceManager.GetString("param_gapMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение прерывания при изгибании.
        /// </summary>
        public static string param_GapShift {
            get {
                return ResourceManager.GetString("param_GapShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение прерывания.
        /// </summary>
        public static string param_GapShiftType {
            get {
                return ResourceManager.GetString("param_GapShiftType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние смещения прерывания.
        /// </summary>
        public static string param_GapValue {
            get {
                return ResourceManager.GetString("param_GapValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить направление изгиба линии.
        /// </summary>
        public static string param_generByNorm {
            get {
                return ResourceManager.GetString("param_generByNorm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сгибать по нормали.
        /// </summary>
        public static string param_GuideByNorm {
            get {
                return ResourceManager.GetString("param_GuideByNorm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота.
        /// </summary>
        public static string param_Height {
            get {
                return ResourceManager.GetString("param_Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип высоты.
        /// </summary>
        public static string param_heightType {
            get {
                return ResourceManager.GetString("param_heightType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить ширину изгиба.
        /// </summary>
        public static string param_includeBendWidth {
            get {
                return ResourceManager.GetString("param_includeBendWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренняя сторона.
        /// </summary>
        public static string param_InnerSide {
            get {
                return ResourceManager.GetString("param_InnerSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренняя толщина.
        /// </summary>
        public static string param_inThickness {
            get {
                return ResourceManager.GetString("param_inThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить направление.
        /// </summary>
        public static string param_invertDirection {
            get {
                return ResourceManager.GetString("param_invertDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнить объединение протяжек по вертикали.
        /// </summary>
        public static string param_joinByVertm {
            get {
                return ResourceManager.GetString("param_joinByVertm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить направление создания.
        /// </summary>
        public static string param_jumper_changeDirection {
            get {
                return ResourceManager.GetString("param_jumper_changeDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина.
        /// </summary>
        public static string param_jumper_length {
            get {
                return ResourceManager.GetString("param_jumper_length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объединить.
        /// </summary>
        public static string param_jumper_merge {
            get {
                return ResourceManager.GetString("param_jumper_merge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение.
        /// </summary>
        public static string param_jumper_shift {
            get {
                return ResourceManager.GetString("param_jumper_shift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид протяжки.
        /// </summary>
        public static string param_jumper_type {
            get {
                return ResourceManager.GetString("param_jumper_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        public static string param_jumper_width {
            get {
                return ResourceManager.GetString("param_jumper_width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фиксированная сторона.
        /// </summary>
        public static string param_leftFixed {
            get {
                return ResourceManager.GetString("param_leftFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота стенки.
        /// </summary>
        public static string param_Length {
            get {
                return ResourceManager.GetString("param_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина врезки 1.
        /// </summary>
        public static string param_lengthOfIndentation1 {
            get {
                return ResourceManager.GetString("param_lengthOfIndentation1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина врезки 2.
        /// </summary>
        public static string param_lengthOfIndentation2 {
            get {
                return ResourceManager.GetString("param_lengthOfIndentation2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсчет длины сгиба.
        /// </summary>
        public static string param_lengthType {
            get {
                return ResourceManager.GetString("param_lengthType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Способ добавления материала.
        /// </summary>
        public static string param_MaterialAddingMode {
            get {
                return ResourceManager.GetString("param_MaterialAddingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод отсчета ширины.
        /// </summary>
        public static string param_methodBuildJointBend {
            get {
                return ResourceManager.GetString("param_methodBuildJointBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По нормали к толщине оболочки.
        /// </summary>
        public static string param_normToThick {
            get {
                return ResourceManager.GetString("param_normToThick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смещение в противоположную сторону.
        /// </summary>
        public static string param_offsetRibs {
            get {
                return ResourceManager.GetString("param_offsetRibs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота порога.
        /// </summary>
        public static string param_openStampHeightType {
            get {
                return ResourceManager.GetString("param_openStampHeightType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить направление построения.
        /// </summary>
        public static string param_oppositeDirection {
            get {
                return ResourceManager.GetString("param_oppositeDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка перекрытия.
        /// </summary>
        public static string param_OverlappingsProcessing {
            get {
                return ResourceManager.GetString("param_OverlappingsProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сторона закрывания угла.
        /// </summary>
        public static string param_overlapSide {
            get {
                return ResourceManager.GetString("param_overlapSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина сгиба, промежуточных вершин.
        /// </summary>
        public static string param_prologMiddle {
            get {
                return ResourceManager.GetString("param_prologMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус.
        /// </summary>
        public static string param_Radius {
            get {
                return ResourceManager.GetString("param_Radius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус.
        /// </summary>
        public static string param_radiusOfDeflection {
            get {
                return ResourceManager.GetString("param_radiusOfDeflection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус в углах вогнутого ребра жесткости.
        /// </summary>
        public static string param_radiusRibConvex {
            get {
                return ResourceManager.GetString("param_radiusRibConvex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус полки у вогнутого контура.
        /// </summary>
        public static string param_radiusSideConcave {
            get {
                return ResourceManager.GetString("param_radiusSideConcave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус.
        /// </summary>
        public static string param_radiusSlot {
            get {
                return ResourceManager.GetString("param_radiusSlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип радиуса основы.
        /// </summary>
        public static string param_radiusType {
            get {
                return ResourceManager.GetString("param_radiusType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод высвобождения связи профиля относительно линии сгиба.
        /// </summary>
        public static string param_ReleaseType {
            get {
                return ResourceManager.GetString("param_ReleaseType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Реверс.
        /// </summary>
        public static string param_reverse {
            get {
                return ResourceManager.GetString("param_reverse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод создания ребра.
        /// </summary>
        public static string param_ribCreateMode {
            get {
                return ResourceManager.GetString("param_ribCreateMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Округление высвобождения фальца.
        /// </summary>
        public static string param_roundedFoldRelease {
            get {
                return ResourceManager.GetString("param_roundedFoldRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поверхность начинается (заканчивается) вовнутрь фрагмента.
        /// </summary>
        public static string param_ruledBase_changeDirection {
            get {
                return ResourceManager.GetString("param_ruledBase_changeDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальный угол сегмента.
        /// </summary>
        public static string param_segmentAngle {
            get {
                return ResourceManager.GetString("param_segmentAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сегментирование.
        /// </summary>
        public static string param_segmentation {
            get {
                return ResourceManager.GetString("param_segmentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метод сегментации.
        /// </summary>
        public static string param_segmentationMethod {
            get {
                return ResourceManager.GetString("param_segmentationMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальная длина сегмента.
        /// </summary>
        public static string param_segmentLength {
            get {
                return ResourceManager.GetString("param_segmentLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное линейное отклонение от сегмента.
        /// </summary>
        public static string param_segmentLinearDeviation {
            get {
                return ResourceManager.GetString("param_segmentLinearDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество сегментов.
        /// </summary>
        public static string param_segmentQuantity {
            get {
                return ResourceManager.GetString("param_segmentQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сегменты.
        /// </summary>
        public static string param_segments {
            get {
                return ResourceManager.GetString("param_segments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Считать как отдельные тела.
        /// </summary>
        public static string param_SeparateBody {
            get {
                return ResourceManager.GetString("param_SeparateBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Допустимое укорочение.
        /// </summary>
        public static string param_shortSeg {
            get {
                return ResourceManager.GetString("param_shortSeg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сторона.
        /// </summary>
        public static string param_Side {
            get {
                return ResourceManager.GetString("param_Side", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус скругления.
        /// </summary>
        public static string param_sketchFilletRadius {
            get {
                return ResourceManager.GetString("param_sketchFilletRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол наклона в начале.
        /// </summary>
        public static string param_slopeLeft {
            get {
                return ResourceManager.GetString("param_slopeLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол наклона в конце.
        /// </summary>
        public static string param_slopeRight {
            get {
                return ResourceManager.GetString("param_slopeRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растягивание.
        /// </summary>
        public static string param_stretching {
            get {
                return ResourceManager.GetString("param_stretching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина листа.
        /// </summary>
        public static string param_thickness {
            get {
                return ResourceManager.GetString("param_thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обрамление окна.
        /// </summary>
        public static string param_thickness2 {
            get {
                return ResourceManager.GetString("param_thickness2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вид загиба.
        /// </summary>
        public static string param_typeBendLocation {
            get {
                return ResourceManager.GetString("param_typeBendLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Штамповка.
        /// </summary>
        public static string param_typeOfStamping {
            get {
                return ResourceManager.GetString("param_typeOfStamping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина развертки.
        /// </summary>
        public static string param_Unbended {
            get {
                return ResourceManager.GetString("param_Unbended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренняя стенка.
        /// </summary>
        public static string param_wallInside {
            get {
                return ResourceManager.GetString("param_wallInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расширение в начале.
        /// </summary>
        public static string param_wideningLeft {
            get {
                return ResourceManager.GetString("param_wideningLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расширение в конце.
        /// </summary>
        public static string param_wideningRight {
            get {
                return ResourceManager.GetString("param_wideningRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        public static string param_Width {
            get {
                return ResourceManager.GetString("param_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина окна.
        /// </summary>
        public static string param_widthSlot {
            get {
                return ResourceManager.GetString("param_widthSlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Профиль не выбран!.
        /// </summary>
        public static string ProfileIsNotSelected {
            get {
                return ResourceManager.GetString("ProfileIsNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол сгиба&lt;#{0}&gt;:.
        /// </summary>
        public static string selector_angleOfBend {
            get {
                return ResourceManager.GetString("selector_angleOfBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ребро сгиба.
        /// </summary>
        public static string selector_Bending_Edge {
            get {
                return ResourceManager.GetString("selector_Bending_Edge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ребра сгиба:.
        /// </summary>
        public static string selector_bends {
            get {
                return ResourceManager.GetString("selector_bends", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ребро.
        /// </summary>
        public static string selector_edge {
            get {
                return ResourceManager.GetString("selector_edge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Грань&lt;#{0}&gt;:.
        /// </summary>
        public static string selector_face {
            get {
                return ResourceManager.GetString("selector_face", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери грани и линию сгиба:.
        /// </summary>
        public static string selector_facesAndFoldline {
            get {
                return ResourceManager.GetString("selector_facesAndFoldline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фиксированная грань.
        /// </summary>
        public static string selector_fixedFace {
            get {
                return ResourceManager.GetString("selector_fixedFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери фиксированную грань и грани для сгиба:.
        /// </summary>
        public static string selector_FixedFace_and_BendFaces {
            get {
                return ResourceManager.GetString("selector_FixedFace_and_BendFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери фиксированную грань и гнущиеся грани:.
        /// </summary>
        public static string selector_FixedFace_and_BendingFaces {
            get {
                return ResourceManager.GetString("selector_FixedFace_and_BendingFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Грань c фиксированными гранями.
        /// </summary>
        public static string selector_fixedFaceAndFoldFaces {
            get {
                return ResourceManager.GetString("selector_fixedFaceAndFoldFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия сгиба.
        /// </summary>
        public static string selector_foldLine {
            get {
                return ResourceManager.GetString("selector_foldLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ломанную линию или плоскость для эскиза:.
        /// </summary>
        public static string selector_planeForSketch {
            get {
                return ResourceManager.GetString("selector_planeForSketch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери&lt;#{0}&gt;:.
        /// </summary>
        public static string selector_select {
            get {
                return ResourceManager.GetString("selector_select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери последовательность ребер:.
        /// </summary>
        public static string selector_sequenceEdges {
            get {
                return ResourceManager.GetString("selector_sequenceEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия сгиба.
        /// </summary>
        public static string selector_sketch {
            get {
                return ResourceManager.GetString("selector_sketch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери ломанную линию или ребро:.
        /// </summary>
        public static string selector_Sketch_and_Edge {
            get {
                return ResourceManager.GetString("selector_Sketch_and_Edge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия сгиба.
        /// </summary>
        public static string selector_sketch1 {
            get {
                return ResourceManager.GetString("selector_sketch1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия сгиба для расчета свиса.
        /// </summary>
        public static string selector_sketch2 {
            get {
                return ResourceManager.GetString("selector_sketch2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери твёрдое тело:.
        /// </summary>
        public static string selector_solid {
            get {
                return ResourceManager.GetString("selector_solid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбери поверхность:.
        /// </summary>
        public static string selector_surface {
            get {
                return ResourceManager.GetString("selector_surface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подгиб кромки.
        /// </summary>
        public static string SmBead {
            get {
                return ResourceManager.GetString("SmBead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать сгиб.
        /// </summary>
        public static string SmBend {
            get {
                return ResourceManager.GetString("SmBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сгиб по ломанной линии и ребру.
        /// </summary>
        public static string SmBendByEdges {
            get {
                return ResourceManager.GetString("SmBendByEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высаженный сгиб.
        /// </summary>
        public static string SmBendOverSegment {
            get {
                return ResourceManager.GetString("SmBendOverSegment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытия углов.
        /// </summary>
        public static string SmCorner {
            get {
                return ResourceManager.GetString("SmCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрытый, открытый загиб StyleKit.
        /// </summary>
        public static string SmCurling {
            get {
                return ResourceManager.GetString("SmCurling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закругление ребра.
        /// </summary>
        public static string SmEdge {
            get {
                return ResourceManager.GetString("SmEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырез.
        /// </summary>
        public static string SmHole {
            get {
                return ResourceManager.GetString("SmHole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Жалюзи.
        /// </summary>
        public static string SmJalousie {
            get {
                return ResourceManager.GetString("SmJalousie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Z-образный загиб.
        /// </summary>
        public static string SmJog {
            get {
                return ResourceManager.GetString("SmJog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cминированные сгибы.
        /// </summary>
        public static string SmJointBend {
            get {
                return ResourceManager.GetString("SmJointBend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Протяжка.
        /// </summary>
        public static string smJumper {
            get {
                return ResourceManager.GetString("smJumper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отверстие.
        /// </summary>
        public static string SmPlate {
            get {
                return ResourceManager.GetString("SmPlate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Развертка.
        /// </summary>
        public static string SmReamer {
            get {
                return ResourceManager.GetString("SmReamer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ребро жесткости.
        /// </summary>
        public static string SmRib {
            get {
                return ResourceManager.GetString("SmRib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линейчатая поверхность.
        /// </summary>
        public static string SmRuledLine {
            get {
                return ResourceManager.GetString("SmRuledLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полая деталь.
        /// </summary>
        public static string SmRuledSolid {
            get {
                return ResourceManager.GetString("SmRuledSolid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тонкая деталь.
        /// </summary>
        public static string SmSheetSolid {
            get {
                return ResourceManager.GetString("SmSheetSolid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог.
        /// </summary>
        public static string SmStamp {
            get {
                return ResourceManager.GetString("SmStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Развертка тонкой детали.
        /// </summary>
        public static string SmUnbend {
            get {
                return ResourceManager.GetString("SmUnbend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка ввода!.
        /// </summary>
        public static string validation_invalidInput {
            get {
                return ResourceManager.GetString("validation_invalidInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение параметра {0} выходит из допустимого пределa!.
        /// </summary>
        public static string validation_outOfRange {
            get {
                return ResourceManager.GetString("validation_outOfRange", resourceCulture);
            }
        }
    }
}
