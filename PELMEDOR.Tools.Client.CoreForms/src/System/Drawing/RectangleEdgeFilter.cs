using System;

namespace System.Drawing
{
    //---------------------------------------------------------------------------

    /// <summary>
    /// Фильтр углов скругления из прямоугольника
    /// </summary>
    [Flags]
    public enum RectangleEdgeFilter
    {
        //! Без скруглений
        None = 0,

        //! Левый верхний угол
        TopLeft = 1,

        //! Правый верхний угол
        TopRight = 2,

        //! Левый нижний
        BottomLeft = 4,

        //! Нижний правый
        BottomRight = 8,

        //! Все
        All = TopLeft | TopRight | BottomLeft | BottomRight,
    }

    //---------------------------------------------------------------------------
}
