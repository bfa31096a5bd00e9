using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Xml.Linq;
using Pelvira;
using Pelvira.Geometry;

namespace NetGeomExt
{
    /// <summary>
    /// Автоматический тестрировщик работы алгоритма усечения/удлинения/оффсета 
    /// полилинии.
    /// </summary>
    public class TrimOfsTestExt : GeomExtension
    {
        /// <summary>
        /// Filled by GetTrimOfs_Test_GetTestSamplesNumber; sample indexes used by the tests refer
        /// to this list.
        /// </summary>
        private List<TestSample> m_lastLoadedSamples;


        /// <summary>
        /// Класс для представления сэмпла в удобном читабельном виде.
        /// </summary>
        public class TestSample
        {
            public readonly Polyline3d m_pline;
            public readonly Polyline3d.PolylineOffsetData m_sample;

            public TestSample(Polyline3d pline, Polyline3d.PolylineOffsetData sample)
            {
                this.m_pline = pline;
                this.m_sample = sample;
            }

            /// <summary>
            /// Если оффсет полилинии <see cref="m_pline"/>, вычисленный 
            /// по данным <see cref="m_sample"/>, совпадает с сохраненным 
            /// результатом, то вернуть true,
            /// иначе вернуть false.
            /// </summary>
            /// <returns></returns>
            public bool IsTestSuccess()
            {
                return IsTestSuccess(m_sample);
            }

            public bool IsTestSuccess(Polyline3d.PolylineOffsetData testData)
            {
                // I have to have the last result because
                //   testData has the result of sample. 
                Polyline3d[] sampleResult = testData.Result.ToArray();
                // The saved result is copied first and then cleared, so the new computation does
                // not add onto the stored polylines. This changes the sample's Result in place.
                testData.Result.Clear(); 
                // calculated result
                Polyline3d[] calculatedResult = TrimOfsAlgoExt.GetTrimmedOffset(m_pline, testData).ToArray();
                // The counts must match, since each computed polyline is only checked for some
                // equal stored polyline; a duplicate could otherwise hide a missing one.
                if (calculatedResult.Length != sampleResult.Length)
                    return false;

                foreach (var it in calculatedResult)
                {
                    if (!HasEqualPolyline(it, sampleResult, testData.Tolerance))
                        return false;
                }
                return true;
            }

            private static bool HasEqualPolyline(Polyline3d pline, IEnumerable<Polyline3d> otherList, Tolerance tol)
            {
                foreach (Polyline3d it in otherList)
                {
                    if (pline.IsEqualTo(it, tol))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Класс хранения сэмпла в файл и его чтения из файла. Сэмпл - результат
        /// предыдущих выполнений операции проекции или усечения и т.д. 
        /// Цель сэмпла - в будущем при изменениях в алгоритме усечения/проекции/оффесета
        /// полилинии сделать его сэмплы проекций и усечений ошибочными пример -
        /// если полилиния не некорректная и не равно null, на выходе алгоритма должен быть
        /// получен результат с точно такой же полилинией.
        /// </summary>
        public class SamplesXmlModel
        {
            /// <summary>
            /// The file name is appended directly to the shared path, which ends in a separator. If
            /// no shared folder is found, the name is used alone, relative to the current
            /// directory.
            /// </summary>
            public const string XML_FILE_NAME = "PlinesOffsetSamples.xml";

            public const string PLINES_ROOT_NODE_NAME = "Polylines";
            public const string PLINE_NODE_NAME = "Polyline";
            public const string OFFSET_DATA_NODE_NAME = "OffsetData";
            public const string PLINE_DATA_ATTR_NAME = "data";
            /// <summary>
            /// The attribute name is used as spelled in existing files. Changing it would leave
            /// earlier samples without a distance.
            /// </summary>
            public const string DISTANCE_ATTR_NAME = "ditance";
            public const string EXT_TYPE_ATTR_NAME = "extension_type";
            public const string EQUAL_POINT_ATTR_NAME = "eq_point";
            public const string EQUAL_VECTOR_ATTR_NAME = "eq_vector";

            /// <summary>
            /// Имя папки, где хранятся тестовые данные для алгоритмов
            /// и библиотеки в целом. Путь относительно текущего
            /// корневого каталога TDMS-проекта.
            /// </summary>
            public const string SHARED_DIRECTORY_PATH = "\\bin\\DataAll\\DataRW\\TestsData\\";

            /// <summary>
            /// Найти каталог - ресурс, в котором содержится 
            /// XML-файл - сэмпл поведения операции оффсета полилинии. 
            /// Так как приложение TDMS многоуровнего вхождения проекта 
            /// (пример если запускается Revit и проект загружается через
            /// загрузчик - то будет многоуровневый вход в TDMS), 
            /// то этот метод нужен, чтобы найти правильный путь либо 
            /// по умолчанию XML_FILE_NAME.
            /// </summary>
            /// <returns></returns>
            public static DirectoryInfo FindSharedDirectory()
            {
                // Any failure while walking the folders gives null, so callers fall back to the
                // bare file name.
                try
                {
                    var parentDir = new DirectoryInfo(Directory.GetCurrentDirectory());
                    return FindSharedParentDirectoryRecursively(parentDir);
                }
                catch
                {
                    return null;
                }
            }

            private static DirectoryInfo FindSharedParentDirectoryRecursively(DirectoryInfo dir)
            {
                if (dir == null)
                    return null;
                var currPath = dir.FullName + SHARED_DIRECTORY_PATH;
                if (Directory.Exists(currPath))
                    return new DirectoryInfo(currPath);
                // Climbs toward the root until the shared subfolder exists, and returns null past
                // the root.
                return FindSharedParentDirectoryRecursively(dir.Parent);
            }

            private static string GetDocumentSharedPathOrDefault()
            {
                DirectoryInfo sharedPath = FindSharedDirectory();
                if (sharedPath != null)
                    return sharedPath.FullName + XML_FILE_NAME;
                return XML_FILE_NAME;
            }

            private static XDocument LoadOrCreateDocument()
            {
                try
                {
                    // A missing or unreadable file gives an empty document, so saving then writes
                    // a new file with only this sample.
                    return XDocument.Load(GetDocumentSharedPathOrDefault());
                }
                catch { }
                return new XDocument();
            }

            /// <summary>
            /// Сохранить входные данные для пересоздания операции оффсета
            /// полилинии  - какая полилиния подходит
            ///            - дистанция
            ///            - тип экстеншена 
            ///            - точность 
            /// а так же результат.
            /// </summary>
            /// <param name="polyline"></param>
            /// <param name="offsetData"></param>
            public static void SaveSample(Polyline3d polyline, Polyline3d.PolylineOffsetData offsetData)
            {
                string plineSerializedString = polyline.SerializeToString();
                // Polylines that fail to serialize are not stored at all, since the serialized
                // text is the key that identifies them in the file.
                if (string.IsNullOrEmpty(plineSerializedString))
                    return;

                XDocument xDoc = LoadOrCreateDocument();
                var rootNode = xDoc.Element(PLINES_ROOT_NODE_NAME);
                if (rootNode == null)
                {
                    rootNode = new XElement(PLINES_ROOT_NODE_NAME);
                    xDoc.Add(rootNode);
                }
                XElement plNode;
                var pLines = FindPolylines(rootNode);
                // Polylines are matched by their exact serialized text, so the same shape written
                // differently gets a new node.
                if (!pLines.TryGetValue(plineSerializedString, out plNode))
                {
                    plNode = CreatePolylineNode(plineSerializedString);
                    rootNode.Add(plNode);
                }
                // At most one entry is kept per distance: an older entry with the same distance
                // text is removed before the new one is added.
                var untilDataElement = FindSameOffsetData(plNode, offsetData);
                untilDataElement?.Remove();
                plNode.Add(CreateOffsetDataNode(offsetData));
                xDoc.Save(GetDocumentSharedPathOrDefault());
            }

            private static Dictionary<string, XElement> FindPolylines(XElement rootNode)
            {
                Dictionary<string, XElement> plinesFound = new Dictionary<string, XElement>();
                foreach (var plineNode in rootNode.Elements(PLINE_NODE_NAME))
                {
                    var ptLData = plineNode.Attribute(PLINE_DATA_ATTR_NAME);
                    if (ptLData != null)
                        plinesFound[ptLData.Value] = plineNode;
                }
                return plinesFound;
            }

            private static XElement CreatePolylineNode(Polyline3d pline)
            {
                return CreatePolylineNode(pline.SerializeToString());
            }

            private static XElement CreatePolylineNode(string data)
            {
                return new XElement(PLINE_NODE_NAME, new XAttribute(PLINE_DATA_ATTR_NAME, data));
            }

            private static XElement FindSameOffsetData(XElement plineElt, Polyline3d.PolylineOffsetData offsetData)
            {
                foreach (var odNode in plineElt.Elements(OFFSET_DATA_NODE_NAME))
                {
                    var distNode = odNode.Attribute(DISTANCE_ATTR_NAME);
                    if (distNode != null)
                    {
                        // Distances are compared as strings produced by ToString with the current
                        // culture, so a file written under another culture may not match.
                        if (distNode.Value.Equals(offsetData.Distance.ToString()))
                            return odNode;
                    }
                }
                return null;
            }

            private static XElement CreateOffsetDataNode(Polyline3d.PolylineOffsetData offsetData)
            {
                XElement odNode = new XElement(OFFSET_DATA_NODE_NAME,
                    new XAttribute(DISTANCE_ATTR_NAME, offsetData.Distance.ToString()),
                    new XAttribute(EXT_TYPE_ATTR_NAME, offsetData.ExtensionType),
                    new XAttribute(EQUAL_POINT_ATTR_NAME, offsetData.Tolerance.EqualPoint),
                    new XAttribute(EQUAL_VECTOR_ATTR_NAME, offsetData.Tolerance.EqualVector));

                foreach (var polyline in offsetData.Result)
                    odNode.Add(CreatePolylineNode(polyline));
                return odNode;
            }

            public static List<XElement> LoadPolylinesNodes()
            {
                List<XElement> plineNodesFound = new List<XElement>();
                XDocument xDoc = null;
                try
                {
                    xDoc = XDocument.Load(GetDocumentSharedPathOrDefault());
                }
                catch (Exception) 
                {
                    return plineNodesFound;
                }
                XElement rootNode = xDoc.Element(PLINES_ROOT_NODE_NAME);
                if (rootNode == null)
                    return plineNodesFound;
                plineNodesFound.AddRange(rootNode.Elements(PLINE_NODE_NAME));
                return plineNodesFound;
            }

            public static Dictionary<Polyline3d, List<Polyline3d.PolylineOffsetData>> LoadPolylinesSamples()
            {
                // Polylines are the keys here, so equal keys would make Add throw.
                Dictionary<Polyline3d, List<Polyline3d.PolylineOffsetData>> parsedPlineSamples = new Dictionary<Polyline3d, List<Polyline3d.PolylineOffsetData>>();
                foreach (XElement it in LoadPolylinesNodes())
                {
                    Polyline3d ple = ParsePolyline(it);
                    if (ple != null)
                        parsedPlineSamples.Add(ple, ParseSamples(it));
                }
                return parsedPlineSamples;
            }

            private static Polyline3d ParsePolyline(XElement node)
            {
                var attr = node.Attribute(PLINE_DATA_ATTR_NAME);
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                    return null;
                return Polyline3d.CreateFromString(attr.Value);
            }

            private static List<Polyline3d.PolylineOffsetData> ParseSamples(XElement plNode)
            {
                List<Polyline3d.PolylineOffsetData> samples = new List<Polyline3d.PolylineOffsetData>();
                foreach (var odNode in plNode.Elements(OFFSET_DATA_NODE_NAME))
                    samples.Add(ParseOffsetDataNode(odNode));
                return samples;
            }

            private static Polyline3d.PolylineOffsetData ParseOffsetDataNode(XElement odNode)
            {
                Polyline3d.PolylineOffsetData ret = new Polyline3d.PolylineOffsetData();
                double val;
                // A missing or unreadable distance becomes 0.
                TryParseDoubleAttr(odNode.Attribute(DISTANCE_ATTR_NAME), out val);
                ret.Distance = val;
                ret.Tolerance = ParseTolerance(odNode);
                ret.ExtensionType = ParseExtType(odNode);
                // The normal is not saved, so every loaded sample uses +Z.
                ret.Normal = new Vector3d(0, 0, 1);
                foreach (XElement pLnode in odNode.Elements(PLINE_NODE_NAME))
                {
                    Polyline3d ple = ParsePolyline(pLnode);
                    if (ple != null)
                        ret.Result.Add(ple);
                }
                return ret;
            }
            
            public static bool TryParse<TEnum>(string value, out TEnum result) 
                where TEnum : struct, IConvertible
            {
                // Only a name or value that the enum defines is accepted; anything else gives the
                // default.
                var isValid = value != null && Enum.IsDefined(typeof(TEnum), value);
                result = isValid ? (TEnum) Enum.Parse(typeof(TEnum), value) : default(TEnum);
                return isValid;
            }

            private static bool TryParseDoubleAttr(XAttribute attr, out double result)
            {
                result = 0d;
                if (attr == null)
                    return false;
                // Parsing tries the invariant culture first (used for tolerances), then the
                // current culture (used for distances).
                return Double.TryParse(attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)
                    || Double.TryParse(attr.Value, out result);
            }

            private static Tolerance ParseTolerance(XElement node)
            {
                double eqPoint, eqVector;
                if (TryParseDoubleAttr(node.Attribute(EQUAL_POINT_ATTR_NAME), out eqPoint) &&
                    TryParseDoubleAttr(node.Attribute(EQUAL_VECTOR_ATTR_NAME), out eqVector))
                {
                    // The Tolerance constructor takes the point tolerance first and the vector
                    // tolerance second.
                    return new Tolerance(eqPoint, eqVector);
                }
                // If either value is missing, both fall back to the global tolerance.
                return Tolerance.Global;
            }

            private static GeOffsetCrvExtType ParseExtType(XElement node)
            {
                var attr = node.Attribute(EXT_TYPE_ATTR_NAME);
                GeOffsetCrvExtType extType;
                if (attr != null && TryParse<GeOffsetCrvExtType>(attr.Value, out extType))
                    return extType;
                // Unknown or missing extension types fall back to Extend (INF_LINE_EXT).
                return GeOffsetCrvExtType.Extend;
            }
        }

        /// <summary>
        /// Инициализация тестирования предыдущих запусков операции
        /// <see cref="Polyline3d.GetTrimmedOffset(Polyline3d.PolylineOffsetData)"/>
        /// относительно или не относительно файла маска (который может изменяться,
        /// но может и нет).
        /// </summary>
        public TrimOfsTestExt()
            :base()
        {
        }

        /// <summary>
        /// Сохранить результат предыдущих входных параметров и результатов для них 
        /// в файла маску с возможностью сопоставлении с существующими данынми
        /// на выходе. 
        /// </summary>
        /// <param name="polyline"></param>
        /// <param name="offsetData"></param>
        /// <returns></returns>
        public override bool GetTrimOfs_Test_StoreSample(Polyline3d polyline, Polyline3d.PolylineOffsetData offsetData)
        {
            // Samples with no result are not stored, since an empty result has nothing to compare
            // against.
            if (offsetData.Result.Count == 0)
                return false;
            // Any file or serialization error is reported only as false.
            try
            {
                SamplesXmlModel.SaveSample(polyline, offsetData);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Получить количество сэмплов операции
        /// <see cref="Polyline3d.GetTrimmedOffset(Polyline3d.PolylineOffsetData)"/> загруженных 
        /// в <see cref="TrimOfsTestExt"/> (загружаются из 
        /// Bin/DataAll/DataRW/TestsData/PlinesOffsetSamples.xml)
        /// </summary>
        /// <returns></returns>
        public override int GetTrimOfs_Test_GetTestSamplesNumber()
        {
            // The samples are reloaded from the file on every call, which replaces the list the
            // sample indexes refer to.
            m_lastLoadedSamples = SamplesXmlModel.LoadPolylinesSamples().SelectMany((kvp) =>
              {
                  return kvp.Value.Select(od => new TestSample(kvp.Key, od));
              }).ToList();
            return m_lastLoadedSamples.Count;
        }

        /// <summary>
        /// Одно выполнение <see cref="Polyline3d.GetTrimmedOffset(Polyline3d.PolylineOffsetData)"/>
        /// с сэмпла (номер сэмпла <paramref name="idxSample"/>, сэмпл - загружается из 
        /// Bin/DataAll/DataRW/TestsData/PlinesOffsetSamples.xml)
        /// </summary>
        /// <param name="idxSample"></param>
        /// <returns></returns>
        public override hresult GetTrimOfs_Test_DoTestSample(Int32 idxSample)
        {
            // e_NotImplemented means the samples were never loaded. An index out of range throws.
            if (m_lastLoadedSamples == null)
                return hresult.e_NotImplemented;
            if (m_lastLoadedSamples[idxSample].IsTestSuccess())
                return hresult.S_OK;
            return hresult.E_FAIL;
        }
    }
}
