/*
 * Three button data kinds, with implicit values 0, 1 and 2.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    enum ResponseButtonDataType
    {
        NewResponse,
        NewMultipleResponse,
        Response
    }
}
