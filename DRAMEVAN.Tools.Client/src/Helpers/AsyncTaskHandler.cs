/*
 * Callback type for WaitControl's background job and its completion handler, each receiving
 * TaskData.
 */
using System.Windows.Forms;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Controls;
using DRAMEVAN.Tools.Client.Helpers;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;


namespace DRAMEVAN.Tools.Client.Helpers
{
  public delegate void AsyncTaskHandler(TaskData result);
}
