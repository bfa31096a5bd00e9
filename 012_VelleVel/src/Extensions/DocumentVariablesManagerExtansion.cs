using Pelvira.DatabaseServices.DocumentVariables;
using System;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;

namespace VelleVel.Extensions
{
    /// <summary>
    /// Binds a feature's numeric value to a document variable. The variable is created on first
    /// use, and its expression is kept in step with the value afterwards.
    /// </summary>
    public static class DocumentVariablesManagerExtansion
    {
        /// <summary>
        /// Обновляет переменную в менеджере переменных, если того требуют условия
        /// </summary>
        /// <param name="dvm">Менеджер переменных</param>
        /// <param name="IdHostFeature">Id объекта, который создал переменную</param>
        /// <param name="varID">Id переменной</param>
        /// <param name="value">Значение переменной</param>
        /// <param name="type">Тип переменной (по умолчанию и лучшей игнорируется!)</param>
        /// <param name="defaultName">Стандартное имя для переменной (будет аргументом резерва)</param>
        /// <returns></returns>
        public static bool OnUpdateVariable(
            this DocumentVariablesManager dvm,
            McObjectId IdHostFeature,
            ref McObjectId varID,
            double value,
            double minValue,
            double maxValue,
            VariableValueType type,
            string defaultName)
        {
            McObjectId IdHostDoc = dvm.IdHostDoc;

            McDocument doc = IdHostDoc.GetObjectOfType<McDocument>();
            if (doc == null)
                return false;

            // Lookup and creation use the absolute id. The parent is set with the id exactly as
            // passed in.
            McObjectId IdRealFeature = doc.GetAbsoluteId(IdHostFeature);

            //Если переменная пустая, то проверяем,
            //создалась ли она, по текущему расположению объекта
            if (varID.IsEmpty)
            {
                // An empty id means none was ever stored, so a variable already owned by the
                // feature is searched for before a new one is made.
                varID = dvm.FindNumericVariable(IdRealFeature, ChangePathType.CURENT_PATH, ChangeMethodType.CHANGE_GET);
            }

            //Если переменная пуста, то создаем новую именованную переменную по умолчанию.
            //Это нужно для того, чтобы первые созданные переменные имели имя и нормально
            //распознавались ими. Если переменная была до этого, то мы с ней дальше работаем
            //как со старой
            bool success = true;
            // A null id (nothing found) and an id to an erased variable both lead to a fresh
            // variable. A deleted variable is recreated, not written to.
            if (varID.IsNull || ((McDbObject)varID.GetObject(OpenMode.ForRead)).IsErased)
            {
                // The name and the expression both start as the value's text, formatted with the
                // current culture.
                varID = dvm.AddVariable(IdRealFeature, value.ToString(), value.ToString(), type);

                DocumentVariable var = varID.GetObjectOfType<DocumentVariable>();
                // Min and max limits are applied only to LENGTH variables. Other types get none,
                // even though limits are passed in.
                if (var != null && type == VariableValueType.LENGTH)
                    var.SetVariableValueConstraints(minValue, maxValue);

                // The result only reflects naming a new variable; the update branch always returns
                // true.
                success = dvm.SetVariableName(varID, defaultName);
            }
            else
            {
                //Если переменная не пустая, то ей нужно обновить значения
                string valueString;
                if (dvm.GetVariableExpression(varID, out valueString))
                {
                    double oldValue;

                    // An expression that does not parse as a number, such as a formula "d1*2", is
                    // left untouched, so the user's formula is kept.
                    if (Double.TryParse(valueString, out oldValue))
                    {
                        if (!Util.FEQ(oldValue, value))
                        {
                            dvm.SetVariableExpression(varID, value.ToString());
                        }
                    }
                }

                // If this feature cannot become the parent, the variable is given the default
                // parent instead of being left without one.
                if (!dvm.SetVariableParent(varID, IdHostFeature))
                {
                    dvm.SetDefaultVariableParent(varID);
                }
            }
            return success;
        }

        /// <summary>
        /// Обновляет переменную в менеджере переменных, если того требуют условия
        /// </summary>
        /// <param name="dvm">Менеджер переменных</param>
        /// <param name="IdHostFeature">Id объекта, который создал переменную</param>
        /// <param name="varID">Id переменной</param>
        /// <param name="value">Значение переменной</param>
        /// <param name="type">Тип переменной (по умолчанию и лучшей игнорируется!)</param>
        /// <param name="defaultName">Стандартное имя для переменной (будет аргументом резерва)</param>
        /// <returns></returns>
        public static bool OnUpdateVariable(
            this DocumentVariablesManager dvm,
            McObjectId IdHostFeature,
            ref McObjectId varID,
            double value,
            VariableValueType type,
            string defaultName)
        {
            McObjectId IdHostDoc = dvm.IdHostDoc;

            McDocument doc = IdHostDoc.GetObjectOfType<McDocument>();
            if (doc == null)
                return false;

            McObjectId IdRealFeature = doc.GetAbsoluteId(IdHostFeature);

            //Если переменная пустая, то проверяем,
            //создалась ли она, по текущему расположению объекта
            if (varID.IsEmpty)
            {
                varID = dvm.FindNumericVariable(IdRealFeature, ChangePathType.CURENT_PATH, ChangeMethodType.DONT_CHANGE);
            }

            //Если переменная пуста, то создаем новую именованную переменную по умолчанию.
            //Это нужно для того, чтобы первые созданные переменные имели имя и нормально
            //распознавались ими. Если переменная была до этого, то мы с ней дальше работаем
            //как со старой
            bool success = true;
            if (varID.IsNull || ((McDbObject)varID.GetObject(OpenMode.ForRead)).IsErased)
            {
                varID = dvm.AddVariable(IdRealFeature, value.ToString(), value.ToString(), type);
                // Unlike the overload with limits, no range is set, and the name is set with the
                // extra true flag.
                success = dvm.SetVariableName(varID, defaultName, true);
            }
            else
            {
                //Если переменная не пустая, то ей нужно обновить значения
                string valueString;
                if (dvm.GetVariableExpression(varID, out valueString))
                {
                    double oldValue;

                    if (Double.TryParse(valueString, out oldValue))
                    {
                        if (!Util.FEQ(oldValue, value))
                        {
                            dvm.SetVariableExpression(varID, value.ToString());
                        }
                    }
                }

                if (!dvm.SetVariableParent(varID, IdHostFeature))
                {
                    dvm.SetDefaultVariableParent(varID);
                }
            }
            return success;
        }
    }
}
