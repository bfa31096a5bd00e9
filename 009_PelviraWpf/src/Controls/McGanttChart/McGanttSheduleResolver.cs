namespace Pelvira.Wpf.Controls.McGanttChart
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///     Разрешитель графика работ.
    /// </summary>
    public class McGanttSheduleResolver : McGanttScheduleBase, IMcGanttScheduleResolver
    {
        /// <summary>
        /// Хранилище хелпера графика работ.
        /// </summary>
        private readonly IMcGanttScheduleHelper _scheduleHelper;

        #region Public methods

        /// <summary>
        /// Пересчет длительности задачи.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        public void SolveDuration(uint taskId)
        {
            // Проверяем входные параметры.
            if (!this.CheckProjectData())
            {
                return;
            }

            // The helper keeps no state of its own between calls, so the current project data is
            // pushed into it before every calculation; skipping this would make it compute against
            // stale or null data.
            this._scheduleHelper.SetProjectData(this._taskStorge, this._calendarDictionary, this._startVariantDate);

            // Получаем задачу.
            var task = this.GetTask(taskId);
            if (task == null)
            {
                return;
            }

            // Рассчитываем необходимую длительность задачи.
            var durationSrc = this._scheduleHelper.CalcTaskDuration(task.Start, task.Finish, task.DurationType);

            // Округляем полученную длительность.
            var durationRound = this._scheduleHelper.RoundTaskDuration(durationSrc, task.DurationType);

            // Если длительность изменилась, то присваеваем задаче новое значение.
            if (Math.Abs(durationRound - task.Duration) > 0.001)
            {
                task.Duration = durationRound;
                if (task.SchedulingType == TaskSchedulingType.Auto)
                {
                    // Обнуляемся значение окончания задачи, чтобы сработал триггер для расчета дат.
                    task.Finish = DateTime.MaxValue;
                }
            }

            // Расчитываем границы перетаскиваемой, изменяемой, идентичной задаче,
            // а так же обновляем границы зависимых задач и их родительских подгрупп.
            this.SolvePosition(taskId);
        }

        /// <summary>
        /// Получить коллекцию нерабочих дней.
        /// </summary>
        /// <param name="start">Дата и время начала задачи.</param>
        /// <param name="finish">Дата и время окончания задачи.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Коллекция нерабочих дней.</returns>
        public DateTime[] GetNonWorkingDays(DateTime start, DateTime finish, TaskDurationType durationType)
        {
            // Проверяем входные параметры.
            if (!this.CheckProjectData())
            {
                return new DateTime[] { };
            }

            this._scheduleHelper.SetProjectData(this._taskStorge, this._calendarDictionary, this._startVariantDate);

            // Рассчитываем необходимую длительность задачи.
            return this._scheduleHelper.GetNonWorkingDays(start, finish, durationType).ToArray();
        }

        /// <summary>
        /// Вычисление даты начала - окончания задачи.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        public void SolvePosition(uint taskId)
        {
            // Проверяем входные параметры.
            if (!this.CheckProjectData())
            {
                return;
            }

            this._scheduleHelper.SetProjectData(this._taskStorge, this._calendarDictionary, this._startVariantDate);

            // Стек идентификаторов задач, которые могли быть изменены.
            var taskIds = new Stack<uint>();
            // The stack may receive the same id several times; repeated ids are recomputed again,
            // and CalcChildTask returns false once bounds settle, which stops further pushes.
            taskIds.Push(taskId);

            // Проходим по всем зависимым задачам, обавляя все в стек, и по нему производим вычисление задач.
            while (taskIds.Any())
            {
                var task = this.GetTask(taskIds.Pop());
                if (task == null)
                {
                    continue;
                }

                // CalcBranch returns only tasks and groups whose bounds actually changed, so their
                // successors are queued for another pass.
                foreach (var item in this.CalcBranch(task.Id))
                {
                    var childrenTask = this.GetTask(item);
                    if (childrenTask == null)
                    {
                        continue;
                    }

                    taskIds.Push(item);
                    foreach (var to in childrenTask.FromDependencies)
                    {
                        // Successors of every changed item are pushed as well, so a group whose
                        // bounds moved also shifts the tasks that depend on the group.
                        taskIds.Push(to.To);
                    }
                }
            }
        }

        /// <summary>
        /// Вычисление процента выполнения.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        public void SolveCompleted(uint taskId)
        {
            // Проверяем входные параметры.
            if (!this.CheckProjectData())
            {
                return;
            }

            this._scheduleHelper.SetProjectData(this._taskStorge, this._calendarDictionary, this._startVariantDate);

            // Получаем задачу.
            var task = this.GetTask(taskId);

            // Если это задача, а не подгруппа, то возможно была подгруппа, краруя надо пересчитать, поэтому получим ее.
            if (task != null && !task.IsComposite)
            {
                // Percent complete is stored on groups only, so a leaf task starts the roll-up
                // from its parent.
                task = this.GetTask(task.ParentId);
            }

            // Если задача не получилась, то на выходе.
            while (task != null)
            {
                // Рассчитываем длительность подгруппы.
                this.CalcCompositeCompleted(task);

                // Идем дальше по иерархии.
                task = this.GetTask(task.ParentId);
            }
        }

        /// <summary>
        /// Вычисление ветви задач и подгрупп вниз по иерархии.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        public void SolveBranchDown(uint taskId)
        {
            // Проверяем входные параметры.
            if (!this.CheckProjectData())
            {
                return;
            }

            this._scheduleHelper.SetProjectData(this._taskStorge, this._calendarDictionary, this._startVariantDate);

            // Получаем задачу.
            var task = this.GetTask(taskId);
            if (task == null)
            {
                return;
            }

            // Стек задач для вычисления.
            var tasks = new Stack<uint>();

            // Стек групп, которые надо вычислить после всех задач.
            var compositeTask = new Stack<uint>();

            // Depth-first traversal: groups are deferred so their bounds are computed only after
            // all leaf tasks under them.
            tasks.Push(task.Id);
            while (tasks.Any())
            {
                Task calcTask = this.GetTask(tasks.Pop());

                if (calcTask == null)
                {
                    continue;
                }

                if (calcTask.IsComposite)
                {
                    // Если это группа, то запоминаем ее.
                    compositeTask.Push(calcTask.Id);

                    // И засовываем в стэк дочерние задачи.
                    foreach (uint childrenTaskId in calcTask.ChildrenIds)
                    {
                        tasks.Push(childrenTaskId);
                    }

                    continue;
                }

                // Если задача, то вычисляем.
                this.CalcChildTask(ref calcTask);
            }

            // Вычисляем родительские задачи.
            while (compositeTask.Any())
            {
                Task calcTask = this.GetTask(compositeTask.Pop());

                // GetTask is not checked for null here; ids come from groups that were found
                // moments earlier.
                this.CalcParentTask(ref calcTask);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="McGanttSheduleResolver"/> class.
        /// </summary>
        /// <param name="scheduleHelper">Хелпер гант-графика.</param>
        public McGanttSheduleResolver(IMcGanttScheduleHelper scheduleHelper)
        {
            this._scheduleHelper = scheduleHelper;
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Вычисления начала и окончания задачи.
        /// </summary>
        /// <param name="task"> Вычисляемая задача. </param>
        /// <returns> true - границы задачи изменились. </returns>
        private bool CalcChildTask(ref Task task)
        {
            // Получаем зависимости, определяющие границы задачи.
            var dependenceFrom = this._scheduleHelper.GetLimitDependence(task.Id, false, true);
            var dependenceTo = this._scheduleHelper.GetLimitDependence(task.Id, true, true);
            var start = DateTime.MinValue;
            var finish = DateTime.MinValue;

            // A task is scheduled backward from its finish only when it has a finish link and no
            // start link; in every other case it is scheduled forward from the start, with no
            // links falling back to the variant start date.
            if (dependenceTo != null && dependenceFrom == null)
            {
                // Если определена зависимость окончания задачи в датой окончания работы другой задачи и
                // нет зависимости начала.

                // Вычисляем дату окончания работ.
                finish = this._scheduleHelper.CalcLimitDateTime(dependenceTo);

                // A manual task may be pushed later by its links but never pulled earlier than the
                // finish the user set.
                if (task.SchedulingType == TaskSchedulingType.Manual && finish < task.Finish)
                {
                    finish = task.Finish;
                }

                // Only calendar (norma) durations are snapped to working time; astronomical
                // durations run through nights and days off.
                if (Task.IsNormaDurationType(task.DurationType))
                {
                    // Подгоняем окончание работ к окончанию рабочего времени.
                    finish = this._scheduleHelper.AdjustmentFinishDateTime(finish);
                }

                // Вычисляем дату начала работ.
                start = this._scheduleHelper.CalculationStartDateTime(finish, task.Duration, task.DurationType);
            }
            else
            {
                // Если определена зависимость начала задачи в датой начала работы другой задачи и
                // нет зависимости окончания.

                // Вычисляем дату начала работ.
                start = this._scheduleHelper.CalcLimitDateTime(dependenceFrom, this._startVariantDate);

                // Same rule for the start: a manual task keeps its own start unless a link forces
                // it later.
                if (task.SchedulingType == TaskSchedulingType.Manual && start < task.Start)
                {
                    start = task.Start;
                }

                if (Task.IsNormaDurationType(task.DurationType))
                {
                    // Подгоняем начало работ к началу рабочего дня.
                    start = this._scheduleHelper.AdjustmentStartDateTime(start);
                }

                // Вычисляем дату окончания работ.
                finish = this._scheduleHelper.CalculationEndDateTime(start, task.Duration, task.DurationType);
            }

            // Установка границ задачи.
            if ((start != DateTime.MinValue && start != task.Start) || (finish != DateTime.MinValue && finish != task.Finish))
            {
                task.Start = start;
                task.Finish = finish;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Вычисления начала и окончания подгруппы.
        /// </summary>
        /// <param name="task"> Задача, определяющая подгруппу. </param>
        /// <returns> true - границы задачи изменились. </returns>
        private bool CalcParentTask(ref Task task)
        {
            // Подгруппа.
            var start = DateTime.MaxValue;
            var finish = DateTime.MinValue;

            // Ищем границы подгруппы.
            foreach (var childTaskId in task.ChildrenIds)
            {
                var childTask = this.GetTask(childTaskId);
                if (childTask != null)
                {
                    if (childTask.Start < start)
                    {
                        start = childTask.Start;
                    }

                    if (childTask.Finish > finish)
                    {
                        finish = childTask.Finish;
                    }
                }
            }

            var duration = this._scheduleHelper.CalcTaskDuration(start, finish, task.DurationType);

            // The group is updated only when at least one child was found and the bounds or the
            // derived duration differ by more than 0.001.
            if (start != DateTime.MaxValue && finish != DateTime.MinValue && (start != task.Start || finish != task.Finish || Math.Abs(task.Duration - duration) > 0.001))
            {
                task.Start = start;
                task.Finish = finish;
                task.Duration = duration;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Вычисление процента работ подгруппы.
        /// </summary>
        /// <param name="task">Подгруппа, которую надо вычислить.</param>
        /// <returns> true - в целом все получилось, false - баг, что-то не так.</returns>
        private bool CalcCompositeCompleted(Task task)
        {
            // Метод высчитывает выполнение как отношение выполненного кол-ва работы к общему кол-ву работ.
            TimeSpan work = TimeSpan.Zero;
            TimeSpan allWork = TimeSpan.Zero;
            double completedSum = 0;
            int count = 0;
            foreach (uint childTaskId in task.ChildrenIds)
            {
                var childTask = this.GetTask(childTaskId);
                if (childTask == null)
                {
                    // A missing child aborts the roll-up and leaves the group's percent untouched.
                    return false;
                }

                var timeSpanWork = childTask.Finish - childTask.Start;
                work += McCalendarHelper.DoubleHoursToTimeSpan(timeSpanWork.TotalHours * childTask.Completed);

                allWork += timeSpanWork;
                completedSum += childTask.Completed;
                count++;
            }

            // If all children have zero length, allWork is zero, so the plain average of the
            // children's percent complete is used instead.
            task.Completed = allWork.Ticks != 0 ? (double)work.Ticks / allWork.Ticks : count != 0 ? completedSum / count : task.Completed;

            return true;
        }

        /// <summary>
        /// Проверка входных параметров для вычислений графика.
        /// </summary>
        /// <returns> Возвращает true, если все входные параметры корректны. </returns>
        private bool CheckProjectData()
        {
            // DateTime.MinValue for the variant start means the project data was never set.
            if (this._taskStorge == null || this._calendarDictionary == null || this._startVariantDate == DateTime.MinValue || (this._startVariantDate == DateTime.MaxValue && this._scheduleHelper == null))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Вычисление ветви задач и подгрупп.
        /// </summary>
        /// <param name="taskId">Id с которым идет вычисление.</param>
        /// <returns>Коллекция Id задач и подгруп, которые затронуты.</returns>
        private IList<uint> CalcBranch(uint taskId)
        {
            var result = new List<uint>();

            // Guards against adding the same group twice when several changed children share an
            // ancestor.
            var setParent = new HashSet<uint>();

            // Вычисляем границ задачи с которой начинаем вычиление.
            // Стек задач для вычисления.
            var tasks = new Stack<uint>();
            tasks.Push(taskId);

            // Стэк групп, которые надо вычислить после вычисления задач.
            var compositeTask = new Stack<uint>();
            while (tasks.Any())
            {
                var calcTask = this.GetTask(tasks.Pop());

                if (calcTask == null)
                {
                    continue;
                }

                // Only a leaf whose bounds changed propagates: its successors are queued and its
                // ancestors' bounds recomputed.
                if (!calcTask.IsComposite && this.CalcChildTask(ref calcTask))
                {
                    // Если это задача и ее границы изменились, то в стэк зависимых задач.
                    foreach (var to in calcTask.FromDependencies)
                    {
                        tasks.Push(to.To);
                    }

                    // Walks up the hierarchy, stopping at the first group whose bounds did not
                    // change, because ancestors above it cannot change either.
                    for (var parentTask = this.GetTask(calcTask.ParentId); parentTask != null; parentTask = this.GetTask(parentTask.ParentId))
                    {
                        // Рассчитываем иерархию родительских подгрупп.
                        if (!this.CalcParentTask(ref parentTask))
                        {
                            // Если границы родительской подгруппы не изменились, то и дальше все 
                            // можно не вычислять, т.к. выше границы тоже не изменятся.
                            break;
                        }

                        if (!setParent.Contains(parentTask.Id))
                        {
                            setParent.Add(parentTask.Id);

                            // Добавляем в коллекцию изменяемых объектов (задача или подгруппа).
                            result.Add(parentTask.Id);
                        }
                    }
                }

                // Groups themselves are not computed here; their children are queued and the group
                // is recomputed after all tasks.
                if (!calcTask.IsComposite)
                {
                    continue;
                }

                compositeTask.Push(calcTask.Id);
                foreach (uint childrenTaskId in calcTask.ChildrenIds)
                {
                    tasks.Push(childrenTaskId);
                }
            }

            // Вычисляем все подгруппы и добавляем их в результат.
            foreach (var compositeId in compositeTask)
            {
                var item = this.GetTask(compositeId);
                if (item != null && this.CalcParentTask(ref item) && !setParent.Contains(item.Id))
                {
                    setParent.Add(item.Id);
                    result.Add(item.Id);
                }
            }

            // По методу все сработает, если порядок id задач будет соответствовать порядок вычеслений.
            return result;
        }

        #endregion
    }
}
