namespace PELMEDOR.Tools.Common.Core.Data {
    /// <summary>
    /// Простой справочник с длинным целочисленным ключем
    /// </summary>
    [System.Serializable]
    public class SimpleLongItem : SimpleItem<long> {
        /// <summary>
        /// Пустой конструктор для десериализации
        /// </summary>
        public SimpleLongItem() { }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="id">Идентификатор элемента</param>
        /// <param name="name">Наименование элемента</param>
        /// <param name="description">Описание элемента</param>
        /// <param name="state">Состояние элемента</param>
        public SimpleLongItem(long id, string name, string description = "", ItemState state = ItemState.Unchanged) {

            Init(id, name, description, state);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="src">Копируемый справочник</param>
        public SimpleLongItem(SimpleLongItem src) {

            Init(src);
        }

        public override SimpleItem<long> Copy() {

            return new SimpleLongItem(this);
        }

        public override void CopyFrom(SimpleItem<long> src) {

            Init(src);
        }

        /// <summary>
        /// Создает копию элемента справочника
        /// </summary>
        /// <param name="src">Справочник для копирования</param>
        /// <returns>Новый экземпляр справочника</returns>
        public static SimpleLongItem Copy(SimpleLongItem src) {

            // A null source gives null. The != goes through the overloaded operator, which copes
            // with null. The cast relies on Copy() returning a SimpleLongItem.
            return src != null ? (SimpleLongItem)src.Copy() : null;
        }

        #region Перегрузки операторов сравнения

        public static bool operator == (SimpleLongItem item1, SimpleLongItem item2)
        {
            // The object casts compare references. Leaving them out would make this line call the
            // operator again, recursing without end. Two nulls are equal, and a null left side
            // never equals a non-null right side.
            if ((object) item1 == null)
                return (object) item2 == null;      // если второй справочник тоже null - значит они равны

            // Value comparison is left to Equals, so the operators always match it.
            return item1.Equals(item2);
        }

        public static bool operator != (SimpleLongItem item1, SimpleLongItem item2)
        {
            // The negation of == keeps both operators consistent.
            return ! (item1 == item2);
        }

        /// <summary>
        /// Перегрузка получения хэш-кода справочника
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode() {

            // Kept beside Equals so that equal items produce equal hashes.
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
