/*
 * Binds the generic item collection to int keys: raw key values from data rows are converted
 * through SafeConvert with 0 passed as the fallback, and IsEmptyKey treats 0 as no key.
 */
using System;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public class SimpleIntItemColl : SimpleItemColl<int, SimpleIntItem>
    {
        protected override int ToKeyValue(object keyValue)
        {
            return SafeConvert.ToInt32(keyValue, 0);
        }

        protected override bool IsEmptyKey(int keyValue)
        {
            return keyValue == 0;
        }
    }
}
