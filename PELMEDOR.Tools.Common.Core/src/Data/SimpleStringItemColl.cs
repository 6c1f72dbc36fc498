/*
 * Binds the item collection to string keys: raw key values become text through SafeConvert with ""
 * passed as the fallback, and a key counts as empty when IsEmpty reports it so.
 */
using System;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public class SimpleStringItemColl : SimpleItemColl<string, SimpleStringItem>
    {
        protected override string ToKeyValue(object keyValue)
        {
            return SafeConvert.ToString(keyValue, "");
        }

        protected override bool IsEmptyKey(string keyValue)
        {
            return keyValue.IsEmpty();
        }
    }
}
