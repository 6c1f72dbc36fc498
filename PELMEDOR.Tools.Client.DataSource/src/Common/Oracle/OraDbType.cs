namespace PELMEDOR.Tools.Common.DataSource.Oracle
{
    /// <summary>
    /// Тип параметра Oracle. Int32 и RefCursor - другие имена Integer и Cursor.
    /// </summary>
    public enum OraDbType
    {
        BFile,
        Blob,
        Boolean,
        Char,
        Clob,
        Cursor,
        Date,
        Double,
        Float,
        Integer,
        IntervalDS,
        IntervalYM,
        Long,
        LongRaw,
        NChar,
        NClob,
        Number,
        NVarChar,
        Raw,
        RowId,
        TimeStamp,
        TimeStampLTZ,
        TimeStampTZ,
        VarChar,
        Int32 = Integer,
        RefCursor = Cursor
    }
}
