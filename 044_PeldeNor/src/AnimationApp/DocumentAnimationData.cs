namespace PeldeNor.AnimationApp
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using Pelvira;
	using Pelvira.AplicationServices;
	using Pelvira.DatabaseServices;
	using Pelvira.Geometry;

	using PeldeNor;
	using PeldeNor.AnimationCore;
	using PeldeNor.Resources;

	public class DocumentAnimationData
	{
		//ID сцены (3d-вида, в котором находится анимация)
		private McObjectId m_SheetID = McObjectId.Null;
		public McObjectId SheetID { get { return m_SheetID; } }

		//	
		//данные для отрисовки и панели анимации
		//

		//список данных анимации
		private long m_AnimationDataUniqueHandle = AnimationUtils.NonInitializedHandle; //уникальных handle для данных анимации
		private SortedDictionary<long, IAnimationDataWrapper> m_AnimationsDataWrappersDict = new SortedDictionary<long, IAnimationDataWrapper>(); //сортированный по handle словать анимаций и схем (может хранить ProxyAnimationData - анимации прочитанные из файлов с более поздних версий программы)

		//выбранная в диалоге анимация
		private long m_DlgSelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
		public long DlgSelectedAnimationDataHandle { get { return m_DlgSelectedAnimationDataHandle; } }		
		
		//активная 3d-схема сборки
		private long m_ActiveAssemblySchemeHandle = AnimationUtils.NonInitializedHandle;
		public long ActiveAssemblySchemeHandle { get { return m_ActiveAssemblySchemeHandle; } }

		//анимация, передаваемая в процедуру отрисовки (в последний раз)
		private long m_DrawSceneAPI_AnimationHandle = AnimationUtils.NonInitializedHandle;
		public long DrawSceneAPI_AnimationHandle { get { return m_DrawSceneAPI_AnimationHandle; } }

		//момент времени анимации, передаваемый в процедуру отрисовки (в последний раз)
		private TimeSpan m_DrawSceneAPI_TimelinePosition = TimeSpan.Zero;

		//значения по умолчанию свойств объектов, обновленных в методе отрисовки сцены (в последний раз)
		private DefaultPropertiesValuesSource m_DrawSceneAPI_DefPropValuesSource = new DefaultPropertiesValuesSource();

		//текущие траектории объектов
		private Dictionary<long, Pelvira.Geometry.Polyline3d> m_DrawSceneAPI_DisplayedTrajectoryDict = new Dictionary<long, Polyline3d>();

		//	
		//Работа с данными анимации 
		//

		//выбранная в диалоге анимация
		public AnimationData DlgSelectedAnimationData
		{
			get
			{
				// Proxy entries can be selected but are not exposed here. For a proxy, null is
				// returned just as for a missing handle.
				if (m_AnimationsDataWrappersDict.ContainsKey(m_DlgSelectedAnimationDataHandle))
				{
					IAnimationDataWrapper animWrapper = m_AnimationsDataWrappersDict[m_DlgSelectedAnimationDataHandle];
					if ((animWrapper != null) && !animWrapper.IsItProxy)
						return animWrapper.Data;
				}

				return null;
			}
		}

		//количество данных анимации
		public int AnimationDataCount { get { return m_AnimationsDataWrappersDict.Count; } }

		//список обработчиков (handle) данных анимации
		public List<long> GetAnimationDataHandles()
		{
			if ((m_AnimationsDataWrappersDict == null) || (m_AnimationsDataWrappersDict.Keys.Count == 0))
				return new List<long>();

			return m_AnimationsDataWrappersDict.Keys.ToList();
		}

		//получить данные анимации по их handle
		public bool GetAnimationData(long animationDataHandle, out IAnimationDataWrapper animationDataWrapper)
		{
			animationDataWrapper = null;

			if (m_AnimationsDataWrappersDict == null)
				return false;

			if (!m_AnimationsDataWrappersDict.ContainsKey(animationDataHandle))
				return false;

			IAnimationDataWrapper animWrapper = m_AnimationsDataWrappersDict[animationDataHandle];
			if (animWrapper == null)
				return false;

			animationDataWrapper = animWrapper;
			return true;
		}

		//сгенерировать уникальный handle анимации
		private long GenerateUniqueAnimationHandle()
		{
			// Pre-increment is used, so the first handle is NonInitializedHandle + 1. After a
			// read, the counter continues from the value that was saved, so new handles do not
			// reuse handles that were already stored.
			m_AnimationDataUniqueHandle++;
			return m_AnimationDataUniqueHandle;
		}
		
		//сбросить выбранную в диалоге анимацию
		public void ClearDlgAnimationSelection()
		{
			m_DlgSelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;
		}

		//выбрать анимацию в диалоге
		public bool SelectDlgAnimation(long animationHandle)
		{
			if (animationHandle == m_DlgSelectedAnimationDataHandle)
				return true;

			// NonInitializedHandle is accepted in order to clear the selection. Any other handle
			// must already exist in the dictionary.
			if ((animationHandle != AnimationUtils.NonInitializedHandle) && !ContainsAnimation(animationHandle))
				return false;

			m_DlgSelectedAnimationDataHandle = animationHandle;
			return true;
		}

		//установить 3d-схему сборки, по которой будет построена сборка (в сцене)
		public bool SetActiveAssemblySchemeHandle(long assemblySchemeHandle)
		{
			//проверить, есть ли уже такая 3d-схема сборки
			IAnimationDataWrapper assemblyScheme;
			if (!GetAnimationData(assemblySchemeHandle, out assemblyScheme))
				return false;
			if (assemblyScheme == null)
				return false;
			if (assemblyScheme.IsItProxy)
				return false;
			if (assemblyScheme.Data == null)
				return false;
			if (AnimationData.eAnimationDataType.eAssemblyScheme != assemblyScheme.Data.DataType)
				return false;

			//пока что, нельзя устанавливать новую 3d-схему сборки, не убрав старую
			if (!AnimationAPI_RestoreScene(/*bClearValues*/true))
				return false;

			//установить активную 3d-схему сборки
			m_ActiveAssemblySchemeHandle = assemblySchemeHandle;
			return true;
		}

		//сбросить handle активной 3d-схемы сборки
		public void ClearActiveAssemblySchemeHandle()
		{
			//восстановить сцену
			AnimationAPI_RestoreScene(m_ActiveAssemblySchemeHandle, /*bClearValues*/true);

			//сбросить handle активной 3d-схемы сборки
			m_ActiveAssemblySchemeHandle = AnimationUtils.NonInitializedHandle;
		}

		//задать информацию о свойствах объектов сцены и положении объектов
		//по информации из анимации в момент времени timelinePosition
		public bool AnimationAPI_SetSceneInfo(long animationDataHandle, TimeSpan timelinePosition, IAnimationObjectsManager objManager, bool bIncludeCamera)
		{
			if (objManager == null)
				return false;

			//проверить, что все инициализировано
			if (m_DrawSceneAPI_DefPropValuesSource == null)
				m_DrawSceneAPI_DefPropValuesSource = new DefaultPropertiesValuesSource();
			//

			//проверить данные анимации
			IAnimationDataWrapper animationDataWrapper;
			if (!GetAnimationData(animationDataHandle, out animationDataWrapper)
				|| (animationDataWrapper == null)
				|| (animationDataWrapper.Data == null)
				|| (animationDataWrapper.IsItProxy))
				return false;

			if (timelinePosition < TimeSpan.Zero)
				return false;

			// The position must lie within 0..Duration, both ends included. For example, with a
			// Duration of 10 s, both 0 and 10 s are accepted and 10.001 s is rejected.
			if (timelinePosition > animationDataWrapper.Data.Duration)
				return false;
			//

			//обновить значения свойств для выбранной анимации
			bool bOk = objManager.UpdatePropertiesDefaultValues(animationDataWrapper.Data, ref m_DrawSceneAPI_DefPropValuesSource,
				/*bIncludeCamera*/bIncludeCamera, /*bScaleLightAttenuationByGridSCale*/true);

			//запомнить данные анимации, используемой для отрисовки сцены
			if (bOk)
			{
				m_DrawSceneAPI_AnimationHandle = animationDataHandle;
				m_DrawSceneAPI_TimelinePosition = timelinePosition;
			}

			return bOk;
		}

		//получить информацию о траекториях выбранных объектов
		public IReadOnlyDictionary<long, Pelvira.Geometry.Polyline3d> AnimationApi_GetSceneObjectsTrajectory()
		{
			// This returns the live dictionary itself rather than a copy, so its contents change
			// after later set, restore or clear calls.
			return m_DrawSceneAPI_DisplayedTrajectoryDict;
		}
		//установить информацию о траекториях выбранных объектов
		public void AnimationAPI_SetSceneObjectsTrajectory(IReadOnlyDictionary<long, Polyline3d> objectsTrajectoryDict)
		{
			// When a dictionary is passed in, it is copied into a new dictionary. When null is
			// passed, the existing trajectories are simply emptied.
			m_DrawSceneAPI_DisplayedTrajectoryDict.Clear();
			if (objectsTrajectoryDict != null)
				m_DrawSceneAPI_DisplayedTrajectoryDict = objectsTrajectoryDict.ToDictionary(p => p.Key, p => p.Value);
		}

		//восстановить положение и свойства объектов, измененные при последнем
		//вызове процедуры AnimationAPI_SetSceneInfo()
		//
		//bClearValues = true - очистить, отрисованной на данный момент,
		//анимации и момент времени
		public bool AnimationAPI_RestoreScene(bool bClearValues)
		{
			// Nothing has been applied to the scene, so there is nothing to restore. This counts
			// as success.
			if (AnimationUtils.NonInitializedHandle == m_DrawSceneAPI_AnimationHandle)
				return true;

			return AnimationAPI_RestoreScene(m_DrawSceneAPI_AnimationHandle, bClearValues);
		}
		private bool AnimationAPI_RestoreScene(long animationDataHandle, bool bClearValues)
		{
			// Restoring only works for the animation that was last applied by
			// AnimationAPI_SetSceneInfo. Any other handle is refused, so that default values
			// recorded for one animation are never applied in place of another.
			if (animationDataHandle != m_DrawSceneAPI_AnimationHandle)
				return false;

			//восстановить
			m_DrawSceneAPI_DefPropValuesSource.RestoreObjectsDefaultProperties(m_SheetID);

			//очистить параметры сцены
			if (bClearValues)
			{
				m_DrawSceneAPI_AnimationHandle = AnimationUtils.NonInitializedHandle;
				m_DrawSceneAPI_TimelinePosition = TimeSpan.Zero;

				m_DrawSceneAPI_DefPropValuesSource.Clear();

				//сбросить траектории объектов
				m_DrawSceneAPI_DisplayedTrajectoryDict.Clear();
			}

			return true;
		}

		//получить данные о текущей позиции и свойствах объектов в сцене
		//для отклонения от них положения и свойств объектов, полученных
		//по анимации
		public bool AnimationAPI_GetSceneDefPropValues(out Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDict,
			out Dictionary<ObjectPropertyID, object> propsDefValuesDict)
		{
			objectHandleToAbsTfmMatrixDict = new Dictionary<long, Matrix3d>();
			propsDefValuesDict = new Dictionary<ObjectPropertyID, object>();

			if (m_DrawSceneAPI_DefPropValuesSource == null)
				return false;

			m_DrawSceneAPI_DefPropValuesSource.GetDefaultValues(out objectHandleToAbsTfmMatrixDict, out propsDefValuesDict);
			return true;
		}

		//содержится ли анимация в данных
		public bool ContainsAnimation(long animationHandle)
		{
			if (m_AnimationsDataWrappersDict == null)
				return false;

			return m_AnimationsDataWrappersDict.ContainsKey(animationHandle);
		}

		/// <summary>
		/// This method repairs the selection and the active scheme so that they point at entries
		/// that still exist. It is run after a delete and after a read.
		/// </summary>
		private void CheckCorrectnessOfData()
		{
			//Исправить ошибки, возникшие, возможно, из-за каких-то действий над данными

			//
			//проверки, связанные с m_DlgSelectedAnimationDataHandle
			//
			if (m_AnimationsDataWrappersDict == null)
			{
				SelectDlgAnimation(AnimationUtils.NonInitializedHandle);
				ClearActiveAssemblySchemeHandle();
				return;
			}

			// When the selected handle is missing, selection moves to the first non-proxy entry in
			// handle order, or to the first proxy if there is no non-proxy. If the dictionary is
			// empty, the selection becomes NonInitializedHandle.
			if (!m_AnimationsDataWrappersDict.ContainsKey(m_DlgSelectedAnimationDataHandle))
			{
				long firstAnimProxyData = AnimationUtils.NonInitializedHandle;
				long firstAnimNotProxyData = AnimationUtils.NonInitializedHandle;

				foreach (var key in m_AnimationsDataWrappersDict.Keys)
				{
					IAnimationDataWrapper animData = m_AnimationsDataWrappersDict[key];
					if (animData == null)
						continue;

					if (animData.IsItProxy)
					{
						if (AnimationUtils.NonInitializedHandle == firstAnimProxyData)
							firstAnimProxyData = animData.Handle;
						continue;
					}

					firstAnimNotProxyData = animData.Handle;
					break;
				}

				//если нет не прокси
				if (AnimationUtils.NonInitializedHandle == firstAnimNotProxyData)
					firstAnimNotProxyData = firstAnimProxyData;

				SelectDlgAnimation(firstAnimNotProxyData);
			}
			//

			//
			//проверки, связанные с активной 3d-схемой сборки
			//
			if (AnimationUtils.NonInitializedHandle != m_ActiveAssemblySchemeHandle)
			{
				// The active scheme is cleared, and the scene restored, when its handle is gone,
				// its data is null, or its entry is no longer an assembly scheme. A proxy entry
				// has no Data, so it also counts as erased here.
				bool bErased = true;

				if (m_AnimationsDataWrappersDict.ContainsKey(m_ActiveAssemblySchemeHandle))
				{
					IAnimationDataWrapper animData = m_AnimationsDataWrappersDict[m_ActiveAssemblySchemeHandle];
					if ((animData != null) && (animData.Data != null) && (AnimationData.eAnimationDataType.eAssemblyScheme == animData.Data.DataType))
						bErased = false;
				}

				if (bErased)
					ClearActiveAssemblySchemeHandle();
			}
			//
		}

		//создать новую анимацию
		//
		//bAssebmlyScheme = true - создать анимацию, отображающую 3d-схему сборки
		public long CreateNewAnimation(bool bAssebmlyScheme)
		{
			string strPrefix = string.Empty;
			if (bAssebmlyScheme)
				strPrefix = Strings.AssemblyScheme;
			else
				strPrefix = Strings.Animation;

			return CreateNewAnimation(bAssebmlyScheme, strPrefix);
		}
		public long CreateNewAnimation(bool bAssebmlyScheme, string strAnimationNamePrefix)
		{
			AnimationData.eAnimationDataType animDataType = AnimationData.eAnimationDataType.eAnimation;
			if (bAssebmlyScheme)
				animDataType = AnimationData.eAnimationDataType.eAssemblyScheme;

			StringBuilder strBuilder = new StringBuilder();
			// A null or empty prefix falls back to the general animation name.
			if (!string.IsNullOrEmpty(strAnimationNamePrefix))
				strBuilder.Append(strAnimationNamePrefix);
			else
				strBuilder.Append(Strings.Animation);
			strBuilder.Append(" ");
			// The current local time is appended to the prefix, so names are usually distinct,
			// although uniqueness is not enforced.
			strBuilder.Append(DateTime.Now);

			AnimationData animationData = new AnimationData(animDataType, GenerateUniqueAnimationHandle(), strBuilder.ToString());
			m_AnimationsDataWrappersDict.Add(animationData.Handle, animationData);
			return animationData.Handle;
		}

		//создать новую анимацию со значениями по умолчанию для объектов по умолчанию
		public bool CreateDefaultAnimation(bool bAssebmlyScheme, IAnimationObjectsManager objManager, out long newAnimationDataHandle)
		{
			newAnimationDataHandle = AnimationUtils.NonInitializedHandle;
			if (objManager == null)
				return false;

			newAnimationDataHandle = CreateNewAnimation(bAssebmlyScheme);
			IAnimationDataWrapper animationData = null;
			if (!GetAnimationData(newAnimationDataHandle, out animationData) || (animationData == null) || (animationData.Data == null))
			{
				McContext.DebugOutputMessage("AnimationDialogManager.CreateDefaultAnimation() error! Can't get created animation data");
				return false;
			}

			//добавить для камеры свойство, определяющее положение камеры в сзцене, со значениями по умолчанию
			CameraObjectWrap camWrap = objManager.GetObjectWrap(AnimationUtils.CameraHandle) as CameraObjectWrap;
			if (camWrap != null)
			{
				Dictionary<ObjectPropertyID, AnimationObjectProperty> propDict = camWrap.GetProperties(animationData.Data);
				if (propDict != null)
				{
					AnimationObjectProperty camTranslationProp = null;
					if (propDict.ContainsKey(AnimationUtils.CameraPositionPropID))
						camTranslationProp = propDict[AnimationUtils.CameraPositionPropID];

					if (camTranslationProp != null)
						camTranslationProp.AddPropertyToAnimation(animationData.Data);
				}
			}
			//

			return true;
		}

		//создать схему разнесения
		public bool CreateDiversityScheme(out long newAnimationDataHandle, IAnimationObjectsManager objManager, List<McObjectId> objectsIDList,
			Point3d diversityPnt, double rScaleX, double rScaleY, double rScaleZ, TimeSpan duration)
		{
			newAnimationDataHandle = AnimationUtils.NonInitializedHandle;
			if (objManager == null)
				return false;

			//проверить входные данные
			if (objectsIDList == null)
				return false;
			if (objectsIDList.Count == 0)
				return false;

			if (duration <= TimeSpan.Zero)
				return false;

			// Scales below 1 are rejected, so that objects only move apart and never pull inward
			// toward diversityPnt.
			if (Util.FLT(rScaleX, 1.0))
				return false;

			if (Util.FLT(rScaleY, 1.0))
				return false;

			if (Util.FLT(rScaleZ, 1.0))
				return false;
			//

			//создать 3d-схему сборки
			newAnimationDataHandle = CreateNewAnimation(/*bAssebmlyScheme*/true, Strings.DiversityScheme);
			
			//проверить, что данные созданы
			IAnimationDataWrapper animationDataWrapper = null;
			if (!GetAnimationData(newAnimationDataHandle, out animationDataWrapper) || (animationDataWrapper == null) || (animationDataWrapper.Data == null))
			{
				McContext.DebugOutputMessage("AnimationDialogManager.CreateDefaultAnimation() error! Can't get created animation data");
				return false;
			}

			//задать время анимации
			animationDataWrapper.Data.Duration = duration;

			//
			//добавить для камеры свойство, определяющее положение камеры в сцене, со значениями по умолчанию
			//
			CameraObjectWrap camWrap = objManager.GetObjectWrap(AnimationUtils.CameraHandle) as CameraObjectWrap;
			if (camWrap != null)
			{
				Dictionary<ObjectPropertyID, AnimationObjectProperty> propDict = camWrap.GetProperties(animationDataWrapper.Data);
				if (propDict != null)
				{
					AnimationObjectProperty camTranslationProp = null;
					if (propDict.ContainsKey(AnimationUtils.CameraPositionPropID))
						camTranslationProp = propDict[AnimationUtils.CameraPositionPropID];

					if (camTranslationProp != null)
					{
						// The camera track starts and ends at the camera's current value, so the
						// scheme keeps the view still. The default track is used only if that
						// value cannot be wrapped.
						PropertyTrackValue propVal = PropertyTrackValue.CreateInstance(camTranslationProp.GetValue_FromOwnerObject());
						if (propVal != null)
							camTranslationProp.AddPropertyToAnimation(animationDataWrapper.Data, propVal, propVal);
						else
							camTranslationProp.AddPropertyToAnimation(animationDataWrapper.Data);
					}	
				}
			}
			//

			//
			//преобразовать список объектов
			//
			if (objectsIDList != null)
			{
				foreach (McObjectId objID in objectsIDList)
				{
					// Objects that are not entities, have no valid bounding box, or have no
					// translation property are skipped silently. The scheme is still created, even
					// if no object was added to it.
					McEntity mcEntity = objID.GetObjectOfType<McEntity>();
					if (mcEntity == null)
						continue;
					if (mcEntity.DbEntity == null)
						continue;
					BoundBlock boundBlock = mcEntity.DbEntity.BoundingBox;
					if (!boundBlock.IsValid)
						continue;
					McEntityWrap mcEntityWrap = objManager.GetObjectWrap(objID) as McEntityWrap;
					if (mcEntityWrap == null)
						continue;
					if (mcEntityWrap.TranslationProp == null)
						continue;

					Vector3d diversityV = boundBlock.Center - diversityPnt;
					// Each object moves away from diversityPnt by (scale - 1) times its offset,
					// taken separately per axis. For example, a centre 2 units from the point
					// along X with rScaleX = 1.5 moves 1 unit further, ending 3 units away. A
					// scale of 1 leaves that axis unchanged.
					Vector3d diversityStep = new Vector3d((rScaleX - 1) * diversityV.X, (rScaleY - 1) * diversityV.Y, (rScaleZ - 1) * diversityV.Z);

					Matrix3d startTran = AnimationUtils.GetAbsTransform(mcEntity);
					Matrix3d endTran = startTran.PreMultiplyBy(Matrix3d.Displacement(diversityStep));

					PropertyTrackValue startPropVal = PropertyTrackValue.CreateInstance(startTran);
					if (startPropVal != null)
					{
						PropertyTrackValue endPropVal = PropertyTrackValue.CreateInstance(endTran);
						if (endPropVal != null)
						{
							//добавить свойства
							mcEntityWrap.TranslationProp.AddPropertyToAnimation(animationDataWrapper.Data, startPropVal, endPropVal);
						}
					}
				}
			}
			//

			return true;
		}

		//удалить данные анимации
		public bool DeleteAnimation(long animationHandle)
		{
			if (m_AnimationsDataWrappersDict == null)
				return false;

			bool bOk = false;
			if (m_AnimationsDataWrappersDict.ContainsKey(animationHandle))
			{
				bOk = m_AnimationsDataWrappersDict.Remove(animationHandle);
				if (bOk)
				{
					//если была выбрана анимация,данные которой сейчас удалены, восстановить позицию объектов и свойства
					//модели:
					AnimationAPI_RestoreScene(animationHandle, /*bClearValues*/true);
				}
			}

			// This runs even when nothing was removed, so that the selection and the active scheme
			// are re-validated in every case.
			CheckCorrectnessOfData();

			return bOk;
		}

		//очистить данные документа
		public void Clear()
		{
			// The handle counter is reset together with the dictionary, so handles generated
			// afterwards start again at NonInitializedHandle + 1.
			m_AnimationDataUniqueHandle = AnimationUtils.NonInitializedHandle;

			m_DlgSelectedAnimationDataHandle = AnimationUtils.NonInitializedHandle;

			m_ActiveAssemblySchemeHandle = AnimationUtils.NonInitializedHandle;

			m_DrawSceneAPI_AnimationHandle = AnimationUtils.NonInitializedHandle;
			m_DrawSceneAPI_TimelinePosition = TimeSpan.Zero;

			m_DrawSceneAPI_DefPropValuesSource.Clear();

			//сбросить траектории объектов
			m_DrawSceneAPI_DisplayedTrajectoryDict.Clear();

			m_AnimationsDataWrappersDict.Clear();
		}

		//
		// IO
		//

		//
		//Запись
		//

		//запись данных в поток
		public hresult write(McStream stream)
		{
			//если сейчас для отображения сцены использовались параметры анимации, 
			//сохранить новый файл v 1.0
			bool bSaveMajor2 = false;

			//исли есть активная 3d схема сборки
			if (AnimationUtils.NonInitializedHandle != m_ActiveAssemblySchemeHandle)
				bSaveMajor2 = true;

			//если отображается какое-то состояние анимации
			if (!bSaveMajor2)
			{
				if (AnimationUtils.NonInitializedHandle != m_DrawSceneAPI_AnimationHandle)
					bSaveMajor2 = true;

				if ((!bSaveMajor2) && (!m_DrawSceneAPI_DefPropValuesSource.IsEmpty))
					bSaveMajor2 = true;
			}

			//если нужно, сохранить новый файл v 1.0
			if (bSaveMajor2)
				return write_major_2(stream);

			return write_major_1(stream);
		}

		//запись данных в поток (мажорная версия 1)
		public hresult write_major_1(McStream stream)
		{
			//версия 1
			if (!stream.PutVersion((short)1, (short)0))
				return hresult.e_Fail;

			//данные об объектах AnimationData
			if (!stream.PutI64(m_AnimationDataUniqueHandle))
				return hresult.e_Fail;

			//сохранить handle выбранной в диалоге анимации
			if (!stream.PutI64(m_DlgSelectedAnimationDataHandle))
				return hresult.e_Fail;

			//
			//сохранить AnimationData-объекты
			//
			
			//массив AnimationData-объектов, которые нужно записать в файл
			List<IAnimationDataWrapper> listAnimDataWrappers = new List<IAnimationDataWrapper>();

			if (m_AnimationsDataWrappersDict != null)
			{
				foreach (IAnimationDataWrapper dataWrapper in m_AnimationsDataWrappersDict.Values)
				{
					if (dataWrapper != null)
						listAnimDataWrappers.Add(dataWrapper);
				}
			}

			//количество IAnimationData-объекты, которые нужно записать в файл
			int elemCount = listAnimDataWrappers.Count;
			if (!stream.PutInt(elemCount))
				return hresult.e_Fail;

			//перебор IAnimationData-объектов
			foreach (IAnimationDataWrapper elem in listAnimDataWrappers)
			{
				if (!stream.PutI64(elem.Handle))
					return hresult.e_Fail;

				if (!stream.PutString(elem.Name))
					return hresult.e_Fail;

				//если для записи был выбран прокси-объект, записать соответствующую информацию без
				//отдельного блока версии
				if (elem.IsItProxy)
				{
					// A proxy already holds its bytes as a complete nested stream, so it writes
					// itself straight into the outer stream. A real animation is wrapped in a new
					// stream first, so that both cases read back through one GetStream call.
					hresult hrWrite = elem.write(stream);
					if (hrWrite.IsFailure())
						return hrWrite;
					continue; //-->>
				}

				//записать соответствующую информацию, сохранив отдельный блок
				McStream objStream = new McStream();
				hresult hrWrite2 = elem.write(objStream);
				if (hrWrite2.IsFailure())
					return hrWrite2;

				if (!stream.PutStream(objStream))
					return hresult.e_Fail;
			}
			//

			//конец информации о версии
			if (!stream.WriteVersionBlockEnd())
				return hresult.e_Fail;

			return hresult.s_Ok;
		}

		//запись данных в поток (мажорная версия 2)
		public hresult write_major_2(McStream stream)
		{
			//версия 2
			if (!stream.PutVersion((short)2, (short)0))
				return hresult.e_Fail;

			//данные об объектах AnimationData
			if (!stream.PutI64(m_AnimationDataUniqueHandle))
				return hresult.e_Fail;

			//сохранить handle выбранной в диалоге анимации
			if (!stream.PutI64(m_DlgSelectedAnimationDataHandle))
				return hresult.e_Fail;

			//segmentID активной 3d-схемы сборки
			if (!stream.PutI64(m_ActiveAssemblySchemeHandle))
				return hresult.e_Fail;

			//segmentID анимации, передающейся для отрисовки в 3d-сцену (в последний раз)
			if (!stream.PutI64(m_DrawSceneAPI_AnimationHandle))
				return hresult.e_Fail;

			//позиция по таймлайну, переданная для отрисовки в 3d-сцену (в последний раз)
			if (!stream.PutTimeSpan(m_DrawSceneAPI_TimelinePosition))
				return hresult.e_Fail;

			//информация о положении объектов до растановки по 3d-сцене (сохраняется всегда)
			Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDictTmp = new Dictionary<long, Matrix3d>();
			// These dictionaries are filled even when no animation is currently drawn. In that
			// case the counts are written as zero, which keeps the stream layout fixed.
			Dictionary<ObjectPropertyID, object> propsDefValuesDictTmp = new Dictionary<ObjectPropertyID, object>();
			if (m_DrawSceneAPI_DefPropValuesSource != null)
				m_DrawSceneAPI_DefPropValuesSource.GetDefaultValues(out objectHandleToAbsTfmMatrixDictTmp, out propsDefValuesDictTmp);
			int infoCount = 0;
			if (objectHandleToAbsTfmMatrixDictTmp != null)
				infoCount = objectHandleToAbsTfmMatrixDictTmp.Keys.Count;
			if (!stream.PutInt(infoCount))
				return hresult.e_Fail;

			if (objectHandleToAbsTfmMatrixDictTmp != null)
			{
				foreach (var handle in objectHandleToAbsTfmMatrixDictTmp.Keys)
				{
					if (!stream.PutI64(handle))
						return hresult.e_Fail;

					if (!stream.PutMatrix(objectHandleToAbsTfmMatrixDictTmp[handle]))
						return hresult.e_Fail;
				}
			}

			//информацию об объект-свойство пар до растановки по 3d-сцене
			HashSet<ObjectPropertyID> objPropIds_written = new HashSet<ObjectPropertyID>();
			// The keys are gathered into a set before the count is written, so the count written
			// always equals the number of records that follow. Null keys are skipped and are not
			// counted.
			if (propsDefValuesDictTmp != null)
			{
				foreach (var key in propsDefValuesDictTmp.Keys)
				{
					if (key == null)
						continue;

					//если ObjectPropertyID уже добавлен (объект может удаляться и вставляться в 3d-схему сборки), не будем его записывать в файл
					if (objPropIds_written.Contains(key))
						continue;

					objPropIds_written.Add(key);
				}
			}

			//количество свойство объектов, по которым определяется начальное состояние позиции объектов 
			infoCount = objPropIds_written.Count;
			if (!stream.PutInt(infoCount))
				return hresult.e_Fail;

			foreach (ObjectPropertyID objPropId in objPropIds_written)
			{
				hresult writeCode = objPropId.write(stream);
				if (writeCode != hresult.s_Ok)
					return writeCode;

				// A flag that is true means the value is null and no payload follows. When the
				// flag is false, the value type is written before the payload so that the reader
				// can pick the right PropertyTrackValue subtype.
				object propDefVal = propsDefValuesDictTmp[objPropId];
				bool bValIsNull = (null == propDefVal);
				if (!stream.PutBool(bValIsNull))
					return hresult.e_Fail;

				if (!bValIsNull)
				{
					PropertyTrackValue propVal = PropertyTrackValue.CreateInstance(propDefVal);
					if (null == propVal)
						return hresult.e_Fail;

					if (!stream.PutEnumerable(propVal.ValueType))
						return hresult.e_Fail;

					hresult wrPropValCode = propVal.write(stream);
					if (wrPropValCode != hresult.s_Ok)
						return wrPropValCode;
				}
			}

			
			//информация о текущих траекториях
			infoCount = m_DrawSceneAPI_DisplayedTrajectoryDict.Count;
			if (!stream.PutInt(infoCount))
				return hresult.e_Fail;

			// Each entry is written as its handle followed by the polyline, and read_major_2 reads
			// them back in that same order.
			foreach (long objHandle in m_DrawSceneAPI_DisplayedTrajectoryDict.Keys)
			{
				if (!stream.PutI64(objHandle))
					return hresult.e_Fail;
				m_DrawSceneAPI_DisplayedTrajectoryDict[objHandle].write(stream);
			}

			//
			//сохранить AnimationData-объекты
			//
			
			//массив AnimationData-объектов, которые нужно записать в файл
			List<IAnimationDataWrapper> listAnimDataWrappers = new List<IAnimationDataWrapper>();

			if (m_AnimationsDataWrappersDict != null)
			{
				foreach (IAnimationDataWrapper dataWrapper in m_AnimationsDataWrappersDict.Values)
				{
					if (dataWrapper != null)
						listAnimDataWrappers.Add(dataWrapper);
				}
			}

			//количество IAnimationData-объекты, которые нужно записать в файл
			int elemCount = listAnimDataWrappers.Count;
			if (!stream.PutInt(elemCount))
				return hresult.e_Fail;

			//перебор IAnimationData-объектов
			foreach (IAnimationDataWrapper elem in listAnimDataWrappers)
			{
				if (!stream.PutI64(elem.Handle))
					return hresult.e_Fail;

				if (!stream.PutString(elem.Name))
					return hresult.e_Fail;

				//если для записи был выбран прокси-объект, записать соответствующую информацию без
				//отдельного блока версии
				if (elem.IsItProxy)
				{
					hresult hrWrite = elem.write(stream);
					if (hrWrite.IsFailure())
						return hrWrite;
					continue; //-->>
				}

				//записать соответствующую информацию, сохранив отдельный блок
				McStream objStream = new McStream();
				hresult hrWrite2 = elem.write(objStream);
				if (hrWrite2.IsFailure())
					return hrWrite2;

				if (!stream.PutStream(objStream))
					return hresult.e_Fail;
			}
			//

			//конец информации о версии
			if (!stream.WriteVersionBlockEnd())
				return hresult.e_Fail;

			return hresult.s_Ok;
		}

		//
		//Чтение
		//

		//чтение данных из потока
		public hresult read(McObjectId sheetID, McStream stream)
		{
			//запомнить sheetID
			m_SheetID = sheetID;

			//очистить данные
			Clear();

			//проверить входные данные
			if (null == stream)
				return hresult.e_Fail;

			//версия
			short majorVer = 0, minorVer = 0;
			if (!stream.ReadVersionBlockStart(out majorVer, out minorVer))
				return hresult.e_Fail;

			//чтение данных
			hresult hr = hresult.e_Fail;
			if (1 == majorVer)
			{
				hr = read_major_1(stream, majorVer, minorVer);
			}
			else if (2 == majorVer)
			{
				hr = read_major_2(stream, majorVer, minorVer);
			}
			else
			{
				// An unknown major version is refused as a whole, unlike unknown entries inside a
				// known version, which are kept as proxies.
				return hresult.UnexpectedData;
			}

			if (hr != hresult.s_Ok)
				return hr;

			//
			//некоторые ошибки вызваны тем, что автор ошибочно сделал запись в файл
			//данных приложения Animation по-другому, чем потом читал эти данные.
			//
			CheckCorrectnessOfData();
			//

			return hresult.s_Ok;
		}

		//чтение данных из потока (мажорная версия 1)
		public hresult read_major_1(McStream stream, short iMajor, short iMinor)
		{
			//проверить входные данные
			if (null == stream)
				return hresult.e_Fail;

			if (1 != iMajor)
				return hresult.UnexpectedData;

			if (!stream.GetI64(out m_AnimationDataUniqueHandle))
				return hresult.e_Fail;

			if (!stream.GetI64(out m_DlgSelectedAnimationDataHandle))
				return hresult.e_Fail;
			
			int elemCount = 0;
			if (!stream.GetInt(out elemCount))
				return hresult.e_Fail;

			//данные, которые нужно написать в поток, вставим в SortedDictionary
			for (int i = 0; i < elemCount; i++)
			{
				long handle;
				if (!stream.GetI64(out handle))
					return hresult.e_Fail;

				string name = null;
				if (!stream.GetString(ref name))
					return hresult.e_Fail;

				McStream objStream = null;
				if (!stream.GetStream(out objStream))
					return hresult.e_Fail;

				if (null == objStream)
					return hresult.e_Fail;

				//пробуем создать объект AnimationData
				AnimationData animationData = null;
				// An UnexpectedData result means this entry has a layout the reader does not know.
				// The entry is kept as a ProxyAnimationData holding its raw stream, so it is
				// written back unchanged on the next save. Any other failure aborts the whole
				// read.
				hresult hrAnimDataCreate = AnimationData.CreateInstance(objStream, out animationData);

				//если создать не получилось из-за ошибочных данных, гарантируем, что не выйдем из чтения данных на этом
				//объекте
				if (hresult.UnexpectedData == hrAnimDataCreate)
				{
					//создать прокси-объект
					ProxyAnimationData proxyAnimData = new ProxyAnimationData(handle, name, objStream);
					m_AnimationsDataWrappersDict.Add(proxyAnimData.Handle, proxyAnimData);
					continue;
				}
				
				if (hrAnimDataCreate.IsFailure())
					return hrAnimDataCreate;

				//Проверить, что новый объект не конфликтует с уже созданными (теоретически, если
				//файл старой версии, который никогда не создавался прокси, исправленный пользователем,
				//может произойти конфликт).
				//По логическим правилам (многие из которые описаны в комментариях к кода),
				//конфликт невозможен при чтении объекта AnimationDataSet, когда создан не прокси,
				//потому что файлы новой версии записывать данные умеет.
				if (m_AnimationsDataWrappersDict.ContainsKey(animationData.Handle))
				{
					//сгенерировать уникальный handle
					Logger.LogError("Collision while reading animation data from stream: animations dictionary already contains handle \"{0}\"",
						animationData.Handle);
					animationData.SetHandle(GenerateUniqueAnimationHandle());
				}

				//в AnimationData - записана соответствующая имя (оно может измениться при создании)
				//добавить объект
				m_AnimationsDataWrappersDict.Add(animationData.Handle, animationData);
			}			

			//проверить окончание информации о версии
			if (!stream.ReadVersionBlockEnd())
				return hresult.e_Fail;
			
			return hresult.s_Ok;
		}

		//чтение данных из потока (мажорная версия 2)
		public hresult read_major_2(McStream stream, short iMajor, short iMinor)
		{
			//проверить входные данные
			if (null == stream)
				return hresult.e_Fail;

			if (2 != iMajor)
				return hresult.UnexpectedData;

			if (!stream.GetI64(out m_AnimationDataUniqueHandle))
				return hresult.e_Fail;

			if (!stream.GetI64(out m_DlgSelectedAnimationDataHandle))
				return hresult.e_Fail;

			//segmentID активной 3d-схемы сборки
			if (!stream.GetI64(out m_ActiveAssemblySchemeHandle))
				return hresult.e_Fail;

			//segmentID анимации, переданной для отрисовки в 3d-сцену (в последний раз)
			if (!stream.GetI64(out m_DrawSceneAPI_AnimationHandle))
				return hresult.e_Fail;

			//позиция по таймлайну, переданная для отрисовки в 3d-сцену (в последний раз)
			if (!stream.GetTimeSpan(out m_DrawSceneAPI_TimelinePosition))
				return hresult.e_Fail;

			//информация о положении объектов до растановки по 3d-сцене (сохраняется всегда)
			int infoCount = 0;
			if (!stream.GetInt(out infoCount))
				return hresult.e_Fail;

			Dictionary<long, Matrix3d> objectHandleToAbsTfmMatrixDictTmp = new Dictionary<long, Matrix3d>();
			for (int i = 0; i < infoCount; i++)
			{
				long handle;
				if (!stream.GetI64(out handle))
					return hresult.e_Fail;

				Matrix3d mt = new Matrix3d();
				if (!stream.GetMatrix(out mt))
					return hresult.e_Fail;

				objectHandleToAbsTfmMatrixDictTmp[handle] = mt;
			}

			//информацию об объект-свойство пар до растановки по 3d-сцене
			Dictionary<ObjectPropertyID, object> propsDefValuesDictTmp = new Dictionary<ObjectPropertyID, object>();
			if (!stream.GetInt(out infoCount))
				return hresult.e_Fail;

			for (int i = 0; i < infoCount; i++)
			{
				//чтение mc-объекта
				ObjectPropertyID objPropId = null;
				hresult readCode = ObjectPropertyID.CreateInstance(stream, out objPropId);
				if (readCode != hresult.s_Ok)
					return readCode;

				//прочитать флаг NULL
				bool bValIsNull = false;
				if (!stream.GetBool(out bValIsNull))
					return hresult.e_Fail;

				//само значение
				object propDefVal = null;
				if (!bValIsNull)
				{
					PropertyTrackValue.eValuetype valType = PropertyTrackValue.eValuetype.Undef;
					if (!stream.GetEnumerable(out valType))
						return hresult.e_Fail;

					PropertyTrackValue propVal;
					hresult rdCode = PropertyTrackValue.CreateInstance(valType, stream, out propVal);
					if (rdCode != hresult.s_Ok)
						return rdCode;

					if (propVal != null)
						propDefVal = propVal.GetValue();
				}

				//гарантируем, что словарь propsDefValuesDictTmp не содержит данный ObjectPropertyID
				if (propsDefValuesDictTmp.ContainsKey(objPropId))
				{
					string strObjID = null;
					if (objPropId != null)
						strObjID = objPropId.ToString();

					//не могут записываться объекты ObjectPropertyID, ProxyObjectPropertyID 
					//с одинаковым пb SegmentID и одинаковым именем. Поэтому, если это произошло,
					//то файл был сознательно(?) поправлен пользователем. Или найдена ошибка программы.
					Logger.LogError("DocumentAnimationData.read_major_2() error! Dictionary with default properties values already contains ObjectPropertyID: " + strObjID);
				}

				propsDefValuesDictTmp[objPropId] = propDefVal;
			}
			//

			//занести считанные данные в класс
			m_DrawSceneAPI_DefPropValuesSource.SetDefaultValues(objectHandleToAbsTfmMatrixDictTmp, propsDefValuesDictTmp);
			//

			//информация о текущих траекториях
			if (!stream.GetInt(out infoCount))
				return hresult.e_Fail;

			for (int i = 0; i < infoCount; i++)
			{
				long handle;
				if (!stream.GetI64(out handle))
					return hresult.e_Fail;

				Pelvira.Geometry.Polyline3d pl = new Pelvira.Geometry.Polyline3d();
				// The trajectory is read after the default property values and before the
				// animation list. This matches the order write_major_2 uses, so the two methods
				// must change together.
				pl.read(stream);
				m_DrawSceneAPI_DisplayedTrajectoryDict[handle] = pl;
			}

			//
			//загрузить AnimationData - объекты
			//
			int elemCount = 0;
			if (!stream.GetInt(out elemCount))
				return hresult.e_Fail;

			//данные, которые нужно написать в поток, вставим в SortedDictionary
			for (int i = 0; i < elemCount; i++)
			{
				long handle;
				if (!stream.GetI64(out handle))
					return hresult.e_Fail;

				string name = null;
				if (!stream.GetString(ref name))
					return hresult.e_Fail;

				McStream objStream = null;
				if (!stream.GetStream(out objStream))
					return hresult.e_Fail;

				if (null == objStream)
					return hresult.e_Fail;

				//пробуем создать объект AnimationData
				AnimationData animationData = null;
				hresult hrAnimDataCreate = AnimationData.CreateInstance(objStream, out animationData);

				//если создать не получилось из-за ошибочных данных, гарантируем, что не выйдем из чтения данных на этом
				//объекте
				if (hresult.UnexpectedData == hrAnimDataCreate)
				{
					//создать прокси-объект
					ProxyAnimationData proxyAnimData = new ProxyAnimationData(handle, name, objStream);
					m_AnimationsDataWrappersDict.Add(proxyAnimData.Handle, proxyAnimData);
					continue;
				}
				
				if (hrAnimDataCreate.IsFailure())
					return hrAnimDataCreate;

				//Проверить, что новый объект не конфликтует с уже созданными (теоретически, если
				//файл старой версии, который никогда не создавался прокси, исправленный пользователем,
				//может произойти конфликт).
				//По логическим правилам (многие из которые описаны в комментариях к кода),
				//конфликт невозможен при чтении объекта AnimationDataSet, когда создан не прокси,
				//потому что файлы новой версии записывать данные умеет.
				if (m_AnimationsDataWrappersDict.ContainsKey(animationData.Handle))
				{
					//сгенерировать уникальный handle
					Logger.LogError("Collision while reading animation data from stream: animations dictionary already contains handle \"{0}\"",
						animationData.Handle);
					animationData.SetHandle(GenerateUniqueAnimationHandle());
				}

				//в AnimationData - записана соответствующая имя (оно может измениться при создании)
				//добавить объект
				m_AnimationsDataWrappersDict.Add(animationData.Handle, animationData);
			}
			//

			//проверить окончание информации о версии
			if (!stream.ReadVersionBlockEnd())
				return hresult.e_Fail;

			return hresult.s_Ok;
		}
		//
	}
}
