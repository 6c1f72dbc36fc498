// Stand-in for Devart.Data.Oracle.OracleException (Devart dotConnect for Oracle, not served here).
// The code only tests exceptions against this type (015/018 System_Extensions.GetMessage).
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
