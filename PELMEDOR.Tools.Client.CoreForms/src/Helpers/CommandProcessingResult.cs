/*
 * Defines three named outcomes for processing a command.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    public enum CommandProcessingResult
    {
        /// <summary>
        /// Value zero, so an unassigned result defaults to this member.
        /// </summary>
        NotProcessed,
        Processed,
        CancelProcessing,
    }
}
