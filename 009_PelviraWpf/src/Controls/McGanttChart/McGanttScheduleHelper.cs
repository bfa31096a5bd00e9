namespace Pelvira.Wpf.Controls.McGanttChart
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Хелпер графика работ.
    /// </summary>
    public class McGanttScheduleHelper : McGanttScheduleBase, IMcGanttScheduleHelper
    {
        #region Public methods

        /// <summary>
        /// Получение Id головой задачи.
        /// </summary>
        /// <param name="taskId">Id задачи, у которой надо получить головную.</param>
        /// <returns>Id головной задачи.</returns>
        public uint GetTopParenTask(uint taskId)
        {
            // Climbs ParentId links until a task with ParentId 0, which is the top of the
            // hierarchy.
            Task parentTask = this.GetTask(taskId);
            if (parentTask != null && this._taskStorge != null)
            {
                while (parentTask != null && parentTask.ParentId != 0)
                {
                    parentTask = this.GetTask(parentTask.ParentId);
                }

                // Производим очистку хранилища.
                this._taskStorge = null;

                if (parentTask != null)
                {
                    return parentTask.Id;
                }
            }

            // 0 is returned both for an unknown task and when the chain breaks on a missing
            // parent.
            return 0;
        }

        /// <summary>
        /// Проверка существования зависимости между задачами.
        /// </summary>
        /// <param name="fromId">Id, задачи, от которой исходит зависимость. Активная задача.</param>
        /// <param name="toId">Id, задачи, к которой исходит зависимость. От задачи, над которой курсор.</param>
        /// <param name="dependenceType">Создаваемый тип зависимости.</param>
        /// <param name="errorMessage">Сообщение об ошибке.</param>
        /// <returns>Можно ли создать зависимость. true - можно.</returns>
        public bool CheckCreateDependence(uint fromId, uint toId, DependenceType dependenceType, out string errorMessage)
        {
            errorMessage = string.Empty;
            Task activeTask = this.GetTask(fromId);
            Task task = this.GetTask(toId);
            // An unknown id is reported with the same message as a link from a task to itself.
            if (activeTask == null || task == null || activeTask.Id == task.Id)
            {
                errorMessage = McGanttChartResources.McGanttChart_ErrorCreateDependenceSelf;
                return false;
            }

            // Only the shorter of the two lists is scanned; both lists describe the same links, so
            // either finds a duplicate.
            if (activeTask.FromDependencies.Count < task.ToDependencies.Count)
            {
                foreach (Dependence fromDependencie in activeTask.FromDependencies)
                {
                    if (fromDependencie.To == toId)
                    {
                        errorMessage = McGanttChartResources.McGanttChart_ErrorCreateDependence;
                        return false;
                    }
                }
            }
            else
            {
                foreach (Dependence toDependencie in task.ToDependencies)
                {
                    if (toDependencie.From == fromId)
                    {
                        errorMessage = McGanttChartResources.McGanttChart_ErrorCreateDependence;
                        return false;
                    }
                }
            }

            // The arguments are reversed: a path already leading from the target back to the
            // source means the new link would close a cycle.
            if (this.ExtendDependenceExists(task, activeTask))
            {
                errorMessage = McGanttChartResources.McGanttChart_ErrorCreateDependenceCyclic;
                return false;
            }

            // A link between a task and any of its ancestors is refused in either direction.
            if (this.IsParent(activeTask, task) || this.IsParent(task, activeTask))
            {
                errorMessage = McGanttChartResources.McGanttChart_ErrorCreateDependenceSubwork;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверка ошибки расчетов.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        /// <param name="isCheckParent">Проверить родительскую задачу.</param>
        /// <param name="isCheckChild">Проверить дочерние задачи.</param>
        public void CheckSchedulingError(uint taskId, bool isCheckParent, bool isCheckChild)
        {
            var task = this.GetTask(taskId);
            if (task == null)
            {
                return;
            }

            // The task is checked before its children, so a group sees its children's previous
            // error flags, not the ones set below.
            task.IsSchedulingError = this.DetectSchedulingError(task);

            if (isCheckChild && task.IsComposite)
            {
                foreach (var childrenId in task.ChildrenIds)
                {
                    var childrenTask = this.GetTask(childrenId);
                    if (childrenTask == null)
                    {
                        // A missing child stops the whole check, including the parent check
                        // further down.
                        return;
                    }

                    childrenTask.IsSchedulingError = this.DetectSchedulingError(childrenTask);
                }
            }

            if (isCheckParent && task.ParentId != 0)
            {
                var parentTask = this.GetTask(task.ParentId);
                if (parentTask == null)
                {
                    return;
                }

                parentTask.IsSchedulingError = this.DetectSchedulingError(parentTask);
            }
        }

        /// <summary>
        /// Проверка наличия зависимости между задачами.
        /// </summary>
        /// <param name="fromId">Id задчи, от которой выходит зависимость.</param>
        /// <param name="toId">Id, задачи, к которой выходит зависимость.</param>
        /// <param name="isExtend">Расширенная проверка.</param>
        /// <returns>Результат проверки существования зависимости.</returns>
        public bool DependenceExists(uint fromId, uint toId, bool isExtend)
        {
            var fromTask = this.GetTask(fromId);
            var toTask = this.GetTask(toId);
            if (fromTask == null || toTask == null)
            {
                return false;
            }

            // The extended search also treats links through ancestors and direct children of
            // either task as connecting them.
            if (isExtend)
            {
                if (this.ExtendDependenceExists(fromTask, toTask))
                {
                    return true;
                }

                // Если не нашлась зависимость, то заходим в рассширенный поиск.
                var parentTasks = this.GetAllParentsBranch(toTask);
                foreach (var parentTask in parentTasks)
                {
                    if (this.ExtendDependenceExists(fromTask, parentTask))
                    {
                        return true;
                    }
                }

                // Direct children of the target are collected once so they can be checked again
                // against each ancestor of the source.
                var childrens = new List<Task>(toTask.ChildrenIds.Count);

                // Проходим по всем дочерним задачам.
                foreach (var childrenId in toTask.ChildrenIds)
                {
                    var childrenTask = this.GetTask(childrenId);
                    if (childrenTask == null)
                    {
                        continue;
                    }

                    if (this.ExtendDependenceExists(fromTask, childrenTask))
                    {
                        return true;
                    }

                    childrens.Add(childrenTask);
                }

                // Проходим по всем головным задачам.
                foreach (var parentFromTask in this.GetAllParentsBranch(fromTask))
                {
                    foreach (var prTask in parentTasks)
                    {
                        if (this.ExtendDependenceExists(parentFromTask, prTask))
                        {
                            return true;
                        }
                    }

                    if (this.ExtendDependenceExists(parentFromTask, toTask))
                    {
                        return true;
                    }

                    foreach (var childrenTask in childrens)
                    {
                        if (this.ExtendDependenceExists(parentFromTask, childrenTask))
                        {
                            return true;
                        }
                    }
                }

                // Проходим по всем дочерним задачам.
                // Если не нашлась зависимость, то заходим в рассширенный поиск.
                foreach (var childrenId in fromTask.ChildrenIds)
                {
                    var childrenTask = this.GetTask(childrenId);
                    if (childrenTask == null)
                    {
                        continue;
                    }

                    foreach (var parentTask in parentTasks)
                    {
                        if (this.ExtendDependenceExists(childrenTask, parentTask))
                        {
                            return true;
                        }
                    }

                    if (this.ExtendDependenceExists(childrenTask, toTask))
                    {
                        return true;
                    }

                    foreach (var childrenTaskTo in childrens)
                    {
                        if (this.ExtendDependenceExists(childrenTask, childrenTaskTo))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            // The plain search follows only direct link chains, with no hierarchy, and has no
            // visited set, so a cyclic graph would loop.
            return this.DependenceExists(fromTask, toTask);
        }

        /// <summary>
        /// Получение согласующей зависимости.
        /// </summary>
        /// <param name="taskId">Id задачи.</param>
        /// <param name="isFinish">true - только привязки окончания, false - привязки начала.</param>
        /// <param name="isIncludeParentTask">Включать зависимости головных задач.</param>
        /// <returns>Самую поздней зависимости. Null, если нет зависимости.</returns>
        public Dependence GetLimitDependence(uint taskId, bool isFinish, bool isIncludeParentTask)
        {
            Dependence result = null;
            var task = this.GetTask(taskId);
            if (task != null)
            {
                // The task's own latest link of the requested kind is taken first; ancestors can
                // only add start links.
                result = this.GetLimitDependence(task, isFinish);

                if (isIncludeParentTask)
                {
                    // Проходим по всем головным задачам.
                    for (var parentTask = this.GetTask(task.ParentId); parentTask != null; parentTask = this.GetTask(parentTask.ParentId))
                    {
                        // Только зависимости начала головных задач.
                        var limitDependence = this.GetLimitDependence(parentTask, false);
                        // For a finish lookup an ancestor link is used only when the task has none
                        // of its own; for a start lookup the latest start link wins.
                        if (result == null || (!isFinish && limitDependence != null && this.CalcLimitDateTime(result) < this.CalcLimitDateTime(limitDependence)))
                        {
                            result = limitDependence;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Вычисление граничного дата-время задачи для данной зависимости.
        /// </summary>
        /// <param name="dependence">Зависимость задач. Дата-время вычисляется исходя из данной задачи.</param>
        /// <returns>Вычисленное дата-время для зависимости.</returns>
        public DateTime CalcLimitDateTime(Dependence dependence)
        {
            if (dependence == null)
            {
                return DateTime.MinValue;
            }

            var calcTask = this.GetTask(dependence.From);
            if (calcTask == null)
            {
                return DateTime.MinValue;
            }

            switch (dependence.DependenceType)
            {
                // Start-based types measure the lag from the predecessor's start, finish-based
                // types from its finish; whether the result binds a start or a finish is chosen by
                // the caller.
                case DependenceType.StartStart:
                case DependenceType.StartFinish:
                    return this.CalculationEndDateTime(calcTask.Start, dependence.DelayDuration, dependence.DelayDurationUnit);

                case DependenceType.FinishStart:
                case DependenceType.FinishFinish:
                    return this.CalculationEndDateTime(calcTask.Finish, dependence.DelayDuration, dependence.DelayDurationUnit);

                default:
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Вычисление граничного дата-время задачи для данной зависимости.
        /// </summary>
        /// <param name="dependence">Зависимость задач. Дата-время вычисляется исходя из данной задачи.</param>
        /// <param name="startVariantDate">Дата-время начала варианта графика работ.</param>
        /// <returns>Вычисленное дата-время для зависимости.</returns>
        public DateTime CalcLimitDateTime(Dependence dependence, DateTime startVariantDate)
        {
            // The variant start acts as a floor: the result is never earlier than it, even with no
            // link.
            if (startVariantDate == DateTime.MinValue.Date)
            {
                return DateTime.MinValue;
            }

            var dateTimeLimit = startVariantDate;
            var startDateTime = this.CalcLimitDateTime(dependence);
            if (dateTimeLimit < startDateTime)
            {
                dateTimeLimit = startDateTime;
            }

            return dateTimeLimit;
        }

        /// <summary>
        /// Подгонка даты-времени начала к ближайшему рабочему.
        /// </summary>
        /// <param name="startDateTime">Дата-время начала работ.</param>
        /// <returns>Дата-время с учетос подгонки, в случае необходимости.</returns>
        public DateTime AdjustmentStartDateTime(DateTime startDateTime)
        {
            var sourceStartTime = startDateTime.TimeOfDay;
            var startDate = startDateTime.Date;
            var day = this.GetDay(startDate.Date);
            if (day == null)
            {
                return startDateTime;
            }

            // On a working day before its end, a time inside a work period is kept and a time in a
            // break moves to the next period's start.
            if (day.IsWorkingDay && sourceStartTime < day.EndOfWorkingDay)
            {
                if (Day.IsWorkTime(day, sourceStartTime, true, false))
                {
                    return startDateTime;
                }

                // Ищем блок начала рабочего времени.
                foreach (var timePeriod in day.TimePeriods)
                {
                    if (sourceStartTime <= timePeriod.From)
                    {
                        return startDate + timePeriod.From;
                    }
                }
            }
            else
            {
                // Прибавляем день, пока не наткнемся на рабочий.
                Day calcDay;

                // A day off, or a time at or after the end of work, moves to the first working day
                // after it; a day missing from the calendar leaves the input unchanged.
                do
                {
                    startDate = startDate.AddDays(1);
                    calcDay = this.GetDay(startDate.Date);
                    if (calcDay == null)
                    {
                        return startDateTime;
                    }
                }
                while (!calcDay.IsWorkingDay);

                return startDate + calcDay.BeginOfWorkingDay;
            }

            return startDateTime;
        }

        /// <summary>
        /// Подгонка даты-времени окончания к ближайшему рабочему.
        /// </summary>
        /// <param name="finishDateTime">Дата-время окончания работ.</param>
        /// <returns>Дата-время с учетос подгонки, в случае необходимости.</returns>
        public DateTime AdjustmentFinishDateTime(DateTime finishDateTime)
        {
            var sourceDate = finishDateTime.Date;
            var sourceFinishTime = finishDateTime.TimeOfDay;
            var day = this.GetDay(sourceDate.Date);
            if (day == null)
            {
                // A missing calendar day returns midnight of that date, dropping the time of day.
                return sourceDate;
            }

            // Mirror of the start adjustment: a time in a break moves back to the end of the
            // previous period.
            if (day.IsWorkingDay && sourceFinishTime > day.BeginOfWorkingDay)
            {
                if (Day.IsWorkTime(day, sourceFinishTime, false, true))
                {
                    return finishDateTime;
                }

                // Ищем блок окончания рабочего времени.
                foreach (var timePeriod in day.TimePeriods.Reverse())
                {
                    if (sourceFinishTime >= timePeriod.To)
                    {
                        return sourceDate + timePeriod.To;
                    }
                }
            }
            else
            {
                // Вычитаем день, пока не наткнемся на рабочий.
                Day calcDay;

                // Before work or on a day off, the finish moves back to the end of the last
                // earlier working day.
                do
                {
                    sourceDate = sourceDate.AddDays(-1);
                    calcDay = this.GetDay(sourceDate.Date);
                    if (calcDay == null)
                    {
                        return sourceDate;
                    }
                }
                while (!calcDay.IsWorkingDay);

                return sourceDate + calcDay.EndOfWorkingDay;
            }

            return finishDateTime;
        }

        /// <summary>
        /// Расчитывает окончание задачи на основании начала задачи и необходимой длительностью задачи.
        /// </summary>
        /// <param name="startDateTime">Дата-время начала.</param>
        /// <param name="duration">Длительность задачи.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Дата-время окончания.</returns>
        public DateTime CalculationEndDateTime(DateTime startDateTime, double duration, TaskDurationType durationType)
        {
            if (duration <= 0)
            {
                return startDateTime;
            }

            var calculationDateTime = startDateTime;

            // Astronomical durations are plain elapsed time. Example: a duration of 1.5
            // astronomical days adds 36 hours.
            if (!Task.IsNormaDurationType(durationType))
            {
                var timeSpan = McCalendarHelper.DoubleHoursToTimeSpan(McCalendarHelper.AstroDurationToAstroHours(duration, durationType));

                // Прибавляем необходимую длительность.
                calculationDateTime += timeSpan;
            }
            else
            {
                // Длительность в норма - часах.
                var timeSpanAnorma = McCalendarHelper.DoubleHoursToTimeSpan(McCalendarHelper.NormaDurationToNormaHours(this._calendarDictionary, duration, durationType));

                // Norma time is consumed period by period, moving over breaks and across days
                // until nothing is left.
                while (timeSpanAnorma > TimeSpan.Zero)
                {
                    // Выходной по графику считаем рабочим днем.
                    var calcDay = this.GetDay(calculationDateTime.Date);
                    if (calcDay == null)
                    {
                        return calculationDateTime;
                    }

                    // Длительность в конце рабочего дня.
                    var timeSpanEnd = Day.WorkTimeToEndWorkDay(calcDay, calculationDateTime.TimeOfDay);
                    if (timeSpanEnd >= timeSpanAnorma)
                    {
                        var indexTime = Day.IndexOfTimePeriod(calcDay, calculationDateTime.TimeOfDay);
                        for (int i = indexTime; i < calcDay.TimePeriods.Count; i++)
                        {
                            // Длительность в до конца рабочего момента.
                            var timeSpanCurrent = calcDay.TimePeriods[i].To - calculationDateTime.TimeOfDay;
                            if (timeSpanCurrent < timeSpanAnorma)
                            {
                                // Если текущий момент меньше необходиой длительности, то уменьшаем оставшееся время на текущее и ищем дальше.
                                timeSpanAnorma -= timeSpanCurrent;
                                // This reads the next period, so it depends on
                                // WorkTimeToEndWorkDay already confirming the remainder fits
                                // within this day.
                                calculationDateTime = calculationDateTime.Date + calcDay.TimePeriods[i + 1].From;
                            }
                            else
                            {
                                // Если текущий момент больше или равен необходимой длительности, то заканчиваем.
                                calculationDateTime = calculationDateTime.Date + (calculationDateTime.TimeOfDay > calcDay.TimePeriods[i].From ? calculationDateTime.TimeOfDay : calcDay.TimePeriods[i].From) + timeSpanAnorma;
                                timeSpanAnorma = TimeSpan.Zero;
                                break;
                            }
                        }
                    }
                    else
                    {
                        timeSpanAnorma -= timeSpanEnd;

                        // Увеличиваем до начала след. рабочего дня.

                        // День после окончания, т.к. по графику любой может быть рабочим.
                        var nextDate = calculationDateTime.AddDays(1).Date;
                        // Stops before AddDays would pass the last representable date.
                        if (nextDate == DateTime.MaxValue)
                        {
                            // На всякий случай, т.к. нет смысла продвигаться за это кол-во.
                            return calculationDateTime;
                        }

                        var nextDay = this.GetDay(nextDate);
                        if (nextDay == null)
                        {
                            return calculationDateTime;
                        }

                        calculationDateTime = nextDate + nextDay.BeginOfWorkingDay;
                    }
                }
            }

            return calculationDateTime;
        }

        /// <summary>
        /// Расчитывает начало задачи на основании окончания задачи и необходимой длительностью задачи.
        /// </summary>
        /// <param name="endDateTime">Дата-время окончания задачи.</param>
        /// <param name="duration">Длительность задачи.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Дата-время начала задачи.</returns>
        public DateTime CalculationStartDateTime(DateTime endDateTime, double duration, TaskDurationType durationType)
        {
            if (duration <= 0)
            {
                return endDateTime;
            }

            var calculationDateTime = endDateTime;
            if (!Task.IsNormaDurationType(durationType))
            {
                var timeSpan = McCalendarHelper.DoubleHoursToTimeSpan(McCalendarHelper.AstroDurationToAstroHours(duration, durationType));

                // Вычитаем необходимую длительность.
                calculationDateTime -= timeSpan;
            }
            else
            {
                // Длительность в норма - часах.
                var timeSpanAnorma = McCalendarHelper.DoubleHoursToTimeSpan(McCalendarHelper.NormaDurationToNormaHours(this._calendarDictionary, duration, durationType));

                while (timeSpanAnorma > TimeSpan.Zero)
                {
                    // Выходной по графику считаем рабочим днем.
                    var calcDay = this.GetDay(calculationDateTime);
                    if (calcDay == null)
                    {
                        return calculationDateTime;
                    }

                    // Дата-время определеяющие длительность работы в сутках.
                    var timeSpanEnd = calculationDateTime.TimeOfDay == TimePeriod.MinTime ? TimePeriod.MaxTime : calculationDateTime.TimeOfDay;

                    // Длительность от начала рабочего дня.
                    var timeSpanBegin = Day.WorkTimeFromBeginWorkDay(calcDay, timeSpanEnd);
                    if (timeSpanBegin >= timeSpanAnorma)
                    {
                        var indexTime = Day.IndexOfTimePeriod(calcDay, timeSpanEnd);
                        for (var i = indexTime; i >= 0; i--)
                        {
                            // Длительность в до конца рабочего момента.
                            var timeSpanCurrent = timeSpanEnd - calcDay.TimePeriods[i].From;
                            if (timeSpanCurrent < timeSpanAnorma)
                            {
                                // Если текущий момент меньше необходиой длительности, то уменьшаем оставшееся время на текущее и ищем дальше.
                                timeSpanAnorma -= timeSpanCurrent;
                                // The previous period is read, which relies on the day's remaining
                                // work already covering the remainder.
                                calculationDateTime = calculationDateTime.Date + calcDay.TimePeriods[i - 1].To;
                            }
                            else
                            {
                                // Если текущий момент больше или равен необходимой длительности, то заканчиваем.
                                calculationDateTime = calculationDateTime.Date + (i == indexTime && timeSpanEnd < calcDay.TimePeriods[i].To ? timeSpanEnd : calcDay.TimePeriods[i].To) - timeSpanAnorma;
                                timeSpanAnorma = TimeSpan.Zero;
                                break;
                            }
                        }
                    }
                    else
                    {
                        timeSpanAnorma -= timeSpanBegin;

                        // Уменьшаем до окончания пред. рабочего дня.

                        // День перед началом, т.к. по графику любой может быть рабочим.
                        var nextDate = calculationDateTime.AddDays(-1).Date;
                        var nextDay = this.GetDay(nextDate);
                        if (nextDay == null)
                        {
                            return calculationDateTime;
                        }

                        calculationDateTime = nextDate + nextDay.EndOfWorkingDay;
                    }
                }
            }

            return calculationDateTime;
        }

        /// <summary>
        /// Расчет длительности задачи.
        /// </summary>
        /// <param name="startDateTime">Начало задачи.</param>
        /// <param name="finishDateTime">окончание задачи.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Длительность задачи.</returns>
        public double CalcTaskDuration(DateTime startDateTime, DateTime finishDateTime, TaskDurationType durationType)
        {
            var duration = 0.0;
            // A reversed range yields a duration of 0, not a negative value.
            if (startDateTime > finishDateTime)
            {
                return duration;
            }

            if (!Task.IsNormaDurationType(durationType))
            {
                duration = McCalendarHelper.AstroHoursToAstroDuration((finishDateTime - startDateTime).TotalHours, durationType);
            }
            else
            {
                if (this._calendarDictionary == null)
                {
                    return duration;
                }

                var timeCalc = TimeSpan.Zero;
                // Across several days: the rest of the first day, full working hours for every day
                // in between, then the start of the last day.
                if (startDateTime.Date != finishDateTime.Date)
                {
                    // Разница в днях. Учитываем с начала и конца и промежуточные сутки.
                    var startDay = this.GetDay(startDateTime.Date);
                    if (startDay == null)
                    {
                        return duration;
                    }

                    timeCalc = Day.WorkTimeToEndWorkDay(startDay, startDateTime.TimeOfDay);

                    // Прокручиваем все промежуточные сутки.
                    for (DateTime itDate = startDateTime.AddDays(1); itDate < finishDateTime.Date; itDate = itDate.AddDays(1))
                    {
                        var middleDay = this.GetDay(itDate.Date);
                        if (middleDay == null)
                        {
                            return duration;
                        }

                        timeCalc += middleDay.WorkingHours;
                    }

                    var lastDay = this.GetDay(finishDateTime.Date);
                    if (lastDay == null)
                    {
                        return duration;
                    }

                    timeCalc += Day.WorkTimeFromBeginWorkDay(lastDay, finishDateTime.TimeOfDay);
                }
                else
                {
                    // Вычисляем на одних сутках.
                    var day = this.GetDay(startDateTime.Date);
                    if (day == null)
                    {
                        return duration;
                    }

                    timeCalc = Day.WorkTimeInTimePeriod(day, startDateTime.TimeOfDay, finishDateTime.TimeOfDay);
                }

                duration = McCalendarHelper.NormaHoursToNormaDuration(this._calendarDictionary, timeCalc.TotalHours, durationType);
            }

            return duration;
        }

        /// <summary>
        /// Округление длительности до целой.
        /// </summary>
        /// <param name="duration">Округляемая длительность.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Округленная длительность до целой.</returns>
        public double RoundTaskDuration(double duration, TaskDurationType durationType)
        {
            var result = duration;
            if (!Task.IsNormaDurationType(durationType))
            {
                // Astronomical durations are rounded to whole astronomical days. Example: 30 hours
                // equals 1.25 days, rounded to 1 day and returned as 24 hours.
                result = McCalendarHelper.AstroHoursToAstroDuration(McCalendarHelper.AstroDurationToAstroHours(Math.Round(McCalendarHelper.AstroHoursToAstroDuration(McCalendarHelper.AstroDurationToAstroHours(duration, durationType), TaskDurationType.AstroDay)), TaskDurationType.AstroDay), durationType);
            }
            else
            {
                if (this._calendarDictionary != null)
                {
                    var hoursAll = McCalendarHelper.NormaDurationToNormaHours(this._calendarDictionary, duration, durationType);

                    // Округляем до целых норма-дней.
                    var dayAll = Math.Round(McCalendarHelper.NormaHoursToNormaDuration(this._calendarDictionary, hoursAll, TaskDurationType.NormaDay));

                    // Переводим в норма-часы.
                    var hoursCalc = McCalendarHelper.NormaDurationToNormaHours(this._calendarDictionary, dayAll, TaskDurationType.NormaDay);

                    // Переводим в исходны единицы.
                    result = McCalendarHelper.NormaHoursToNormaDuration(this._calendarDictionary, hoursCalc, durationType);
                }
            }

            return result;
        }

        /// <summary>
        /// Получить коллекцию нерабочих дней.
        /// </summary>
        /// <param name="startDateTime">Дата и время начала задачи.</param>
        /// <param name="finishDateTime">Дата и время окончания задачи.</param>
        /// <param name="durationType">Тип образмеривания выполнения задачи.</param>
        /// <returns>Коллекция нерабочих дней.</returns>
        public List<DateTime> GetNonWorkingDays(DateTime startDateTime, DateTime finishDateTime, TaskDurationType durationType)
        {
            var days = new List<DateTime>();

            if (startDateTime > finishDateTime)
            {
                return days;
            }

            if (this._calendarDictionary == null)
            {
                return days;
            }

            if (!Task.IsNormaDurationType(durationType))
            {
                // For astronomical durations every day in the range is returned, since they take
                // no account of days off.
                for (var itDate = startDateTime; itDate <= finishDateTime.Date; itDate = itDate.AddDays(1))
                {
                    days.Add(itDate);
                }
            }
            else
            {
                if (this._calendarDictionary == null)
                {
                    return days;
                }

                for (var itDate = startDateTime; itDate <= finishDateTime.Date; itDate = itDate.AddDays(1))
                {
                    var day = this.GetDay(itDate.Date);
                    if (day == null)
                    {
                        // The scan stops at the first date missing from the calendar, returning
                        // only the days found so far.
                        return days;
                    }

                    if (!day.IsWorkingDay)
                    {
                        days.Add(itDate);
                    }
                }
            }

            return days;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Проверка наличия зависимости между задачами.
        /// </summary>
        /// <param name="from">Активная задача.</param>
        /// <param name="to">Задача над которой находится курсор.</param>
        /// <returns>Зависимость существует. true - есть.</returns>
        private bool DependenceExists(Task from, Task to)
        {
            var task = new Stack<Dependence>(from.FromDependencies);
            while (task.Count > 0)
            {
                // В стэке есть зависимоти, поиск по ним.
                var dependence = task.Pop();
                if (dependence.To == to.Id)
                {
                    // Нашли зависимость.
                    return true;
                }

                var checkTask = this.GetTask(dependence.To);
                if (checkTask != null)
                {
                    // Загружаем в стэк зависимости, для исходщей задачи зависимости.
                    foreach (var item in checkTask.FromDependencies)
                    {
                        task.Push(item);
                    }
                }
            }

            // Не нашли зависимость.
            return false;
        }

        /// <summary>
        /// Проверка наличия расширенной зависимости между задачами.
        /// </summary>
        /// <param name="from">Активная задача.</param>
        /// <param name="to">Задача над которой находится курсор.</param>
        /// <returns>Зависимость существует. true - есть.</returns>
        private bool ExtendDependenceExists(Task from, Task to)
        {
            // Стэк обрабатываемых зависимостей.
            var task = new Stack<Dependence>();

            // Ищем все зависимости дочерних задач контретной задачи.
            foreach (var childrenId in from.ChildrenIds)
            {
                var childrenTask = this.GetTask(childrenId);
                if (childrenTask == null)
                {
                    continue;
                }

                foreach (var item in childrenTask.FromDependencies)
                {
                    task.Push(item);
                }
            }

            // Ищем все зависимости головных задач контретной задачи.
            foreach (var parentTask in this.GetAllParentsBranch(from))
            {
                foreach (var item in parentTask.FromDependencies)
                {
                    task.Push(item);
                }
            }

            // Ищем все зависимости контретной задачи.
            foreach (var item in from.FromDependencies)
            {
                task.Push(item);
            }

            // A visited set keeps cyclic links from being expanded twice, so the search ends.
            var checkDependencies = new HashSet<Dependence>();

            // Стэк обрабатываемых зависимостей.
            while (task.Count > 0)
            {
                // В стэке есть зависимоти.
                var dependence = task.Pop();
                var toTask = this.GetTask(dependence.To);
                if (toTask == null)
                {
                    continue;
                }

                // The link's target must exist; a link to a missing task is skipped even if its id
                // matches.
                if (dependence.To == to.Id)
                {
                    // Нашли зависимость.
                    return true;
                }

                if (!checkDependencies.Contains(dependence))
                {
                    checkDependencies.Add(dependence);

                    // Для зависимой задачи надо перебрать все дочерние задачи, и полученные их зависимости загрузить в стэк.
                    foreach (var childrenId in toTask.ChildrenIds)
                    {
                        var childrenToTask = this.GetTask(childrenId);
                        if (childrenToTask == null)
                        {
                            continue;
                        }

                        foreach (var item in childrenToTask.FromDependencies)
                        {
                            // Reaching a link that leaves the target means the chain already
                            // passes through the target.
                            if (item.From == to.Id)
                            {
                                return true;
                            }

                            if (!checkDependencies.Contains(item))
                            {
                                task.Push(item);
                            }
                        }
                    }

                    // Для зависимой задачи по головным задачам, полученные их зависимости загружаем в стэк.
                    foreach (var parentTask in this.GetAllParentsBranch(toTask))
                    {
                        // Reaching any ancestor of a successor that is the target also counts as a
                        // connection.
                        if (parentTask.Id == to.Id)
                        {
                            return true;
                        }

                        foreach (var item in parentTask.FromDependencies)
                        {
                            if (item.From == to.Id)
                            {
                                return true;
                            }

                            if (!checkDependencies.Contains(item))
                            {
                                task.Push(item);
                            }
                        }
                    }

                    // Загружаем в стэк зависимости, для исходщей задачи зависимости.
                    foreach (var item in toTask.FromDependencies)
                    {
                        if (item.From == to.Id)
                        {
                            return true;
                        }

                        if (!checkDependencies.Contains(item))
                        {
                            task.Push(item);
                        }
                    }
                }
            }

            // Не нашли зависимость.
            return false;
        }

        /// <summary>
        /// Поиск головных задач по определенной ветви.
        /// </summary>
        /// <param name="task">Задача, которая содержит список головных задач.</param>
        /// <returns>Коллекция задач, который имеет связь с входящими задачами.</returns>
        private IList<Task> GetAllParentsBranch(Task task)
        {
            IList<Task> result = new List<Task>();
            if (task != null)
            {
                var parentTask = this.GetTask(task.ParentId);
                while (parentTask != null)
                {
                    result.Add(parentTask);
                    parentTask = this.GetTask(parentTask.ParentId);
                }
            }

            return result;
        }

        /// <summary>
        /// Проверка, что это головная задача.
        /// </summary>
        /// <param name="taskChild">Дочерняя задача.</param>
        /// <param name="parentTask">Головая задача.</param>
        /// <returns>Головная задача. true - да, это головная задача.</returns>
        private bool IsParent(Task taskChild, Task parentTask)
        {
            var check = taskChild;
            while (check != null)
            {
                // Compares against each step's ParentId up the chain, so any ancestor counts, not
                // only the direct parent.
                if (check.ParentId == parentTask.Id)
                {
                    return true;
                }

                check = this.GetTask(check.ParentId);
            }

            return false;
        }

        /// <summary>
        /// Обнаружение ошибки расчетов графика.
        /// </summary>
        /// <param name="task">Проверяаемая задача.</param>
        /// <returns>Наличие ошибки. true - ошибка в расчетах графика.</returns>
        private bool DetectSchedulingError(Task task)
        {
            if (task.IsComposite)
            {
                // A group may not have finish links, because its finish is derived from its
                // children.
                if (task.ToDependencies.FirstOrDefault(item => item.DependenceType == DependenceType.FinishFinish || item.DependenceType == DependenceType.StartFinish) != null)
                {
                    // У подгруппы есть зависимости окончания, это значит ошибка.
                    return true;
                }

                foreach (var childrenId in task.ChildrenIds)
                {
                    var childrenTask = this.GetTask(childrenId);
                    if (childrenTask == null)
                    {
                        return false;
                    }

                    // Если что-то не так в дочерних задачах.
                    if (childrenTask.IsSchedulingError)
                    {
                        return true;
                    }

                    // A group that has links of its own must not contain a child linked from
                    // outside the group.
                    if (task.ToDependencies.Count > 0 && this.CheckExternDependencies(task, childrenTask))
                    {
                        // Проверяем, если наружные зависимости.
                        return true;
                    }
                }
            }
            else
            {
                // Ошибка в следующих случахя:
                // 1) Определены зависимости FinishFinish и StartFinish. Подгруппа определяет завершение,
                // поэтому зависимость окончания одновременно с ней невозможна.
                // 2) Есть зависимость StartStart или FinishStart и нет согласующих зависимостей головной подгруппы.
                // Потому что при их наличии подгруппа начнет смещаться и закрывать задачу.
                var dependenceFromStart = task.ToDependencies.FirstOrDefault(item => item.DependenceType == DependenceType.StartStart || item.DependenceType == DependenceType.FinishStart);
                // A leaf with a finish link is in error if it also has a start link or its parent
                // group has one.
                var parentDependence = this.GetLimitDependence(task.ParentId, false, false);
                var dependenceFromFinish = task.ToDependencies.FirstOrDefault(item => item.DependenceType == DependenceType.StartFinish || item.DependenceType == DependenceType.FinishFinish);
                if ((dependenceFromStart != null || parentDependence != null) && dependenceFromFinish != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Проверка зависимостей дочерней задачи от задач вне подгруппы.
        /// </summary>
        /// <param name="parentTask">Головная задача.</param>
        /// <param name="childTask">Чие зависимости надо проверить.</param>
        /// <returns>Наличие зависимости внутри подгруппы. true - есть.</returns>
        private bool CheckExternDependencies(Task parentTask, Task childTask)
        {
            foreach (var to in childTask.ToDependencies)
            {
                var task = this.GetTask(to.From);
                // IsParent is passed a possibly null predecessor and then returns false, so a link
                // from a missing task counts as external.
                if (!this.IsParent(task, parentTask))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Определение согласующей зависимости.
        /// </summary>
        /// <param name="task">Задача, для которой получить согласующую зависимость.</param>
        /// <param name="isFinish">Только для дат окончания.</param>
        /// <returns>Согласующая зависимость.</returns>
        private Dependence GetLimitDependence(Task task, bool isFinish)
        {
            Dependence[] dependencies;

            if (!isFinish)
            {
                // Только зависимости начала.
                dependencies = task.ToDependencies.Where(item => item.DependenceType == DependenceType.StartStart || item.DependenceType == DependenceType.FinishStart).ToArray();
            }
            else
            {
                // Только зависимости адат окончания.
                dependencies = task.ToDependencies.Where(item => item.DependenceType == DependenceType.StartFinish || item.DependenceType == DependenceType.FinishFinish).ToArray();
            }

            if (!dependencies.Any())
            {
                return null;
            }

            Dependence result = null;
            var resulteDate = DateTime.MinValue;
            foreach (var item in dependencies)
            {
                // У задачи обязательно должна быть фиксированная дата-время.
                // В случване, когда создается зависимость, есть вероятность перепесечния циклических зависмостей.
                var fromTask = this.GetTask(item.From);
                // Predecessors marked with a scheduling error are ignored, keeping links that form
                // a cycle from driving the dates.
                if (fromTask == null || fromTask.IsSchedulingError)
                {
                    continue;
                }

                // The filter above already selects by kind; these checks repeat the same rule.
                if (!isFinish && (item.DependenceType == DependenceType.StartFinish || item.DependenceType == DependenceType.FinishFinish))
                {
                    continue;
                }

                if (isFinish && (item.DependenceType == DependenceType.StartStart || item.DependenceType == DependenceType.FinishStart))
                {
                    continue;
                }

                var limitDateTime = this.CalcLimitDateTime(item);
                // The latest computed limit wins; a limit equal to DateTime.MinValue is never
                // chosen.
                if (limitDateTime > resulteDate)
                {
                    resulteDate = limitDateTime;
                    result = item;
                }
            }

            return result;
        }
        #endregion
    }
}
