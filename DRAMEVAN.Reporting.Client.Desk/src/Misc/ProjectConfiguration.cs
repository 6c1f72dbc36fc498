namespace DRAMEVAN.Reporting.Client.Desk.Misc
{
    /// <summary>
    /// Доступные конфигурации проектов.
    /// </summary>
    public enum ProjectConfiguration
    {
        /// <summary>
        /// ESIA takes the next value, 1, PELDERIA 2.
        /// </summary>
        FAS = 0, ESIA, PELDERIA
    }

}
