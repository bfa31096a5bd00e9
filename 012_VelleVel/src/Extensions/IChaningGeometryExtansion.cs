/*
 * Wraps changes to an IChangingGeometry object so that GeomChanged is set before the change and
 * SetDataChangeFlag is called after it. ChangeGeometry runs any action between those two steps.
 * Both ChangeValue overloads first compare the old and new value and go through SetValue only when
 * they differ. They return true only when the field was actually overwritten.
 */
using System;
using Pelvira;

namespace VelleVel.Extensions
{
    /// <summary>
    /// <see cref="IChangingGeometry"/> расширения
    /// </summary>
    internal static class IChaningGeometryExtansion
    {
        public static void ChangeGeometry(this IChangingGeometry changingGeometry, Action action)
        {
            changingGeometry.GeomChanged = true;
            action();
            changingGeometry.SetDataChangeFlag();
        }

        public static bool ChangeValue(this IChangingGeometry changingGeometry, ref double currentValue, double newValue)
        {
            // Doubles are compared with Util.FEQ instead of ==, so a difference within its default
            // tolerance counts as no change and raises no flags.
            if (Util.FEQ(currentValue, newValue))
            {
                return false;
            }

            SetValue(changingGeometry, ref currentValue, newValue);
            return true;
        }

        public static bool ChangeValue<T>(this IChangingGeometry changingGeometry, ref T currentValue, T newValue)
        {
            // The static object.Equals treats two nulls as equal and handles a null on either
            // side; value types are boxed for the comparison.
            if (Equals(currentValue, newValue))
            {
                return false;
            }

            SetValue(changingGeometry, ref currentValue, newValue);
            return true;
        }

        /// <summary>
        /// Накладывает <paramref name="currentValue"/> значение <paramref name="newValue"/> и устанавливает изменения в объекте 
        /// </summary>
        /// <typeparam name="T">Тип значений</typeparam>
        /// <param name="changingGeometry">Обнавляемый объект</param>
        /// <param name="currentValue">Текущее значение</param>
        /// <param name="newValue">Значение на которое будет обновлено</param>
        private static void SetValue<T>(IChangingGeometry changingGeometry, ref T currentValue, T newValue)
        {
            changingGeometry.GeomChanged = true;
            currentValue = newValue;
            changingGeometry.SetDataChangeFlag();
        }
    }
}
