// Stand-in for Devart.Data.Oracle.OracleException (Devart dotConnect for Oracle, not served here).
// The code only tests exceptions against this type (System_Extensions.GetMessage of PELMEDOR.Tools.Client.DataSource
// and RENMENO.Tools4.Client).
using System.Data.Common;

namespace Devart.Data.Oracle
{
    public class OracleException : DbException
    {
        public OracleException(string message)
            : base(message)
        {
        }
    }
}
