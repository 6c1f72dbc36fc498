using System;
using RENMENO.Tools4.Common.Core.Helpers;


namespace RENMENO.Tools4.Common.Core.Data
{
    /// <summary>
    /// Keys that cannot be converted become 0, and 0 counts as empty.
    /// </summary>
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
