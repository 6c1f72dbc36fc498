namespace DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer
{
    /// <summary>
    /// Вид полученных обновлений: с ним сервер сообщает, какие данные изменились, а страницы решают, что перечитать.
    /// </summary>
    public enum UpdateType
    {
        All,
        Common,
        System,
        User,
        Template,
        TemplateChild,
        TemplateBlank,
        TemplateParticipant,
        Request,
        Message,
        NormDoc,
        Decision,
        LocalFile,
        StoreFile,
        ServerSetting,
        DocumentsStates,
        UploadResponse,
        ResponseOnly,
        ServerRelated,
        StorageFilesChanged
    }
}
