using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PELMEDOR.Tools.Server.Core.Service.Misc;

namespace PELMEDOR.Tools.Server.Core.Service
{
    /// <summary>
    /// Сессия пользователя на сервере; ServiceInfo - XML со сведениями о пользователе.
    /// </summary>
    [DataContract]
    public class UserSessionInfo
    {
        [DataMember] public Guid SessionKey { get; set; }
        [DataMember] public string ServiceInfo { get; set; }
    }

    /// <summary>
    /// Транзакция, открытая на сервере; её имя передаётся с каждой командой транзакции.
    /// </summary>
    [DataContract]
    public class TransactionInfo
    {
        [DataMember] public string TransactionName { get; set; }
    }

    /// <summary>
    /// Команда для сервера: сжатый XML команды и двоичные параметры по именам.
    /// </summary>
    [DataContract]
    public class CommandParameters
    {
        public CommandParameters(RawData parameters, Dictionary<string, RawData> blobContent)
        {
            Parameters = parameters;
            BlobContent = blobContent;
        }

        [DataMember] public RawData Parameters { get; set; }
        [DataMember] public Dictionary<string, RawData> BlobContent { get; set; }
    }

    /// <summary>
    /// Результат команды: сжатый XML выходных параметров, сжатый DataSet и двоичные выходные параметры.
    /// </summary>
    [DataContract]
    public class CommandResult
    {
        public CommandResult(RawData outParameters, RawData dataset, Dictionary<string, RawData> outBlobContent)
        {
            OutParameters = outParameters;
            Dataset = dataset;
            OutBlobContent = outBlobContent;
        }

        [DataMember] public RawData OutParameters { get; set; }
        [DataMember] public RawData Dataset { get; set; }
        [DataMember] public Dictionary<string, RawData> OutBlobContent { get; set; }
    }

    /// <summary>
    /// Начало команды: XML команды и описание двоичных данных (BlobInfo), которые затем идут частями.
    /// </summary>
    [DataContract]
    public class CommandInnerParameters
    {
        [DataMember] public RawData Parameters { get; set; }
        [DataMember] public RawData BlobInfo { get; set; }
    }

    /// <summary>
    /// Команда, принятая сервером: её ключ и длина части, которой клиент передаёт данные.
    /// </summary>
    [DataContract]
    public class CommandInfo
    {
        [DataMember] public string CommandKey { get; set; }
        [DataMember] public int AssignedInChunkLength { get; set; }
    }

    /// <summary>
    /// Итог выполнения команды: выходные параметры, описание данных результата (DataSet и Blob по порядку)
    /// и число частей, которыми эти данные забираются.
    /// </summary>
    [DataContract]
    public class CommandInnerResult
    {
        [DataMember] public RawData OutParameters { get; set; }
        [DataMember] public RawData BlobDataSetInfo { get; set; }
        [DataMember] public int ChunkCount { get; set; }
    }

    /// <summary>
    /// Часть данных команды.
    /// </summary>
    [DataContract]
    public class CommandChunkData
    {
        [DataMember] public string CommandKey { get; set; }
        [DataMember] public int ChunkIndex { get; set; }
        [DataMember] public byte[] Chunk { get; set; }
    }

    /// <summary>
    /// Запрос части данных результата команды.
    /// </summary>
    [DataContract]
    public class CommandChunkInfo
    {
        public CommandChunkInfo(string commandKey, int chunkIndex)
        {
            CommandKey = commandKey;
            ChunkIndex = chunkIndex;
        }

        [DataMember] public string CommandKey { get; set; }
        [DataMember] public int ChunkIndex { get; set; }
    }
}
