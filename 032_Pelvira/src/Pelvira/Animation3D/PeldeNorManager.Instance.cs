using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;

namespace Pelvira.Animation3D
{
	// The members PeldeNorManager calls on its implementation (044's AnimationManagerImpl).
	public partial interface IPeldeNorManager_NET
	{
		McObjectId GetDocumentID();
		hresult WriteAnimationData();
		void ClearCache();
		void RedrawActiveAssemblySchemeScene();
		void HideTemporaryGraphics();
		void RedrawTemporaryGraphics();
		hresult GetAnimationDataHandles(out List<long> animationDataHandlesArr);
		hresult Edit(long animationDataHandle);
		hresult CreateAssemblyScheme(bool bExplosion, out long animationDataHandle);
		hresult Delete(long animationDataHandle);
		hresult GetActiveAssemblyScheme(out long activeAnimationDataHandle);
		hresult SetActiveAssemblyScheme(long activeAnimationDataHandle, bool bDrawSceneAtCurrPos);
		hresult ClearActiveAssemblyScheme();
		hresult IsProxy(long animationDataHandle, out bool isProxy);
		hresult GetAnimationType(long animationDataHandle, out AnimationDataType animationDataType);
		hresult GetName(long animationDataHandle, out string strName);
		hresult SetName(long animationDataHandle, string strNewName);
		hresult GetTimelineInfo(long animationDataHandle, out double currPosSeconds, out double totalDurationSeconds);
		hresult SetTimelinePosition(long animationDataHandle, double timelinePosSeconds);
		hresult SetDuration(long animationDataHandle, double durationSeconds);
		hresult GetIsTrajectoryEnabled(long animationDataHandle, out bool isTrajectoryEnabled);
		hresult SetIsTrajectoryEnabled(long animationDataHandle, bool isTrajectoryEnabled, bool bDrawSceneAtCurrPos);
		hresult DrawScene(long animationDataHandle);
		hresult DrawScene(long animationDataHandle, double timelinePosSecond);
		hresult GetIncludedObjects(long animationDataHandle, out HashSet<McObjectId> inclObjectsHashset);
		hresult IsObjectIncluded(long animationDataHandle, McObjectId objID, out bool isIncluded);
		hresult GetObjectDisplayName(long animationDataHandle, McObjectId objID, out string strObjName);
		hresult GetIsObjectIgnored(long animationDataHandle, McObjectId objID, out int iExecutablePropertiesCount, out int iIgnoredPropertiesCount);
		hresult IsObjectVisible(long animationDataHandle, McObjectId objID, double timelinePosSeconds, out bool isVisible);
		hresult GetObjectTfm(long animationDataHandle, McObjectId objID, double timelinePosSeconds, out Matrix3d tfm);
		hresult GetObjectPath(long animationDataHandle, McObjectId objID, bool bForceBuild, double startPosSeconds, double endPosSeconds, out Polyline3d pathPolyline);
		hresult ConvertStringToSeconds(string strTime, out double rSeconds);
		hresult ConvertSecondsToString(double rSeconds, out string strTime);
	}

	// The half of PeldeNorManager that the native layer held: one manager per top document,
	// made on first request over the implementation that the loaded animation plug-in supplies.
	public sealed partial class PeldeNorManager
	{
		private PeldeNorManager(IPeldeNorManager_NET pImpl)
		{
			m_pImpl = pImpl;
			// The handle keeps pImpl reachable until it is freed, whatever other references exist.
			// m_gcImplHandle keeps it so it can be freed.
			m_gcImplHandle = System.Runtime.InteropServices.GCHandle.Alloc(pImpl);
			m_bIsInitialized = true;
		}

		// The plug-in class implementing IPeldeNorManager_NET with a (McObjectId) constructor.
		private static IPeldeNorManager_NET CreateImpl(McObjectId docID)
		{
			// This scans every loaded non-dynamic assembly on each call. From a partly loadable
			// assembly, only its loaded types are searched. If several types qualify, the first
			// one enumerated wins.
			Type implType = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => { try { return typeof(IPeldeNorManager_NET).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(new[] { typeof(McObjectId) }) != null; } catch (TypeLoadException) { return false; } }); // a type whose fields' assemblies (e.g. WPF's) are missing is skipped, as unloadable types above
			// Each call makes a new instance; nothing is cached here.
			return implType == null ? null : (IPeldeNorManager_NET)Activator.CreateInstance(implType, docID);
		}

		// The manager of a document; null for a subordinate sheet or when no animation plug-in is loaded.
		internal static PeldeNorManager GetInstance(McObjectId docID)
		{
			// Only managers that were created are cached. A null result repeats the document
			// lookup and the assembly scan on the next request.
			if (s_ManagerDict.TryGetValue(docID, out PeldeNorManager manager))
				return manager;
			DatabaseServices.McDocument doc = DatabaseServices.McDocumentsManager.GetDocument(docID);
			if (doc == null || doc.IsSub)
				return null;
			IPeldeNorManager_NET pImpl = CreateImpl(docID);
			if (pImpl == null)
				return null;
			manager = new PeldeNorManager(pImpl);
			s_ManagerDict[docID] = manager;
			// This runs once for each manager, after the manager is in the dictionary.
			Init_PeldeNorManager();
			return manager;
		}

		public static hresult ConvertStringToSeconds(string strTime, out double rSeconds)
		{
			// rSeconds stays 0 when no implementation is found.
			rSeconds = 0.0;
			// Each conversion builds a new implementation for the default document id, scanning
			// assemblies again.
			IPeldeNorManager_NET pImpl = CreateImpl(default(McObjectId));
			return pImpl == null ? hresult.e_Fail : pImpl.ConvertStringToSeconds(strTime, out rSeconds);
		}

		public static hresult ConvertSecondsToString(double rSeconds, ref string strTime)
		{
			IPeldeNorManager_NET pImpl = CreateImpl(default(McObjectId));
			if (pImpl == null)
				return hresult.e_Fail;
			hresult hr = pImpl.ConvertSecondsToString(rSeconds, out string str);
			// strTime is overwritten even when hr reports a failure.
			strTime = str;
			return hr;
		}
	}
}
