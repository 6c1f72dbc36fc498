/*
 * Binds the generic item collection to long keys: raw key values are converted through SafeConvert
 * with 0 passed as the fallback, and IsEmptyKey treats 0 as no key.
 */
using System;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public class SimpleLongItemColl : SimpleItemColl<long, SimpleLongItem>
    {
        protected override long ToKeyValue(object keyValue)
        {
            return SafeConvert.ToInt64(keyValue, 0);
        }

        protected override bool IsEmptyKey(long keyValue)
        {
            return keyValue == 0;
        }
    }
}
