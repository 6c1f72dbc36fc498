// Stand-in for DevExpress.XtraEditors.ViewInfo (DevExpress WinForms), written from the callers:
// a view info tells its control which painters to use.
using System;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseStyleControlViewInfo
    {
        public BaseStyleControlViewInfo(BaseStyleControl owner) { OwnerControl = owner; }
        public BaseStyleControl OwnerControl { get; }
        public UserLookAndFeel LookAndFeel => OwnerControl.LookAndFeel;
        public Rectangle Bounds => OwnerControl.ClientRectangle;

        /// <summary>The painter of the control's border: none for NoBorder, else a one-pixel line.</summary>
        public virtual BorderPainter BorderPainter
            => OwnerControl.BorderStyle == BorderStyles.NoBorder ? new EmptyBorderPainter() : new BorderPainter();
    }

    public class LabelControlViewInfo : BaseStyleControlViewInfo
    {
        public LabelControlViewInfo(BaseStyleControl owner) : base(owner) { }

        /// <summary>A label has no border unless one is asked for.</summary>
        public override BorderPainter BorderPainter
            => OwnerControl.BorderStyle == BorderStyles.NoBorder || OwnerControl.BorderStyle == BorderStyles.Default ? new EmptyBorderPainter() : new BorderPainter();
    }
}
