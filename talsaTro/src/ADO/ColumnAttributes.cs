namespace talsaTro.ADO
{
    /// <summary>
    /// Marks a public field with a database column it maps to. Repeating the attribute maps one
    /// field to several columns, each read and written in turn.
    /// </summary>
    [System.AttributeUsage(
    System.AttributeTargets.Field,
    AllowMultiple = true)
    ]
    /// <summary>
    /// Summary description for ColumnAttributes.
    /// </summary>
    public class ColumnAttributes : System.Attribute
    {
        /// <summary>
        /// The name of DataBaseColumn
        /// </summary>
        public string ColumnName = "";
        /// <summary>
        /// The only constructor needs column name
        /// </summary>
        /// <param name="DataBaseColumnName"></param>
        public ColumnAttributes(string DataBaseColumnName)
        {
            ColumnName = DataBaseColumnName;
        }
    }
}
