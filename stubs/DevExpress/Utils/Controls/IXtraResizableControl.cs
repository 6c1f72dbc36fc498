// Stand-in for DevExpress.Utils.Controls (DevExpress WinForms), written from the callers.
using System;
using System.Drawing;

namespace DevExpress.Utils.Controls
{
    /// <summary>A control that tells a layout its size limits and when they change.</summary>
    public interface IXtraResizableControl
    {
        event EventHandler Changed;
        bool IsCaptionVisible { get; }
        Size MinSize { get; }
        Size MaxSize { get; }
    }
}
