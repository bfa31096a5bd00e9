using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace McConnection
{
    /// <summary>
    /// Класс уровня математики.
    /// </summary>
    public class McMathLevelManager : McVirtualLevelManager
    {
        /// <summary>
        /// Матрица связей узлов сети (путей)
        /// Запоминаются индексы промежуточных вершин графа
        /// В текущий момент доступ к матрице не выполняется в многопоточном режиме.
        /// </summary>
        private int[,] m_matrPathIdx;

        /// <summary>
        /// Размер одномерного массива m_matrPath
        /// </summary>
        private int m_nMatrPathSize;

        #region Методы класса

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="TopMgr">Указатель на главный класс топологии</param>
        public McMathLevelManager(McTopManager TopMgr) : base(TopMgr)
        {
        }

        /// <inheritdoc />
        public override bool IsReady()
        {
            // Компонент готов, если готов базовый класс
            if (!base.IsReady())
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override bool Init()
        {
            // Проверка инициализации базового класса
            if (!base.Init())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Перестроение математической модели № 1. (На основе метода Флойда).
        /// 1. Построение схемы.
        /// 2. Построение матриц коротких путей (в стадии тестирования)
        /// </summary>
        /// <returns></returns>
        public bool RebuildMathModel(HashSet<UInt32> hsetFilterEquipNetIds, 
            HashSet<UInt32> hsetFilterDirTraceNetIds)
        {
            if (!TryReady())
            {
                return false;
            }

            // Замер времени обработки
            Stopwatch stopWatch = Stopwatch.StartNew();

            // Сначала мы должны перестроить схему
            m_TopMgr.MgrScheme.RebuildScheme(hsetFilterEquipNetIds, hsetFilterDirTraceNetIds);

            stopWatch.Stop();

            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(),
                "RebuildScheme done. Time = {0} ms", stopWatch.Elapsed.TotalMilliseconds));

            // Расчет "длин" путей (виртуальных трасс) между точками схемы методом Флойда: начало
            List<McSchemePoint> listSchemePoints = m_TopMgr.MgrScheme.SchemePoints;
            Dictionary<UInt32, int> mapSchemeId2PointIndex = m_TopMgr.MgrScheme.ShemeId2PointIndex;
            Dictionary<UInt32, McSchemeSegment> mapSchemeSegments = m_TopMgr.MgrScheme.SchemeSegments;

            if (listSchemePoints == null || mapSchemeId2PointIndex == null || mapSchemeSegments == null)
            {
                return false;
            }
            // Matrix rows and columns are list positions found through the map, so a count
            // mismatch would leave indices pointing at the wrong points.
            if (listSchemePoints.Count != mapSchemeId2PointIndex.Count)
            {
                return false;
            }

            int N = listSchemePoints.Count;

            // 1.
            object[,] matrL = BuildLengthRibsMatrix(listSchemePoints, mapSchemeId2PointIndex, mapSchemeSegments);
            if (matrL == null)
            {
                return false;
            }

            // 2
            if (m_nMatrPathSize != N || m_matrPathIdx == null)
            {
                m_matrPathIdx = new Int32[N, N];
                m_nMatrPathSize = N;
            }
            // Ячейки без промежуточной вершины содержат -1
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    m_matrPathIdx[i, j] = -1;
                }
            }

            // Shortest paths are found in place: matrL ends up holding the best lengths and
            // m_matrPathIdx the intermediate vertex for each pair.
            TimeSpan timeSpan = CalculateShortPath_AlgorithmFloyd_Parallel(N, ref matrL, ref m_matrPathIdx);
            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(), 
                "Parallel Floyd-Algorithm done. Time = {0} ms", timeSpan.TotalMilliseconds));

            // Расчет "длин" путей (виртуальных трасс) между точками схемы методом Флойда: конец

            return true;
        }

        /// <summary>
        /// Создает матрицу длин связей узлов сети (путей)
        /// </summary>
        /// <returns></returns>
        private object[,] BuildLengthRibsMatrix(List<McSchemePoint> listSchemePoints, Dictionary<UInt32, int> mapSchemeId2PointIndex,
            Dictionary<UInt32, McSchemeSegment> mapSchemeSegments)
        {
            if (listSchemePoints == null || mapSchemeId2PointIndex == null || mapSchemeSegments == null)
                return null;

            Int32 N = listSchemePoints.Count;
            if (N == 0)
                return null;

            // 1. Инициализация начальной матрицы путей
            object[,] matrL = new object[N, N];

            try
            {
                McSchemeSegment segment;
                Int32 start_index = -1;
                Int32 end_index = -1;

                for (int i = 0; i < N; i++)
                {
                    // Each point is at distance zero from itself, so the relaxation never routes a
                    // point through itself.
                    matrL[i, i] = 0.0;
                    McSchemePoint point = listSchemePoints[i];

                    foreach (UInt32 segId in point.hsetEndSchemeSegIds)
                    {
                        // An unknown segment id makes the indexer throw; the catch below then logs
                        // it and the whole matrix is discarded as null.
                        segment = mapSchemeSegments[segId];
                        // Pay attention! Output to log
                        if (!mapSchemeId2PointIndex.TryGetValue(segment.StartSchemeId, out start_index))
                        {
                            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(), 
                                "McMathLevelManager.BuildLengthRibsMatrix\n Not found StartSchemeId={0}",
                                segment.StartSchemeId), McContext.DebugMessageTypeEnum.Warning, true);
                            // A segment whose far end has no point index is skipped, leaving that
                            // cell null, meaning no direct link.
                            continue;
                        }
                        // В матрице выхода устанавливаем значения длины трассы из текущего объекта
                        matrL[i, start_index] = segment.rLength;
                        // В матрице входа устанавливаем значения длины трассы из соответствующей точки
                        matrL[start_index, i] = segment.rLength;
                    }

                    foreach (UInt32 segId in point.hsetStartSchemeSegIds)
                    {
                        segment = mapSchemeSegments[segId];
                        if (!mapSchemeId2PointIndex.TryGetValue(segment.EndSchemeId, out end_index))
                        {
                            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(),
                                "McMathLevelManager.BuildLengthRibsMatrix\n Not found EndSchemeId={0}",
                                segment.EndSchemeId), McContext.DebugMessageTypeEnum.Warning, true);
                            // The same rule as for end segments: a missing start point leaves the
                            // pair without a link instead of failing the build.
                            continue;
                        }
                        // В матрице выхода устанавливаем значения длины трассы из текущего объекта
                        matrL[i, end_index] = segment.rLength;
                        // В матрице входа устанавливаем значения длины трассы из соответствующей точки
                        matrL[end_index, i] = segment.rLength;
                    }
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
                return null;
            }

            return matrL;
        }
        
        /// <summary>
        /// Рассчитывает матрицу путей (не критично, что иногда что-то может посчитаться неверно)
        /// </summary>
        /// <param name="N"></param>
        /// <param name="matrL"></param>
        /// <param name="matrIdx"></param>
        /// <returns>Время выполнения функции</returns>
        private TimeSpan CalculateShortPath_AlgorithmFloyd_Serial(int N, ref object[,] matrL, ref int[,] matrIdx)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();

            // Расчет "длин" путей (виртуальных трасс) между точками схемы методом Флойда: начало
            double L = 0.0;
            double dblD = 0.0;

            for (int k = 0; k < N; k++)
            {
                for (int i = 0; i < N; i++)
                {
                    for (int j = 0; j < N; j++)
                    {
                        // A null cell stands for no known path, so only pairs reachable through k
                        // on both sides are considered.
                        if (matrL[i, k] != null && matrL[k, j] != null)
                        {
                            L = (double)matrL[i, k] + (double)matrL[k, j];

                            if (matrL[i, j] == null)
                            {
                                // A missing current path counts as worse than any found one,
                                // forcing the first path through k to be stored.
                                dblD = -1.0;
                            }
                            else
                            {
                                dblD = L - (double)matrL[i, j];
                            }

                            // Only a strictly shorter path replaces the stored one, so on equal
                            // lengths the earlier intermediate k is kept.
                            if (Math.Sign(dblD) < 0)
                            {
                                matrL[i, j] = L;
                                // Records the last vertex through which the i-to-j path was
                                // shortened; path restoration splits the path at this vertex.
                                matrIdx[i, j] = k;
                            }
                        }
                    }
                }
            }

            stopWatch.Stop();

            return stopWatch.Elapsed;
        }

        private delegate void AlgorithmFloyd_ParallelDelegate(int idxStartRow, int idxEndRow, int k, int N,
            ref object[,] matrL, ref int[,] matrIdx);

        private static void AlgorithmFloyd_ThreadMethod(int idxStartRow, int idxEndRow, int k, int N,
            ref object[,] matrL, ref int[,] matrIdx)
        {
            double L = 0.0;
            double dblD = 0.0;

            // Each worker updates only rows in [idxStartRow, idxEndRow), so workers never write
            // the same row during one k step.
            for (int i = idxStartRow; i < idxEndRow; i++)
            {
                for (int j = 0; j < N; j++)
                {
                    if (matrL[i, k] != null && matrL[k, j] != null)
                    {
                        L = (double)matrL[i, k] + (double)matrL[k, j];

                        if (matrL[i, j] == null)
                        {
                            dblD = -1.0;
                        }
                        else
                        {
                            dblD = L - (double)matrL[i, j];
                        }

                        if (Math.Sign(dblD) < 0)
                        {
                            matrL[i, j] = L;
                            matrIdx[i, j] = k;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Рассчитывает матрицу путей (не критично, что иногда что-то может посчитаться неверно)
        /// Параллельное выполнение.
        /// </summary>
        /// <param name="N"></param>
        /// <param name="matrL"></param>
        /// <param name="matrIdx"></param>
        /// <returns>Время выполнения функции</returns>
        private TimeSpan CalculateShortPath_AlgorithmFloyd_Parallel(int N, ref object[,] matrL, ref int[,] matrIdx)
        {
            Stopwatch stopWatch = Stopwatch.StartNew();

            // Расчет "длин" путей (виртуальных трасс) между точками схемы методом Флойда: начало
            int nThreadCount = Math.Max(2, Environment.ProcessorCount);
            List<int> listIdxs = new List<int>();

            // Rows are split into equal chunks and the last chunk also takes the remainder. For
            // example, N = 10 with 4 threads gives a range of 2 and bounds 0, 2, 4, 6, 10. When N
            // is smaller than the thread count, the range is 0 and only the last chunk holds rows.
            int nLineRange = N / nThreadCount;
            int nIndexRemainder = 0;
            listIdxs.Add(0);
            for (int i = 1; i < nThreadCount; i++)
            {
                nIndexRemainder += nLineRange;
                listIdxs.Add(nIndexRemainder);
            }
            listIdxs.Add(N);

            AlgorithmFloyd_ParallelDelegate dlg = new AlgorithmFloyd_ParallelDelegate(AlgorithmFloyd_ThreadMethod);
            List<IAsyncResult> listResults = new List<IAsyncResult>();
            int nCompleted = 0;

            // The k steps must run in order. Every chunk for step k has to finish before step k +
            // 1 starts, because later steps read what earlier ones wrote.
            for (int k = 0; k < N; k++)
            {
                // Solving:
                for (int i = 0; i < nThreadCount; i++)
                {
                    listResults.Add(dlg.BeginInvoke(listIdxs[i], listIdxs[i + 1], k, N, ref matrL, ref matrIdx, null, null));
                }

                // Waiting for results prior to next iteration
                do
                {
                    nCompleted = 0;
                    foreach (IAsyncResult ar in listResults)
                    {
                        if (ar.IsCompleted)
                            nCompleted += 1;

                        // Yields the time slice while polling so the waiting thread does not
                        // starve the workers.
                        Thread.Sleep(0);
                    }
                }
                while (nCompleted < listResults.Count);

                // Cleaning results container.
                listResults.Clear();
            }

            stopWatch.Stop();

            return stopWatch.Elapsed;
        }

        /// <summary>
        /// Выводит в лог матрицу длин (растянуто по горизонтали)
        /// </summary>
        /// <param name="listSchemePoints"></param>
        /// <param name="matr"></param>
        private void PrintLengthMatrix(List<McSchemePoint> listSchemePoints, object[,] matr)
        {
            Int32 N = listSchemePoints.Count;
            string str = "   ";
            for (int j = 0; j < N; j++)
            {
                str += string.Format(McContext.GetCulture(), "{0,16:00}", listSchemePoints[j].SchemeId);
            }

            McContext.DebugOutputMessage(str);
            for (int i = 0; i < N; i++)
            {
                str = string.Format(McContext.GetCulture(), "{0,2:00}:", listSchemePoints[i].SchemeId);
                for (int j = 0; j < N; j++)
                {
                    // A missing path is printed as 99999.9 so that every column keeps the same
                    // width.
                    double dblValue = (matr[i, j] != null) ? (double)matr[i, j] : 99999.9;
                    str += string.Format(McContext.GetCulture(), "{0,12:00000.0}", dblValue);
                }
                McContext.DebugOutputMessage(str);
            }
        }

        /// <summary>
        /// Восстанавливает путь между узлами сети по матрице путей
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="matrPathIdx"></param>
        /// <param name="path"></param>
        private void RestorePath_ByAlgorithmFloyd(int from, int to, int[,] matrPathIdx, List<int> path, HashSet<long> hsetPassedIndices)
        {
            int v = matrPathIdx[from, to];
            // A negative entry means no stored intermediate vertex, so the pair counts as directly
            // linked and adds nothing. This also covers pairs with no path at all, since the
            // matrix is filled with -1 before each calculation.
            if (v < 0)
            {
                return;
            }

            // Each pair (from, to) is expanded at most once, which stops the recursion from
            // looping if the index matrix holds a cycle.
            long lIndex = Main.MakeInt64(from, to);
            if (hsetPassedIndices.Contains(lIndex))
            {
                return;
            }
            hsetPassedIndices.Add(lIndex);

            // Left half first, then v, then the right half, so the intermediate indices come out
            // in travel order from start to end.
            RestorePath_ByAlgorithmFloyd(from, v, matrPathIdx, path, hsetPassedIndices);
            path.Add(v);
            RestorePath_ByAlgorithmFloyd(v, to, matrPathIdx, path, hsetPassedIndices);
        }

        /// <summary>
        /// Выводит в лог матрицу путей (растянуто по горизонтали)
        /// </summary>
        /// <param name="listSchemePoints"></param>
        /// <param name="matr"></param>
        private void PrintPathMatrix(List<McSchemePoint> listSchemePoints, int[,] matr)
        {
            Int32 N = listSchemePoints.Count;
            string str = "    ";
            for (int j = 0; j < N; j++)
            {
                str += string.Format(McContext.GetCulture(), "{0,12:00}", listSchemePoints[j].SchemeId);
            }

            McContext.DebugOutputMessage(str);
            for (int i = 0; i < N; i++)
            {
                str = string.Format(McContext.GetCulture(), "{0,2:00}:", listSchemePoints[i].SchemeId);
                for (int j = 0; j < N; j++)
                {
                    str += string.Format(McContext.GetCulture(), "{0,12:00}", matr[i, j]);
                }
                McContext.DebugOutputMessage(str);
            }
        }

        /// <summary>
        /// Вовзращает список индексов виртуальных точек схемы в порядке обхода сегментов
        /// </summary>
        /// <param name="SchemeIdFrom"></param>
        /// <param name="SchemeIdTo"></param>
        /// <returns></returns>
        public List<UInt32> GetSchemePointsPath(UInt32 SchemeIdFrom, UInt32 SchemeIdTo)
        {
            if (!TryReady())
            {
                return null;
            }

            // Получение индексов точек схемы по идентификаторам схемы
            List<McSchemePoint> listSchemePoints = m_TopMgr.MgrScheme.SchemePoints;
            Dictionary<UInt32, int> mapSchemeId2PointIndex = m_TopMgr.MgrScheme.ShemeId2PointIndex;
            
            if (listSchemePoints == null || mapSchemeId2PointIndex == null)
            {
                return null;
            }
            // The stored index matrix must match the current scheme size; after a scheme rebuild
            // without a matching recalculation, no path is returned.
            if (m_nMatrPathSize != listSchemePoints.Count || m_matrPathIdx == null)
            {
                // Схема или матрица путей изменились - путь не восстанавливается
                return null;
            }

            Int32 idxSchemeIdFrom = -1;
            if (!mapSchemeId2PointIndex.TryGetValue(SchemeIdFrom, out idxSchemeIdFrom))
            {
                return null;
            }
            Int32 idxSchemeIdTo = -1;
            if (!mapSchemeId2PointIndex.TryGetValue(SchemeIdTo, out idxSchemeIdTo))
            {
                return null;
            }

            // Guards the matrix access, since the map could yield indices from a scheme that
            // differs from the stored matrix.
            if (idxSchemeIdFrom < 0 || idxSchemeIdFrom >= m_nMatrPathSize
                || idxSchemeIdTo < 0 || idxSchemeIdTo >= m_nMatrPathSize)
            {
                return null;
            }

            List<int> intePtsIdxs = new List<int>();
            HashSet<long> hsetPassedIndices = new HashSet<long>();

            RestorePath_ByAlgorithmFloyd(idxSchemeIdFrom, idxSchemeIdTo, m_matrPathIdx,
                intePtsIdxs, hsetPassedIndices);

            List<UInt32> listSchemeIds = new List<UInt32>();
            
            // The end points are added around the intermediate ones, so an unreachable or directly
            // linked pair yields just [from, to].
            listSchemeIds.Add(SchemeIdFrom);
            
            foreach (Int32 idxPoint in intePtsIdxs)
            {
                listSchemeIds.Add(listSchemePoints[idxPoint].SchemeId);
            }

            listSchemeIds.Add(SchemeIdTo);

            return listSchemeIds;
        }

        #endregion Методы класса

    }
}
