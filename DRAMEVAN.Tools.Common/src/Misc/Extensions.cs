using System.Linq;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Tools.Common.Misc
{
    /// <summary>
    /// Утилиты
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Возвращает значение, если текущий объект равен null
        /// </summary>
        /// <param name="obj">Текущий объект</param>
        /// <param name="defObject">Возвращаемое значение</param>
        /// <returns></returns>
        public static T NVL<T>(this T obj, T defObject)
        {
            // When T is a non-nullable value type the null comparison is always false, so obj
            // comes back unchanged.
            return obj == null ? defObject : obj;
        }

        /// <summary>
        /// Преобразует объект к указанному типу. <see cref="SafeConvert.ToObject{T}(object)"/>
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="item">Объект</param>
        /// <returns></returns>
        public static T To<T>(this object item)
        {
            // No conversion takes place. The result is default(T) unless item is already a T, so a
            // boxed int asked for as long gives 0.
            return SafeConvert.ToObject<T>(item);
        }

        /// <summary>
        /// Возвращает копию массива байт
        /// </summary>
        /// <param name="item">Массив байт</param>
        /// <returns></returns>
        public static byte[] Copy(this byte[] item)
        {
            // A null source gives null, not an empty array.
            if (item == null) return null;

            var data = new byte[item.Length];
            // The new array has the same length, so the copy never aliases the source.
            item.CopyTo(data, 0);

            return data;
        }

        /// <summary>
        /// Проверяет равенство объекта любому из элементов списка
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="obj">Проверяемый объект</param>
        /// <param name="paramItems">Список </param>
        /// <returns></returns>
        public static bool In<T>(this T obj, params T[] paramItems)
        {
            // Each element is compared with obj.Equals, so obj must not be null when the list has
            // elements. An empty list gives false.
            return paramItems.Any(p => obj.Equals(p));
        }
    }
}
