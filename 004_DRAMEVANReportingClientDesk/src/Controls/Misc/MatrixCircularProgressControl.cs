namespace DRAMEVAN.Reporting.Client.Desk.Controls.Misc
{
    /// <summary>
    /// Круговой индикатор ожидания окна OverlayWaitingForm: индикатор библиотеки форм
    /// (PELMEDOR.Tools.Client.CoreForms) под именем, которым его называет программа.
    /// </summary>
    public class MatrixCircularProgressControl : PELMEDOR.Tools.Client.CoreForms.Controls.AnimationControls.MatrixCircularProgressControl
    {
    }
}
