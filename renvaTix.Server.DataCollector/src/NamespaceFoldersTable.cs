namespace renvaTix.Server.DataCollector
{
    using System;
    using Stubs.SqlClient;
    using System.DirectoryServices;

    using talsaTro;
    using talsaTro.ADO;

    /// <summary>
    /// Maps the columns of the NamespaceFolders table.
    /// </summary>
    public class NamespaceFoldersTable : NBaseTableWritable
	{
        /// <summary>
        /// Column names used both for the field mappings below and for building query criteria.
        /// </summary>
        public const string ms_fld_namespacefolders_id = "namespacefolders_id";
        public const string ms_fld_namespacefolders_name = "namespacefolders_name";
        public const string ms_fld_namespacefolders_parentid = "namespacefolders_parentid";
        public const string ms_fld_namespacefolders_islink = "namespacefolders_islink";

        [ColumnAttributes(NamespaceFoldersTable.ms_fld_namespacefolders_id)]
        public int Id;
        [ColumnAttributes(NamespaceFoldersTable.ms_fld_namespacefolders_name)]
        public string FolderName;
        [ColumnAttributes(NamespaceFoldersTable.ms_fld_namespacefolders_parentid)]
        public int ParentId;
        [ColumnAttributes(NamespaceFoldersTable.ms_fld_namespacefolders_islink)]
        public Boolean IsLink;

        /// <summary>
        /// return the name of the table to support static references
        /// </summary>
        public static string TableName { get { return "NamespaceFolders"; } }

        /// <summary>
        /// Contructor sets the internal table name to the name of the table
        /// </summary>
        public NamespaceFoldersTable()
        {
            // Both constructors set the table name, so queries always go to NamespaceFolders.
            this.InternalTableName = TableName;
        }

        /// <summary>
        /// Contructor sets the internal table name to the name of the table and the connection string.
        /// </summary>
        public NamespaceFoldersTable(string strConnectionString)
            : base(strConnectionString)
        {
            this.InternalTableName = TableName;
        }
    }
}
