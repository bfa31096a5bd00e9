using Pelvira;
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Pelvira.Animation3D
{
	//-------------------------------------------------------------------
	// Менеджер анимации для текущего открытого документа
	//------------------------- -----------------------------------------
	public sealed partial class PeldeNorManager : IDisposable
	{
		//-------------------------------------------------------------------
		// private методы
		//------------------------- -----------------------------------------
		
		// Инициализация библиотеки
		internal static void Init_PeldeNorManager()
		{
			AttachToGlobalEvents();
		}
		// Деинициализация библиотеки и освобождение ресурсов
		internal static void Uninit_PeldeNorManager()
		{
            // первый шаг - состав менеджеров текущих открытых документов
            foreach(McObjectId currID in s_ManagerDict.Keys)
            {
                // Dispose here must not add or remove dictionary entries, or this foreach over
                // Keys throws InvalidOperationException. The Destructor below only touches the
                // manager's own fields.
                PeldeNorManager currManager = s_ManagerDict[currID];
                if(currManager != null)
                {
                    // Entries may hold null; those are skipped but still cleared below.
                    currManager.Dispose();
                }
            }

            // ...очищаем список
            s_ManagerDict.Clear();
            // Detaching is skipped while any entry remains, so the Clear above must run first.
            // Otherwise the global handlers stay attached after uninitialization.
            DetachFromGlobalEvents();
		}

		// Подписка на глобальные события
		private static void AttachToGlobalEvents()
		{
			// The flag keeps repeated Init calls from adding every handler a second time. A
			// doubled subscription would run each handler twice per event.
			if (s_IsAttachedToEvents == false)
			{
				s_IsAttachedToEvents = true;

				AplicationServices.GlobalEvents.CloseDocument += new System.EventHandler<AplicationServices.DocumentEventArgs>(OnCloseDocument);
				AplicationServices.GlobalEvents.ActivateDocument += new System.EventHandler<AplicationServices.DocumentEventArgs>(OnActivateDocument);
				AplicationServices.GlobalEvents.ActivateSheet += new System.EventHandler<AplicationServices.DocumentEventArgs>(OnActivateSheet);
				AplicationServices.GlobalEvents.DeactivateDocument += new System.EventHandler<AplicationServices.DocumentEventArgs>(OnDeactivateDocument);
				AplicationServices.GlobalEvents.Undo += new System.EventHandler(OnUndo);
				AplicationServices.GlobalEvents.Redo += new System.EventHandler(OnRedo);
                AplicationServices.GlobalEvents.CommandEnded += new System.EventHandler<Pelvira.AplicationServices.StringEventArgs>(OnCommandEnded);
            }
        }

		// Отписка от глобальных событий
		private static void DetachFromGlobalEvents()
		{
			// Only the last step of teardown detaches. With managers still in the dictionary this
			// call does nothing and the flag stays true. OnCloseDocument never calls it, so the
			// handlers stay attached after the last document closes, until Uninit.
			if (s_IsAttachedToEvents == true && s_ManagerDict.Keys.Count <= 0)
			{
				s_IsAttachedToEvents = false;

				// Removal with a fresh delegate works because delegates for the same static method
				// compare equal.
				AplicationServices.GlobalEvents.CloseDocument -= new System.EventHandler<AplicationServices.DocumentEventArgs>(OnCloseDocument);
				AplicationServices.GlobalEvents.ActivateDocument -= new System.EventHandler<AplicationServices.DocumentEventArgs>(OnActivateDocument);
				AplicationServices.GlobalEvents.ActivateSheet -= new System.EventHandler<AplicationServices.DocumentEventArgs>(OnActivateSheet);
				AplicationServices.GlobalEvents.DeactivateDocument -= new System.EventHandler<AplicationServices.DocumentEventArgs>(OnDeactivateDocument);
				AplicationServices.GlobalEvents.Undo -= new System.EventHandler(OnUndo);
				AplicationServices.GlobalEvents.Redo -= new System.EventHandler(OnRedo);
                AplicationServices.GlobalEvents.CommandEnded -= new System.EventHandler<Pelvira.AplicationServices.StringEventArgs>(OnCommandEnded);
            }
        }
		
		// Закрытие документа
		private static void OnCloseDocument(object sender, AplicationServices.DocumentEventArgs docEventArgs)
		{
			DatabaseServices.McDocument pDoc = docEventArgs.Document;		// Документ закрытия
			if (pDoc != null)
			{
				McObjectId docID = pDoc.ID;
				if (s_ManagerDict.ContainsKey(docID) == true)
				{
					PeldeNorManager p3dManager = s_ManagerDict[docID];		// Менеджер документа закрытия
					if (p3dManager != null)
					{
						// The manager is disposed before its entry is removed. The entry is
						// removed even when the stored manager is null.
						p3dManager.Dispose();
					}

					// Документ закрылся!
					if (s_ManagerDict.ContainsKey(docID) == true)
					{
						s_ManagerDict.Remove(docID);
					}
				}
			}
		}
		// Запись анимации в объекты модели
		private hresult WriteAnimationData()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			// m_pImpl is read once into a local, so the null check and the call use the same
			// reference even if Destructor clears the field in between.
			if (pImpl == null)
				return hresult.E_FAIL;

			return pImpl.WriteAnimationData();
		}
		// Глобальное событие на отмену последнего действия (Undo)
		private static void OnUndo(object sender, System.EventArgs eventArgs)
		{
			// Получаем текущий рабочий документ
			DatabaseServices.McDocument pCurrDoc = DatabaseServices.McDocumentsManager.GetActiveDoc();
			if (pCurrDoc != null)
			{
				// Получаем менеджер анимации
				PeldeNorManager PeldeNorManager = GetInstance(pCurrDoc.ID);
				if (PeldeNorManager != null)
				{
					// Очищаем кэш анимации
					PeldeNorManager.ClearCache();
				}

				// Перерисовываем временную графику
				ActiveSheet_UpdateTemporaryGraphics();
			}
		}
		// Глобальное событие на повтор последнего действия (Redo)
		private static void OnRedo(object sender, System.EventArgs eventArgs)
		{
			// Получаем текущий рабочий документ
			DatabaseServices.McDocument pCurrDoc = DatabaseServices.McDocumentsManager.GetActiveDoc();
			if (pCurrDoc != null)
			{
				// Получаем менеджер анимации
				PeldeNorManager PeldeNorManager = GetInstance(pCurrDoc.ID);
				if (PeldeNorManager != null)
				{
					// Очищаем кэш анимации
					PeldeNorManager.ClearCache();
				}

				// Перерисовываем временную графику
				ActiveSheet_UpdateTemporaryGraphics();
			}
		}
		// Глобальное событие, которое возникает при завершении любой команды
		private static void OnCommandEnded(object sender, Pelvira.AplicationServices.StringEventArgs commandEndedEventArgs)
		{
			// Получаем текущий рабочий документ
			Pelvira.DatabaseServices.McDocument pCurrDoc = Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
			if(pCurrDoc != null)
			{
				// Получаем менеджер анимации
                PeldeNorManager PeldeNorManager = GetInstance(pCurrDoc.ID);
				if(PeldeNorManager != null)
				{
					// Записываем анимацию в объекты модели
                    PeldeNorManager.WriteAnimationData();
				}
			}
		}
		// Глобальное событие на активизацию листа в виде (для блоков и вида в компоновке)
		private static void OnActivateSheet(object sender, AplicationServices.DocumentEventArgs docEventArgs)
		{
			// Перерисовываем временную графику
			ActiveSheet_UpdateTemporaryGraphics();
		}
		// Глобальное событие на активизацию документа
		private static void OnActivateDocument(object sender, AplicationServices.DocumentEventArgs docEventArgs)
		{
			DatabaseServices.McDocument pDoc = docEventArgs.Document;		// Документ, получающий статус активного
			if (pDoc != null)
			{
				// Activation redraws this document's graphics and deactivation (below) hides them.
				// As a result, only the active document shows temporary graphics.
				PeldeNorManager PeldeNorManager = GetInstance(pDoc.ID);		// Менеджер документа, получающего статус активного
				if (PeldeNorManager != null)
				{
					// Перерисовываем временную графику
					PeldeNorManager.RedrawTemporaryGraphics();
				}
			}
		}
		// Глобальное событие на деактивизацию документа
		private static void OnDeactivateDocument(object sender, AplicationServices.DocumentEventArgs docEventArgs)
		{
			DatabaseServices.McDocument pDoc = docEventArgs.Document;		// Документ, теряющий статус активного
			if (pDoc != null)
			{
				PeldeNorManager PeldeNorManager = GetInstance(pDoc.ID);		// Менеджер документа, теряющего статус активного
				if (PeldeNorManager != null)
				{
					// Скрываем временную графику
					PeldeNorManager.HideTemporaryGraphics();
				}
			}
		}
		// Перерисовка временной графики в новом активном листе
		private static void ActiveSheet_UpdateTemporaryGraphics()
		{
			// Получаем активный лист
			DatabaseServices.McDocument pCurrSheet = DatabaseServices.McDocumentsManager.GetActiveSheet();
			if (pCurrSheet != null)
			{
				// Получаем менеджер дочернего листа
				PeldeNorManager AnimManager = GetInstance(pCurrSheet.ID);	
				if (AnimManager != null)
				{
					// Лист, который не является "временным", поэтому перерисовываем временную графику в созданном менеджере
					AnimManager.RedrawTemporaryGraphics();
				}
				else if(pCurrSheet.IsSub == true)
				{
					// Лист является временным, поэтому ищем менеджер верхнего
					DatabaseServices.McDocument pTopDoc = pCurrSheet.TopDoc;	// Главный документ
					if (pTopDoc != null)
					{
						PeldeNorManager AnimTopManager = GetInstance(pTopDoc.ID);		// Менеджер главного документа
						if (AnimTopManager != null)
						{
							AnimTopManager.HideTemporaryGraphics();
						}
					}
				}
            }
        }

        //-------------------------------------------------------------------
		// protected члены
		//------------------------- -----------------------------------------

		// Интерфейс выгрузки для очистки ранеджируемых ресурсов
		// Может быть вызван из Dispose() или из Destructor
		// Входной параметр: 
		//				bDisposing - TRUE, если происходит Dispose(), FALSE, если происходит Destructor
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
		{
			// With false nothing is released. The GC handle and the implementation are freed only
			// through the public Dispose().
			if (bDisposing)
				Destructor();
		}

		public void Dispose()
		{
			Dispose(true);
			// Dispose(false) never frees anything, so there is no finalizer work left to keep.
			GC.SuppressFinalize(this);
		}


		//-------------------------------------------------------------------
		// public члены
		//------------------------- -----------------------------------------

		// Возвращает идентификатор документа, к которому привязан менеджер анимации
		public McObjectId GetDocumentID()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return McObjectId.Null;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return McObjectId.Null;

			// McObjectId.Null is returned when the manager is uninitialized or has no
			// implementation.
			return pImpl.GetDocumentID();
		}

		// Возвращает дескрипторы всех данных анимации в документе
		public hresult GetAnimationDataHandles(out List<long> animationDataHandlesArr)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
			{
				// The out list is never null, even on E_FAIL, so callers can iterate it without a
				// null check.
				animationDataHandlesArr = new List<long>();
				return hresult.E_FAIL;
			}

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
			{
				animationDataHandlesArr = new List<long>();
				return hresult.E_FAIL;
			}

			// Перекидываем работу на реализацию...
			return pImpl.GetAnimationDataHandles(out animationDataHandlesArr);
		}

		// Переводит окно TimeLine в режим Edit и делает доступной только переданную анимацию
		public hresult Edit(long animationDataHandle)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.Edit(animationDataHandle);
		}

		// Создаёт новую схему сборки
		public hresult CreateAssemblyScheme([MarshalAs(UnmanagedType.U1)] bool bExplosion, out long animationDataHandle)
		{
			// Out values are set before the checks so that every early return leaves a defined
			// result. In this case that result is handle 0.
			animationDataHandle = 0;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.CreateAssemblyScheme(bExplosion, out animationDataHandle);
		}

		// Удаляет данные анимации в текущем документе
        // Если данные анимации являются активными, то функция очищает текущую активную анимацию
		public hresult Delete(long animationDataHandle)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.Delete(animationDataHandle);
		}

		// Возвращает данные активной на данный момент анимации
		public hresult GetActiveAssemblyScheme(out long activeAnimationDataHandle)
		{
			activeAnimationDataHandle = 0;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetActiveAssemblyScheme(out activeAnimationDataHandle);
		}

		// Устанавливает активную анимацию
		public hresult SetActiveAssemblyScheme(long activeAnimationDataHandle, [MarshalAs(UnmanagedType.U1)] bool bDrawSceneAtCurrPos)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.SetActiveAssemblyScheme(activeAnimationDataHandle, bDrawSceneAtCurrPos);
		}
		
		// Очищает текущую активную анимацию
		public hresult ClearActiveAssemblyScheme()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.ClearActiveAssemblyScheme();
		}

		// Возвращает признак прокси
		public hresult IsProxy(long animationDataHandle, out bool isProxy)
		{
			isProxy = false;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.IsProxy(animationDataHandle, out isProxy);
		}

		// Возвращает тип данных анимации
		public hresult GetAnimationType(long animationDataHandle, out AnimationDataType animationDataType)
		{
			// eUnknown is what a caller sees when the manager is uninitialized or has no
			// implementation.
			animationDataType = AnimationDataType.eUnknown;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetAnimationType(animationDataHandle, out animationDataType);
		}

		// Возвращает имя анимации
		public hresult GetName(long animationDataHandle, out string strName)
		{
			// On failure the name stays empty, not null.
			strName = string.Empty;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetName(animationDataHandle, out strName);
		}

		// Устанавливает имя анимации
		public hresult SetName(long animationDataHandle, string strNewName)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.SetName(animationDataHandle, strNewName);
		}

		// Возвращает положение окна TimeLine и продолжительность анимации
		public hresult GetTimelineInfo(long animationDataHandle, out double currPosSeconds, out double totalDurationSeconds)
		{
			// Both times stay 0 on failure. Zero can't be told apart from a real zero position, so
			// callers should check the returned code.
			currPosSeconds = 0;
			totalDurationSeconds = 0;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetTimelineInfo(animationDataHandle, out currPosSeconds, out totalDurationSeconds);
		}		
		
		// Устанавливает текущее положение окна TimeLine
		public hresult SetTimelinePosition(long animationDataHandle, double timelinePosSeconds)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.SetTimelinePosition(animationDataHandle, timelinePosSeconds);
		}

		// Устанавливает продолжительность анимации
		public hresult SetDuration(long animationDataHandle, double durationSeconds)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.SetDuration(animationDataHandle, durationSeconds);
		}		
		
		// Возвращает признак включённой трассы движения всех тел
		public hresult GetIsTrajectoryEnabled(long animationDataHandle, out bool isTrajectoryEnabled)
		{
			isTrajectoryEnabled = false;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetIsTrajectoryEnabled(animationDataHandle, out isTrajectoryEnabled);
		}

		// Устанавливает признак включённой трассы движения всех тел
		public hresult SetIsTrajectoryEnabled(long animationDataHandle, [MarshalAs(UnmanagedType.U1)] bool isTrajectoryEnabled, [MarshalAs(UnmanagedType.U1)] bool bDrawSceneAtCurrPos)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.SetIsTrajectoryEnabled(animationDataHandle, isTrajectoryEnabled, bDrawSceneAtCurrPos);
		}

		// Переводит сцену в заданное состояние
		public hresult DrawScene(long animationDataHandle, double timelinePosSecond)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.DrawScene(animationDataHandle, timelinePosSecond);
		}
		// Переводит сцену в текущую дату
		public hresult DrawScene(long animationDataHandle)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.DrawScene(animationDataHandle);
		}

		// Возвращает список включённых в анимацию объектов
		public hresult GetIncludedObjects(long animationDataHandle, out HashSet<Pelvira.McObjectId> inclObjectsHashset)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
			{
				inclObjectsHashset = new HashSet<McObjectId>();
				return hresult.E_FAIL;
			}

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
			{
				inclObjectsHashset = new HashSet<McObjectId>();
				return hresult.E_FAIL;
			}

			// Перекидываем работу на реализацию...
			return pImpl.GetIncludedObjects(animationDataHandle, out inclObjectsHashset);
		}

		// Проверяет, включён ли объект в анимацию
		public hresult IsObjectIncluded(long animationDataHandle, McObjectId objID, out bool isIncluded)
		{
			isIncluded = false;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.IsObjectIncluded(animationDataHandle, objID, out isIncluded);
		}

		// Возвращает отображаемое имя объекта из списка объектов Timeline
		public hresult GetObjectDisplayName(long animationDataHandle, McObjectId objID, out string strObjName)
		{
			strObjName = string.Empty;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetObjectDisplayName(animationDataHandle, objID, out strObjName);
		}

		// Возвращает список параметров указанного объекта и признак игнорирования объекта в данной анимации
		public hresult GetIsObjectIgnored
		(
			long		animationDataHandle,			// Дескриптор анимации
			McObjectId	objID,							// Объект
			out int		iExecutablePropertiesCount,		// К-во активных параметров
			out int		iIgnoredPropertiesCount			// К-во игнорируемых параметров
		)
		{
			iExecutablePropertiesCount = 0;
			iIgnoredPropertiesCount = 0;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetIsObjectIgnored(animationDataHandle, objID, out iExecutablePropertiesCount, out iIgnoredPropertiesCount);
		}

		// Определяет, виден ли объект на заданной позиции TimeLine
		public hresult IsObjectVisible
		(
			long animationDataHandle,
			McObjectId objID,
			double timelinePosSeconds,
			out bool isVisible
		)
		{
			isVisible = false;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.IsObjectVisible(animationDataHandle, objID, timelinePosSeconds, out isVisible);
		}

		// Возвращает матрицу объекта на заданной позиции TimeLine
		public hresult GetObjectTfm(long animationDataHandle, McObjectId objID, double timelinePosSeconds, out Matrix3d tfm)
		{
			// On failure the matrix stays Identity, so applying it leaves the object where it is.
			tfm = Matrix3d.Identity;

			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Перекидываем работу на реализацию...
			return pImpl.GetObjectTfm(animationDataHandle, objID, timelinePosSeconds, out tfm);
		}

		// Возвращает трассу объекта
		public hresult GetObjectPath
		(
			long animationDataHandle,
			McObjectId objID,
			[MarshalAs(UnmanagedType.U1)] bool bForceBuild,		// Параметр форсированного построения трассы
			double startPosSeconds,			// Начальный параметр трассы
			double endPosSeconds,			// Конечный параметр трассы
			out Polyline3d pathPolyline		// Полилиния трассы
		)
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
			{
				// An empty polyline rather than null is returned on failure.
				pathPolyline = new Polyline3d();
				return hresult.E_FAIL;
			}

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
			{
				pathPolyline = new Polyline3d();
				return hresult.E_FAIL;
			}

			// Перекидываем работу на реализацию...
			return pImpl.GetObjectPath(animationDataHandle, objID, bForceBuild, startPosSeconds, endPosSeconds, out pathPolyline);
		}

		// Очищает кэширование расчёта анимации
		public hresult ClearCache()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			// Whatever the implementation call yields is not passed on; S_OK is returned once both
			// checks pass. HideTemporaryGraphics, RedrawTemporaryGraphics and
			// RedrawActiveAssemblySchemeScene behave the same way.
			pImpl.ClearCache();

			return hresult.S_OK;
		}

		// Скрывает временную графику
		public hresult HideTemporaryGraphics()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			pImpl.HideTemporaryGraphics();

			return hresult.S_OK;
		}

		// Перерисовывает временную графику
		public hresult RedrawTemporaryGraphics()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			pImpl.RedrawTemporaryGraphics();

			return hresult.S_OK;
		}

		// Перерисовывает временную графику в листе схемы сборки
		public hresult RedrawActiveAssemblySchemeScene()
		{
			// Объект ещё не инициализирован
			if (m_bIsInitialized == false)
				return hresult.E_FAIL;

			// Указатель реализации не валиден
			IPeldeNorManager_NET pImpl = m_pImpl;
			if (pImpl == null)
				return hresult.E_FAIL;

			pImpl.RedrawActiveAssemblySchemeScene();

			return hresult.S_OK;
		}


		//-------------------------------------------------------------------
		// private члены
		//------------------------- -----------------------------------------
		
		// Принадлежность событиям библиотеки
		private static bool s_IsAttachedToEvents = false;

		// Синглтон для множества менеджеров анимации множества документов
		private static readonly Dictionary<McObjectId, PeldeNorManager> s_ManagerDict = new Dictionary<McObjectId, PeldeNorManager>();



		// Синглтон менеджера анимации для текущего рабочего документа
		private bool m_bIsInitialized = false;
		private IPeldeNorManager_NET m_pImpl = null;
		private System.Runtime.InteropServices.GCHandle m_gcImplHandle;

        // Деструктор
        private void Destructor()
        {
            if (m_bIsInitialized)
            {
                // The flag is cleared before anything is freed. A second call is then a no-op, and
                // every public method returns E_FAIL (or Null) from now on.
                m_bIsInitialized = false;

                // GCHandle.Free throws on a handle that is not allocated, so the check is needed
                // when the handle was never taken or is already freed.
                if (m_gcImplHandle.IsAllocated)
                {
                    m_gcImplHandle.Free();
                }

                IPeldeNorManager_NET pImpl = m_pImpl;
                if(pImpl != null)
                {
                    // The implementation is disposed only if it implements IDisposable; otherwise
                    // the reference is just dropped below.
                    System.IDisposable pImplDisp = pImpl as System.IDisposable;
                    if(pImplDisp != null)
                    {						
                        pImplDisp.Dispose();
                    }
                }

                m_pImpl = null;
            }
        }
    }
}
