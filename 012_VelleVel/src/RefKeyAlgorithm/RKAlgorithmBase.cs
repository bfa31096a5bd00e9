/*
 * Base for algorithms that assign reference keys to the topology items of a solid. Run calls the
 * subclass's StartAlgorithm, then assigns default keys across the native model, then scans the
 * solid's items and logs a warning for each repeated non-null key. Keys set through
 * SetRefKeyToTopologyElement are tracked in a private set, which lets it refuse a key another
 * element already holds, and Dispose releases that set. AddModificationTag stamps the current
 * feature ID onto item keys and retries with new keys when a stamped key collides.
 */
using Pelvira;
using BelneNor;
using System;
using System.Collections.Generic;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Базовый класс для алгоритмов работы с ключами топологических элементов тела.
    /// </summary>
    internal abstract class RKAlgorithmBase : IRunnableAlgorithm
    {
        protected RKAlgorithmBase(MbSolid solid)
        {
            CreatedSolid = solid;
        }

        protected MbSolid CreatedSolid { get; private set; }

        /// <summary>
        /// Запускает последовательность шагов алгоритма.
        /// </summary>
        public void Run()
        {
            // The duplicate check runs last, so it inspects keys after both the subclass
            // assignment and default generation.
            StartAlgorithm();
            GenerateDefaultKeys();
            CheckDublicateKeys();
        }

        protected abstract void StartAlgorithm();

        public void Dispose()
        {
            // Only keys still held in the cache are released, and null entries are skipped.
            foreach (var key in m_refKeyCache)
            {
                key?.Dispose();
            }
        }

        /// <summary>
        /// Кэш созданных ключей.
        /// </summary>
        private HashSet<RefKeyFEV> m_refKeyCache = new HashSet<RefKeyFEV>();

        /// <summary>
        /// Присваивает переданный ключ переданному элементу тела.
        /// Если установить ключ невозможно, генерирует исключение.
        /// </summary>
        protected bool SetRefKeyToTopologyElement(RefKeyFEV refKey, MbTopologyItem element, bool bAllowThrowException = true)
        {
            // The element's current key is removed from the cache first, so setting an element's
            // own key again is not counted as a duplicate. Add then fails only when another
            // element already holds an equal key.
            var oldRefKeyFEV = SmUtils.GetRefKeyFEV(element);
            m_refKeyCache.Remove(oldRefKeyFEV);
            if (!m_refKeyCache.Add(refKey))
            {
                if (bAllowThrowException)
                    throw new InvalidOperationException(string.Format("Попытка присвоить одинаковый RefKey {0} топологическому элементу тела", refKey.ToString()));
                return false;
            }
            // This is reached only after the cache accepts the key, so the native element is
            // written only with a key no other cached element holds.
            refKey.SetToNativeFEV(element.MPtr.ToNativePtr());
            return true;
        }

        protected void AddModificationTag(IEnumerable<MbTopologyItem> topologyItems)
        {
            foreach (var topologyItem in topologyItems)
            {
                var originRKfev = SmUtils.GetRefKeyFEV(topologyItem);
                // Items whose key already carries the current feature ID are skipped, so repeated
                // calls on the same items do not stamp them again.
                if (!originRKfev.AllFeatureIDs.Contains(RefKeyFEV.CurrentFeatureID))
                {
                    originRKfev.AppendFeatureID(RefKeyFEV.CurrentFeatureID, RefKeyFEV.FeatureMode.FEATURE_UNION | RefKeyFEV.FeatureMode.FEATURE_PROLONG);
                    // This limits the retries to 20. After 20 collisions the loop stops and the
                    // item is left without a newly set key.
                    var iterator = 20;
                    bool hasDublicate;
                    bool bIit1 = true;
                    do
                    {
                        hasDublicate = !SetRefKeyToTopologyElement(originRKfev, topologyItem, false);
                        if (hasDublicate)
                        {
                            iterator--;
                            var newKeyFob = new RefKeyFEV();
                            newKeyFob.InitByFeatureID(originRKfev.TopologyType, RefKeyFEV.CurrentFeatureID);
                            // Only on the first collision is the reuse base re-read from the
                            // element. Each later attempt builds its new key from the previous
                            // attempt's key.
                            if (bIit1)
                            {
                                bIit1 = false;
                                originRKfev = SmUtils.GetRefKeyFEV(topologyItem);
                            }
                            newKeyFob.AppendReuse(originRKfev, RefKeyFEV.CurrentFeatureID);
                            originRKfev = newKeyFob;
                        }
                    } while (hasDublicate && iterator > 0);
                }
            }
        }

        /// <summary>
        /// Генерирует ключи по умолчанию.
        /// </summary>
        private void GenerateDefaultKeys()
        {
            Pelvira.Mc3D.Service.AssignRefKeysToNative3dModel(CreatedSolid.MPtr.ToNativePtr());
        }

        /// <summary>
        /// Проверяет генерацию одинаковых ключей и записывает их в лог.
        /// </summary>
        private void CheckDublicateKeys()
        {
            // Every non-null key found on the solid's items is checked against a local set. Each
            // extra occurrence logs a warning, so three items sharing one key produce two
            // warnings.
            ICollection<MbTopologyItem> bendEdges = new List<MbTopologyItem>();
            CreatedSolid.GetItems(bendEdges);

            var cache = new HashSet<RefKeyFEV>();
            foreach (MbTopologyItem item in bendEdges)
            {
                var itemRefKeyFEV = SmUtils.GetRefKeyFEV(item);
                if (!itemRefKeyFEV.IsNull)
                {
                    if (!cache.Add(itemRefKeyFEV))
                    {
                        Logger.LogWarning("Несколько топологических элементов тела содержат одинаковый ключ: {0}", itemRefKeyFEV.ToString());
                    }
                }
            }
        }
    }
}
