/*
 * Backs a settings dialog that collects a set of drawing objects, a diversity point, three scale
 * factors and a duration, and checks them with rules registered with the ValidatingViewModel base.
 * Interactive input is split in two steps: an Async_ method records the pending request in
 * InputCommand and terminates the external InputJig, and the matching Run method performs the
 * selection or point pick and resets InputCommand to eNone. The committed objects are held in
 * m_SelectedObjects and kept highlighted in the drawing. Every change to the selection, the point
 * mode or the picked point flows through the Update_ helpers, which refresh button texts, validity
 * flags and a transient sphere marking the point. Dispose removes the highlighting and the marker.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

using PeldeNor.AnimationApp;
using PeldeNor.Resources;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Wpf.ViewModels;

namespace PeldeNor.wpfUI.ViewModels
{
    /// <summary>
    /// Holds all dialog state; the jig passed in is used for every interactive step, and disposing
    /// the instance clears the highlighting and transient graphics it created.
    /// </summary>
    public class DiversitySchemeSettingsDialog_ViewModel : ValidatingViewModel, IDisposable
    {
        /// <summary>
        /// Names the interactive step requested by the last Async_ call; eNone means nothing is
        /// pending, and each Run method sets it back to eNone before doing anything else.
        /// </summary>
        public enum eInputCommand
        {
            eNone = 0,
            eCommand_SelectObjects,
            eCommand_SelectDiversityPoint,
        }

        public enum eDiversityRelative
        {
            SelectPoint,
            CenterOfBoundingBox,
        }
        /// <summary>
        /// Maps the localized option captions to modes, so a text-based control can turn the chosen
        /// caption back into a eDiversityRelative value; the initializer adds by key, so two
        /// identical captions would throw when the type is initialized.
        /// </summary>
        public static Dictionary<string, eDiversityRelative> sDiversityRelativeDict = new()
        {
            { Strings.SelectPoint, eDiversityRelative.SelectPoint },
            { Strings.CenterOfBoundingBox, eDiversityRelative.CenterOfBoundingBox },
        };

        /// <summary>
        /// Read-only view of the committed selection; it changes only through SetSelectedObjects,
        /// which also raises the SelectedObjectsCount notification that the count rule is
        /// registered on.
        /// </summary>
        public IReadOnlyCollection<McObjectId> SelectedObjects { get { return m_SelectedObjects; } }
        public int SelectedObjectsCount { get { return m_SelectedObjects.Count; } }

        public eInputCommand InputCommand { get { return m_InputCommand; } }

        public string SelectObjectsButtonContent
        {
            get => m_strSelectObjectsButtonContent;

            private set
            {
                if (value != m_strSelectObjectsButtonContent)
                {
                    m_strSelectObjectsButtonContent = value;
                    NotifyPropertyChanged(() => SelectObjectsButtonContent);
                }
            }
        }

        /// <summary>
        /// Changing the mode refreshes in a fixed order: button enabling, then button text, which
        /// redraws the marker with the current validity, then validity, which redraws again if it
        /// flips. Example: switching from SelectPoint with no picked point to CenterOfBoundingBox
        /// with three objects shows the center text, keeps the marker hidden while validity is
        /// still false, then validity becomes true and the sphere is drawn at the center.
        /// </summary>
        public eDiversityRelative DirersityRelative
        {
            get => m_DirersityRelative;

            set
            {
                if (value != m_DirersityRelative)
                {
                    m_DirersityRelative = value;
                    NotifyPropertyChanged(() => DirersityRelative);

                    // Если по координате точки.
                    Update_IsSelectDiversityPointButtonEnabled();

                    // Возможно изменение кнопки диверсификации.
                    Update_SelectDiversityPointButtonContent();

                    // Проверка.
                    Update_IsDiversityPointValid();
                }
            }
        }

        public string SelectDiversityPointButtonContent
        {
            get => m_strSelectDiversityPointButtonContent;

            private set
            {
                if (value != m_strSelectDiversityPointButtonContent)
                {
                    m_strSelectDiversityPointButtonContent = value;
                    NotifyPropertyChanged(() => SelectDiversityPointButtonContent);
                }
            }
        }

        public bool IsSelectDiversityPointButtonEnabled
        {
            get => m_IsSelectDiversityPointButtonEnabled;

            private set
            {
                if (value != m_IsSelectDiversityPointButtonEnabled)
                {
                    m_IsSelectDiversityPointButtonEnabled = value;
                    NotifyPropertyChanged(() => IsSelectDiversityPointButtonEnabled);
                }
            }
        }

        /// <summary>
        /// Only the point-pick command sets this, and nothing in this class clears it, so a picked
        /// point stays available when the user switches modes back and forth.
        /// </summary>
        public bool IsUserPointSelected
        {
            get => m_IsUserPointSelected;
            private set
            {
                if (value != m_IsUserPointSelected)
                {
                    m_IsUserPointSelected = value;
                    NotifyPropertyChanged(() => IsUserPointSelected);

                    // Возможно необходимо сменить тек. значение.
                    Update_IsDiversityPointValid();
                }
            }
        }

        /// <summary>
        /// Resolves the point for the current mode: the picked point when one exists,
        /// Point3d.Origin when SelectPoint is chosen but nothing was picked, otherwise the cached
        /// bounding-box center, which is itself Origin when no valid box was found.
        /// </summary>
        public Point3d DiversityPoint
        {
            get
            {
                if (eDiversityRelative.SelectPoint == m_DirersityRelative)
                {
                    if (IsUserPointSelected)
                        return m_pntUserSelected;
                    return Point3d.Origin;
                }
                else 
                {
                    return m_CenterPointOfBoundBox;
                }
            }
        }

        /// <summary>
        /// Each change redraws the marker, so the sphere appears and disappears together with this
        /// flag.
        /// </summary>
        public bool IsDiversityPointValid
        {
            get => m_bIsDiversityPointValid;
            private set
            {
                if (value != m_bIsDiversityPointValid)
                {
                    m_bIsDiversityPointValid = value;
                    NotifyPropertyChanged(() => IsDiversityPointValid);

                    // Обновление графики.
                    Update_DiversityPointGraphics();
                }
            }
        }

        /// <summary>
        /// All three scale properties write through their Set_ method, which clamps values below 1
        /// up to 1.0 and re-evaluates AreScalesValid.
        /// </summary>
        public double ScaleX
        {
            get => m_rScaleX;
            set => Set_ScaleX(value);
        }

        public double ScaleY
        {
            get => m_rScaleY;
            set => Set_ScaleY(value);
        }

        public double ScaleZ
        {
            get => m_rScaleZ;
            set => Set_ScaleZ(value);
        }

        /// <summary>
        /// Registered with ValidationRule_Scales in the constructor; its notification is raised
        /// only when the combined result actually flips.
        /// </summary>
        public bool AreScalesValid
        {
            get => m_AreScalesValid;
            private set
            {
                if (value != m_AreScalesValid)
                {
                    m_AreScalesValid = value;
                    NotifyPropertyChanged(() => AreScalesValid);
                }
            }
        }

        public TimeSpan Duration         {  get => m_Duration; }
        /// <summary>
        /// Text form of Duration for binding; conversion in both directions goes through
        /// AnimationUtils.
        /// </summary>
        public string   strDuration
        {
            get 
            {
                return AnimationUtils.ConvertTimeSpanToString(m_Duration);
            }
            set 
            {
                bool bIsDurationChanged = false;

                if (AnimationUtils.ConvertStringToTimeSpan(value, out var parsedDuration))
                {
                    // A zero span is accepted; only spans below TimeSpan.Zero are rejected.
                    if (parsedDuration >= TimeSpan.Zero)
                    {
                        m_Duration = parsedDuration;
                        bIsDurationChanged = true;
                    }
                }

                // Unparseable or negative input leaves m_Duration unchanged; raising the
                // notification anyway makes the bound control read back and show the previous
                // valid text instead of the rejected input.
                if (!bIsDurationChanged)
                {
                    // Будет выведено старое, корректное значение.
                    NotifyPropertyChanged(() => strDuration);
                }
            }
        }

        /// <summary>
        /// The rules are registered first, then the Update_ calls derive the button texts and flags
        /// from the field defaults: all scales at 1.0 give AreScalesValid false, and SelectPoint
        /// without a picked point gives IsDiversityPointValid false.
        /// </summary>
        public DiversitySchemeSettingsDialog_ViewModel(InputJig externalInputJig)
        {
            m_ExternalInputJig = externalInputJig;

            // Правила верификации.
            AddPropertyValidationRule(() => SelectedObjectsCount, ValidationRule_SelectedObjectsCount);
            AddPropertyValidationRule(() => AreScalesValid, ValidationRule_Scales);
            AddPropertyValidationRule(() => IsDiversityPointValid, ValidationRule_IsDiversityPointValid);

            Update_SelectObjectsButtonContent();
            Update_SelectDiversityPointButtonContent();

            Update_IsSelectDiversityPointButtonEnabled();

            Update_AreScalesValid();
            Update_IsDiversityPointValid();
        }

        /// <summary>
        /// Returns null when the rule holds and the message text otherwise; zero or one committed
        /// object fails, two or more pass.
        /// </summary>
        private string? ValidationRule_SelectedObjectsCount()
        {
            if (SelectedObjectsCount <= 1)
            {
                return Strings.SelectAtLeastTwoObjects;
            }
            return null; 
        }

        /// <summary>
        /// The less-than-one message wins when both flags are set, which is the case for the field
        /// defaults before Update_AreScalesValid first runs.
        /// </summary>
        private string? ValidationRule_Scales() 
        {
            if (m_bScaleLessOne)
                return Strings.ScaleCannotBeLessThanOne;
            if (m_bAllScalesEqualOne)
                return Strings.SetAtLeastOneScale;
          
            return null;
        }

        /// <summary>
        /// Reports only a missing picked point in SelectPoint mode; the invalid CenterOfBoundingBox
        /// state comes from one or fewer objects, which ValidationRule_SelectedObjectsCount already
        /// reports.
        /// </summary>
        private string? ValidationRule_IsDiversityPointValid()
        {
            if (!IsDiversityPointValid && eDiversityRelative.SelectPoint == m_DirersityRelative && !IsUserPointSelected)
                return Strings.NoDiversityPointSelected;
            return null;
        }

        /// <summary>
        /// Does not prompt itself: it records the pending command and terminates the external jig,
        /// and RunSelectObjectsCommand performs the selection. Without a jig it does nothing and
        /// InputCommand keeps its value.
        /// </summary>
        public void Async_SelectObjectsCommand()
        {
            if (m_ExternalInputJig == null)
                return;
            m_InputCommand = eInputCommand.eCommand_SelectObjects;
            m_ExternalInputJig.Terminate();
        }

        /// <summary>
        /// Runs an interactive selection session on a working copy of the selection and commits it
        /// through SetSelectedObjects only when the prompt ends with Ok or None; Cancel restores
        /// the prior highlighting and discards the copy.
        /// </summary>
        public void RunSelectObjectsCommand()
        {
            m_InputCommand = eInputCommand.eNone;
            if (m_ExternalInputJig == null)
                return;

            // The jig's own filters are saved here and restored, with its keyword options cleared,
            // in the finally block, so this happens on commit, cancel and exception alike.
            var OldAddFilter = m_ExternalInputJig.SelectionAddFilter;
            var OldRemoveFilter = m_ExternalInputJig.SelectionRemoveFilter;

            try
            {
                m_ExternalInputJig.SetCommands(Strings.DivSheme_SelectObjectCommand_Options);
                // The working set starts from committed ids whose entities still resolve; those
                // are re-highlighted because the jig shows the selection only through entity
                // highlighting.
                HashSet<McObjectId> newSelectedObjectsHashset = new();
                // Логика подсветки для ObjectJig реализуется через установку
                // подсветки у выделенного объекта. Так как наше выделение "копия" выделения,
                // установим подсветку у объектов, выделенных ранее.
                foreach(var id in m_SelectedObjects) 
                {
                    var entity = id.GetObjectOfType<McDbEntity>();
                    if (entity != null) 
                    {
                        newSelectedObjectsHashset.Add(id);
                        entity.Highlight(true);
                    }
                }
                // Создаем фильтры.
                m_ExternalInputJig.SelectionAddFilter = (_em, args) => 
                {
                    // Фильтруем по типу.
                    if (!IsAllowedObject(args.ObjectId))
                    {
                        args.Result = false;
                        return;
                    }
                    var entity = args.ObjectId.GetObjectOfType<McDbEntity>();
                    if (entity == null) 
                    {
                        args.Result = false;
                        return;
                    }
                    // Picking an object already in the working set toggles it off, and Result
                    // false stops the jig from also marking it selected. Example: with {A, B},
                    // picking B leaves {A} and B unhighlighted.
                    if (newSelectedObjectsHashset.Contains(args.ObjectId)) 
                    {
                        // Уже выбранный объект: исключаем его из выделения.
                        entity.Highlight(false);
                        newSelectedObjectsHashset.Remove(args.ObjectId);
                        // Запрет перехода объекта в состояние "выделен".
                        args.Result = false;
                    }
                    else 
                    {
                        // Новый объект: добавляем его в выделение.
                        entity.Highlight(true);
                        newSelectedObjectsHashset.Add(args.ObjectId);
                    }
                };

                // Removal of an allowed entity drops it from the working set and unhighlights it,
                // leaving Result unchanged; ids of other types, or whose entity does not resolve,
                // are refused.
                m_ExternalInputJig.SelectionRemoveFilter = (_em, args) => 
                {
                    // Фильтруем по типу.
                    if (!IsAllowedObject(args.ObjectId))
                    {
                        args.Result = false;
                        return;
                    }
                    var entity = args.ObjectId.GetObjectOfType<McDbEntity>();
                    if (entity == null) 
                    {
                        args.Result = false;
                        return;
                    }
                    if (newSelectedObjectsHashset.Contains(args.ObjectId)) 
                    {
                        // Выделенный объект.
                        entity.Highlight(false);
                        newSelectedObjectsHashset.Remove(args.ObjectId);
                    }
                };

                // The prompt repeats until Ok, None or Cancel; keyword replies and any other
                // result code prompt again.
                while (true) 
                {
                    // Выделяем.
                    List<McObjectId> resultIdList = new();
                    var selectResult = m_ExternalInputJig.SelectObjects(Strings.SelectObjectsForDiversityScheme, ref resultIdList);
                    if (InputResult.ResultCode.Keyword == selectResult) 
                    {
                        // Обработка опции.
                        var keywordResult = m_ExternalInputJig.GetCommand();
                        int intKeywordResult = keywordResult.CommandID;
                        // Keyword 1 adds every object of the active sheet whose type is in the
                        // animation type set, skipping ids already present; keyword 2 unhighlights
                        // and clears the whole working set.
                        if (1 == intKeywordResult) 
                        {
                            // ДОБАВИТЬ.
                            // Добавляем все объекты документа, сохраняя фильтрацию по типу.
                            var docFilter = new ObjectFilter();
                            docFilter.AddDoc(McDocumentsManager.ActiveSheet);
                            foreach (var typeId in AnimationUtils.s_AnimationObjectsTypeIDHashset) {
                                docFilter.AddType(typeId);
                            }
                            var allObjects = McObjectManager.SelectObjects(docFilter);
                            // If the document query returns null, the prompt is shown again with
                            // the working set unchanged.
                            if (allObjects == null)
                                continue;
                            foreach (var id in allObjects) 
                            {
                                if (!newSelectedObjectsHashset.Contains(id))
                                {
                                    var entity = id.GetObjectOfType<McDbEntity>();
                                    if (entity != null) {
                                        newSelectedObjectsHashset.Add(id);
                                        entity.Highlight(true);
                                    }
                                }
                            }
                        }
                        else if (2 == intKeywordResult) 
                        {
                            // УБРАТЬ.
                            foreach (var id in newSelectedObjectsHashset) 
                            {
                                var entity = id.GetObjectOfType<McDbEntity>();
                                if (entity != null)
                                    entity.Highlight(false);
                            }
                            newSelectedObjectsHashset.Clear();
                        }
                    }
                    else if (InputResult.ResultCode.None == selectResult || InputResult.ResultCode.Ok == selectResult) 
                    {
                        // Ok and None both commit; an empty working set is committed too and then
                        // fails the count rule.
                        break;
                    }
                    else if (InputResult.ResultCode.Cancel == selectResult) 
                    {
                        // Восстанавливаем прежнюю подсветку.
                        foreach(var id in newSelectedObjectsHashset) 
                        {
                            // Cancel first unhighlights ids picked only in this session, then
                            // re-highlights every committed id, including ones the user toggled
                            // off, so highlighting matches m_SelectedObjects again.
                            if (m_SelectedObjects.Contains(id)) {
                                // Выделенный объект.
                                continue;
                            }
                            else 
                            {
                                var entity = id.GetObjectOfType<McDbEntity>();
                                if (entity != null) 
                                    entity.Highlight(false);
                            }
                        }
                        foreach (var id in m_SelectedObjects) 
                        {
                            var entity = id.GetObjectOfType<McDbEntity>();
                            if (entity != null)
                                entity.Highlight(true);
                        }
                        // Returning here skips SetSelectedObjects; the finally block still
                        // restores the filters and options.
                        return;
                    }
                }
                SetSelectedObjects(newSelectedObjectsHashset);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed; the committed selection stays as it was
                // unless SetSelectedObjects had already run.
                Logger.LogError(ex);
            }
            finally
            {
                m_ExternalInputJig.SelectionAddFilter = OldAddFilter;
                m_ExternalInputJig.SelectionRemoveFilter = OldRemoveFilter;
                m_ExternalInputJig.SetCommands(string.Empty);
            }
        }

        /// <summary>
        /// Accepts an object only when its type id is in the animation type set; unlike
        /// IsAllowedObject it has no null-id check.
        /// </summary>
        private void OnSelectionAddFilter(object sender, SelectionChangedEventArgs e)
        {
            bool bResult = false;
            foreach (var guid in AnimationUtils.s_AnimationObjectsTypeIDHashset)
            {
                if (e.ObjectId.IdentifiesObjectOfTypeID(guid))
                {
                    bResult = true;
                    break;
                }
            }
            e.Result = bResult;
        }

        /// <summary>
        /// Null ids are rejected before the type check; otherwise the id must match one entry of
        /// AnimationUtils.s_AnimationObjectsTypeIDHashset.
        /// </summary>
        private bool IsAllowedObject(McObjectId objID) {
            if (objID.IsNull)
                return false;
            foreach (var guid in AnimationUtils.s_AnimationObjectsTypeIDHashset)
            {
                if (objID.IdentifiesObjectOfTypeID(guid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same hand-off as Async_SelectObjectsCommand, for the point pick performed by
        /// RunSelectDiversityPointCommand.
        /// </summary>
        public void Async_SelectDiversityPointCommand()
        {
            if (m_ExternalInputJig == null)
                return;
            m_InputCommand = eInputCommand.eCommand_SelectDiversityPoint;
            m_ExternalInputJig.Terminate();
        }

        public void RunSelectDiversityPointCommand()
        {
            m_InputCommand = eInputCommand.eNone;
            if (m_ExternalInputJig == null)
                return;
            try
            {
                var inputResult = m_ExternalInputJig.GetEntity(Strings.SelectDiversityPoint, 1);

                // Any result other than Ok, such as Cancel, keeps the previous point and flags.
                if (InputResult.ResultCode.Ok != inputResult.Result)
                {
                    return;
                }

                // Устанавливаем состояние выбранной точки.
                IsUserPointSelected = true;
                // The flag flips before the point is stored: on a first pick in SelectPoint mode
                // it makes the point valid and the marker is drawn at the old value, Origin; the
                // button update after storing then redraws it at the picked point.
                m_pntUserSelected = inputResult.Point;
                Update_SelectDiversityPointButtonContent();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            
        }

        // Устанавливает новое выделение. Делаем копию, чтобы не высветлять объекты без необходимости.
        private void SetSelectedObjects(IEnumerable<McObjectId>? newSelectedObjects) 
        {
            // Starts with every committed id; ids found in the new set are taken out, so what
            // remains afterwards is dropped and unhighlighted. Example: committed {A, B}, new {B,
            // C} leaves {A} here, and the selection becomes {B, C}.
            HashSet<McObjectId> toHighlight = new(m_SelectedObjects);

            // Смотрим выделения.
            if (newSelectedObjects != null)
            {
                foreach (McObjectId id in newSelectedObjects)
                {
                    bool matchType = false;
                    foreach (var guid in AnimationUtils.s_AnimationObjectsTypeIDHashset)
                    {
                        if (id.IdentifiesObjectOfTypeID(guid))
                        {
                            matchType = true;
                            break;
                        }
                    }
                    // Ids of other types, or whose entity no longer resolves, are skipped and so
                    // remain in toHighlight and are removed if they were committed.
                    if (matchType)
                    {
                        var entity = id.GetObjectOfType<McDbEntity>();
                        if (entity != null)
                        {
                            entity.Highlight(true);
                            if (toHighlight.Contains(id))
                            {
                                toHighlight.Remove(id);
                            }
                            if (!m_SelectedObjects.Contains(id))
                            {
                                m_SelectedObjects.Add(id);
                            }
                        }
                    }
                }
            }
            
            // Снимаем подсветку с объектов, исключенных из выделения.
            foreach (McObjectId id in toHighlight)
            {
                // Leftover ids leave the committed set and are unhighlighted when their entity
                // still resolves.
                if (m_SelectedObjects.Contains(id)) 
                {
                    m_SelectedObjects.Remove(id);
                }
                var entity = id.GetObjectOfType<McDbEntity>();
                if (entity != null)
                    entity.Highlight(false);
            }
            
            // Обновление интерфейса / меток.
            // Панель выделения.
            Update_CenterPointOfBoundBox();
            Update_SelectObjectsButtonContent();

            // Панель координат (если по точке, например, перешел в новом
            // состоянии не валидной).
            Update_IsDiversityPointValid();

            // Уведомление об изменении выделенных объектов.
            NotifyPropertyChanged(() => SelectedObjectsCount);
        }

        /// <summary>
        /// Shows Strings.Select for an empty selection, otherwise the Strings.Selected caption with
        /// the count, e.g. three objects give that caption followed by ": 3".
        /// </summary>
        private void Update_SelectObjectsButtonContent()
        {
            string strContent = Strings.Select;
            if (m_SelectedObjects.Count > 0)
            {
                StringBuilder sb = new StringBuilder(); 
                sb.Append(Strings.Selected);
                sb.Append(": ");
                sb.Append(m_SelectedObjects.Count.ToString());
                strContent = sb.ToString();
            }
            SelectObjectsButtonContent = strContent;
        }

        /// <summary>
        /// Merges the bounding boxes of all committed entities that have a valid one; the center
        /// stays Origin when none does. The button text is refreshed afterwards because in
        /// CenterOfBoundingBox mode it displays this point.
        /// </summary>
        private void Update_CenterPointOfBoundBox()
        {
            BoundBlock resultBlock = new BoundBlock();
            foreach (var id in m_SelectedObjects) 
            {
                var entity = id.GetObjectOfType<McEntity>();
                if (entity != null 
                    && entity.DbEntity != null)
                {
                    var boundBox = entity.DbEntity.BoundingBox;
                    if (boundBox.IsValid) {
                        resultBlock.MergeWith(boundBox);
                    }
                }
            }
            Point3d centerpoint = Point3d.Origin;
            if (resultBlock.IsValid)
            {
                centerpoint = resultBlock.Center;
            }
            m_CenterPointOfBoundBox = centerpoint;

            Update_SelectDiversityPointButtonContent();
        }

        /// <summary>
        /// The text is the picked point or Strings.Select in SelectPoint mode and the box center in
        /// CenterOfBoundingBox mode; the marker is redrawn each time using whatever
        /// IsDiversityPointValid currently holds.
        /// </summary>
        private void Update_SelectDiversityPointButtonContent()
        {
            string strContent = Strings.Select;

            if (eDiversityRelative.SelectPoint == m_DirersityRelative)
            {
                if (IsUserPointSelected)
                {
                    strContent = AnimationUtils.PointToString(m_pntUserSelected);
                }
                else
                {
                    strContent = Strings.Select;
                }
            }
            else if (eDiversityRelative.CenterOfBoundingBox == m_DirersityRelative)
            {
                strContent = AnimationUtils.PointToString(m_CenterPointOfBoundBox);
            }

            SelectDiversityPointButtonContent = strContent;
            Update_DiversityPointGraphics();
        }

        /// <summary>
        /// Only SelectPoint mode enables the pick button; CenterOfBoundingBox mode disables it.
        /// </summary>
        private void Update_IsSelectDiversityPointButtonEnabled()
        {
            bool bIsSelectDiversityPointButtonEnabled = false;
            if (eDiversityRelative.SelectPoint == m_DirersityRelative)
            {
                bIsSelectDiversityPointButtonEnabled = true;
            }
            
            IsSelectDiversityPointButtonEnabled = bIsSelectDiversityPointButtonEnabled;
        }

        /// <summary>
        /// SelectPoint needs a picked point; CenterOfBoundingBox needs at least two committed
        /// objects, the same limit as the count rule. Example: one object in center mode gives
        /// false and hides the marker.
        /// </summary>
        private void Update_IsDiversityPointValid()
        {
            bool bIsDiversityPointValid = true;
            if (eDiversityRelative.SelectPoint == m_DirersityRelative)
            {
                if (!IsUserPointSelected)
                {
                    bIsDiversityPointValid = false;
                }
            }
            else if (eDiversityRelative.CenterOfBoundingBox == m_DirersityRelative)
            {
                if (SelectedObjectsCount <= 1)
                {
                    bIsDiversityPointValid = false;
                }
            }

            IsDiversityPointValid = bIsDiversityPointValid;
        }

        /// <summary>
        /// Input equal to the stored value returns without notification; any other value below 1 by
        /// Util.FLT becomes 1.0. Notification is raised even when clamping leaves the stored value
        /// unchanged, e.g. typing 0.5 over 1.0 stores 1.0 and the field is refreshed to show 1.0.
        /// </summary>
        private void Set_ScaleX(double rScaleX)
        {
            if (rScaleX == m_rScaleX)
            {
                return;
            }

            double rNewScaleX = rScaleX;
            if (Util.FLT(rNewScaleX, 1.0))
            {
                rNewScaleX = 1.0;
            }

            m_rScaleX = rNewScaleX;

            NotifyPropertyChanged(() => ScaleX);
            Update_AreScalesValid();
        }

        /// <summary>
        /// Same clamping and notification as Set_ScaleX, for the Y factor.
        /// </summary>
        private void Set_ScaleY(double rScaleY)
        {
            if (rScaleY == m_rScaleY)
            {
                return;
            }

            double rNewScaleY = rScaleY;
            if (Util.FLT(rNewScaleY, 1.0))
            {
                rNewScaleY = 1.0;
            }

            m_rScaleY = rNewScaleY;

            NotifyPropertyChanged(() => ScaleY);
            Update_AreScalesValid();
        }

        /// <summary>
        /// Same clamping and notification as Set_ScaleX, for the Z factor.
        /// </summary>
        private void Set_ScaleZ(double rScaleZ)
        {
            if (rScaleZ == m_rScaleZ)
            {
                return;
            }

            double rNewScaleZ = rScaleZ;
            if (Util.FLT(rNewScaleZ, 1.0))
            {
                rNewScaleZ = 1.0;
            }

            m_rScaleZ = rNewScaleZ;

            NotifyPropertyChanged(() => ScaleZ);
            Update_AreScalesValid();
        }

        /// <summary>
        /// Both flags are reset and recomputed from the stored scales, and ValidationRule_Scales
        /// reads them. Example: (1, 1, 1) sets only the all-equal-one flag, so AreScalesValid is
        /// false; (2, 1, 1) clears both and is valid.
        /// </summary>
        private void Update_AreScalesValid()
        {
            m_bScaleLessOne = false;
            m_bAllScalesEqualOne = false;

            if (Util.FLT(ScaleX, 1.0)
                || Util.FLT(ScaleY, 1.0)
                || Util.FLT(ScaleZ, 1.0))
            {
                m_bScaleLessOne = true;
            }

            if (Util.FEQ(ScaleX, 1.0)
                && Util.FEQ(ScaleY, 1.0)
                && Util.FEQ(ScaleZ, 1.0))
            {
                m_bAllScalesEqualOne = true;
            }

            // Невалидно, если установлены числа меньше 1,
            // а также если все масштабы равны 1.
            AreScalesValid = !m_bScaleLessOne && !m_bAllScalesEqualOne;
        }

        private void Update_DiversityPointGraphics()
        {
            // Hiding everything first means this instance shows at most one marker at a time.
            m_TransientGraphics.HideAll();

            if (IsDiversityPointValid)
            {
                // A sphere of radius 5.0 is placed at DiversityPoint, with ConstPixelSize set and
                // the scaling point at the same spot.
                EntityGeometry entityGeometry = new EntityGeometry(new Sphere(DiversityPoint, 5.0));
                entityGeometry.Color = System.Drawing.Color.FromArgb(255, 192, 203);
                entityGeometry.Transparency = 0.25;
                entityGeometry.ConstSizeScalingPt = DiversityPoint;
                entityGeometry.ConstPixelSize = true;

                m_TransientGraphics.Show(entityGeometry);
            }
        }

        /// <summary>
        /// Runs the cleanup once, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_bDisposed makes repeated calls do nothing; cleanup unhighlights committed objects and
        /// hides the marker, and runs the same whether disposing is true or false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                // Снимаем подсветку с выделенных объектов.
                foreach (var id in m_SelectedObjects)
                {
                    var entity = id.GetObjectOfType<McDbEntity>();
                    if (entity != null)
                        entity.Highlight(false);
                }

                // Скрываем временную графику.
                m_TransientGraphics.HideAll();

                m_bDisposed = true;
            }
        }


        // Команда ввода.
        private eInputCommand   m_InputCommand;

        // Внеший Jig, Группа для выделения объектов.
        private InputJig? m_ExternalInputJig = null;
        /// <summary>
        /// Committed selection; its entities stay highlighted until SetSelectedObjects removes them
        /// or Dispose runs.
        /// </summary>
        private HashSet<McObjectId> m_SelectedObjects = new();
        private string m_strSelectObjectsButtonContent = string.Empty;

        // Способ задания точки диверсификации.
        private eDiversityRelative m_DirersityRelative = eDiversityRelative.SelectPoint;

        // Кнопка выбора точки диверсификации.
        private string m_strSelectDiversityPointButtonContent = string.Empty;
        private bool m_IsSelectDiversityPointButtonEnabled = false;

        // Пользовательский выбор точки диверсификации.
        private bool m_IsUserPointSelected = false;
        /// <summary>
        /// Last picked point; used only while m_IsUserPointSelected is true.
        /// </summary>
        private Point3d m_pntUserSelected = Point3d.Origin;
        // Центр габарита выделенных объектов.
        private Point3d m_CenterPointOfBoundBox = Point3d.Origin;

        // Валидность.
        private bool m_bIsDiversityPointValid = false;

        // Множитель.
        private double m_rScaleX = 1.0;
        private double m_rScaleY = 1.0;
        private double m_rScaleZ = 1.0;

        private bool m_AreScalesValid = false;
        /// <summary>
        /// Both start true and are overwritten by Update_AreScalesValid in the constructor.
        /// </summary>
        private bool m_bScaleLessOne = true;
        private bool m_bAllScalesEqualOne = true;

        /// <summary>
        /// Starting duration, kept until strDuration accepts a parsed, non-negative value.
        /// </summary>
        private TimeSpan m_Duration = AnimationUtils.DefaultAnimationDuration;
      
        // Графика для визуализации.
        private McTransientGraphics m_TransientGraphics = new();

        private bool m_bDisposed = false;
    }
}
