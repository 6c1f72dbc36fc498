using System;

namespace PELMEDOR.Tools.Common.Core.Data {
    /// <summary>
    /// Простой справочник с идентификатором типа Guid (но не обязательно)
    /// </summary>
    [Serializable]
    public class SimpleGuidItem : SimpleItem<Guid>
    {
        /// <summary>
        /// Пустой конструктор для десериализации
        /// </summary>
        public SimpleGuidItem() { }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="id">Идентификатор элемента</param>
        /// <param name="name">Наименование элемента</param>
        /// <param name="description">Описание элемента</param>
        /// <param name="state">Состояние элемента</param>
        public SimpleGuidItem(Guid id, string name, string description = "", ItemState state = ItemState.Unchanged) {

            Init(id, name, description, state);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="src">Копируемый справочник</param>
        public SimpleGuidItem(SimpleGuidItem src) {

            Init(src);
        }

        public override SimpleItem<Guid> Copy() {

            return new SimpleGuidItem(this);
        }

        public override void CopyFrom(SimpleItem<Guid> src) {

            Init(src);
        }

        /// <summary>
        /// Создает копию элемента справочника
        /// </summary>
        /// <param name="src">Справочник для копирования</param>
        /// <returns>Новый экземпляр справочника</returns>
        public static SimpleGuidItem Copy(SimpleGuidItem src) {

            // Casting to object skips the overloaded operator and tests the reference directly. A
            // null source gives null. The cast holds only while Copy() returns a SimpleGuidItem.
            return (object)src != null ? (SimpleGuidItem)src.Copy() : null;
        }

        #region Перегрузки операторов сравнения

        public static bool operator ==(SimpleGuidItem item1, SimpleGuidItem item2)
        {
            // The object casts keep this check from re-entering the operator, which would recurse
            // without end. Both null counts as equal, and a null left side against a non-null
            // right side as unequal.
            if ((object) item1 == null)
                return (object) item2 == null;      // если второй справочник тоже null - значит они равны

            // Delegating to Equals keeps the operators and Equals in agreement.
            return item1.Equals(item2);
        }

        public static bool operator !=(SimpleGuidItem item1, SimpleGuidItem item2)
        {
            // Written as the negation of == so the pair cannot drift apart.
            return !(item1 == item2);
        }

        /// <summary>
        /// Перегрузка получения хэш-кода справочника
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode() {

            // Paired with Equals so that equal items hash alike. Change the two together.
            return base.GetHashCode();
        }

        /// <summary>
        /// Перегрузка проверки эквивалентности двух справочников не только по типам, а еще и по полям
        /// </summary>
        /// <param name="obj">Справочник для сравнения</param>
        /// <returns>True - эквивалентны, False - не эквивалентны</returns>
        public override bool Equals(object obj) {

            return base.Equals(obj);
        }

        #endregion
    }
}
