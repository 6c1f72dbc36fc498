/*
 * Icon size options; casting to int gives 0, 1 and 3.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    enum FileIconSize
    {
        Size16 = 0,
        Size32 = 1,
        Size48 = 3
    }
}
