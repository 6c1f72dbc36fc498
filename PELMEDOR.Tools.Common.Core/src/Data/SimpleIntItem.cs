namespace PELMEDOR.Tools.Common.Core.Data {
    /// <summary>
    /// Простой справочник с целочисленным ключем
    /// </summary>
    [System.Serializable]
    public class SimpleIntItem : SimpleItem<int>
    {
        /// <summary>
        /// Пустой конструктор для десериализации
        /// </summary>
        public SimpleIntItem() { }

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="id">Идентификатор элемента</param>
        /// <param name="name">Наименование элемента</param>
        /// <param name="description">Описание элемента</param>
        /// <param name="state">Состояние элемента</param>
        public SimpleIntItem(int id, string name, string description = "", ItemState state = ItemState.Unchanged) {

            Init(id, name, description, state);
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="src">Копируемый справочник</param>
        public SimpleIntItem(SimpleIntItem src) {

            Init(src);
        }

        public override SimpleItem<int> Copy() {

            return new SimpleIntItem(this);
        }

        public override void CopyFrom(SimpleItem<int> src) {

            Init(src);
        }

        /// <summary>
        /// Создает копию элемента справочника
        /// </summary>
        /// <param name="src">Справочник для копирования</param>
        /// <returns>Новый экземпляр справочника</returns>
        public static SimpleIntItem Copy(SimpleIntItem src) {

            // A null source gives null. The != here uses the overloaded operator, which handles
            // null itself. The cast holds only while Copy() returns a SimpleIntItem.
            return src != null ? (SimpleIntItem)src.Copy() : null;
        }

        #region Перегрузки операторов сравнения

        public static bool operator == (SimpleIntItem item1, SimpleIntItem item2)
        {
            // The cast to object compares references. Without it the check would call this
            // operator again and recurse without end. Two nulls are equal, and a null left side
            // never equals a non-null right side.
            if ((object) item1 == null)
                return (object) item2 == null;      // если второй справочник тоже null - значит они равны

            // The value comparison lives in Equals, so the operators and Equals cannot disagree.
            return item1.Equals(item2);
        }

        public static bool operator != (SimpleIntItem item1, SimpleIntItem item2)
        {
            // Defined as the negation of == so the two operators always stay consistent.
            return ! (item1 == item2);
        }

        /// <summary>
        /// Перегрузка получения хэш-кода справочника
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode() {

            // Overridden together with Equals so that equal items hash alike. Change both
            // together.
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
