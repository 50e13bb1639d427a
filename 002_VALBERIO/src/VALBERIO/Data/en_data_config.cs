namespace VALBERIO.Data
{
    /// <summary>
    /// The data handler's resource strings: the configuration token it accepts and its messages.
    /// </summary>
    public static class en_data_config
    {
        public const string xml_file = "en_data_config.xml";
        public const string file_load_fault = "The data configuration could not be loaded.";
        public const string row_not_selected = "-";
    }

    /// <summary>
    /// The data handler's query strings; the queries are built by the database classes.
    /// </summary>
    public static class en_queries_sql
    {
    }
}
