/*
 * Keeps each piece of a project as one row of a SQLite table, keyed by a fixed name such as
 * ProjectInfo or BillSetting, with the value held as DataContractSerializer XML. InitDaltaFen must
 * run first: it opens the connection that every Read and Write uses and creates the table if it is
 * absent. Each public pair only picks the row name and the type, and the generic Read and Write do
 * the query and the serialization. Saving a piece therefore replaces its whole row rather than
 * merging with what was stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Microsoft.Data.Sqlite;

namespace DALTAFEN
{
    // Reads and writes one DaltaFen file: a SQLite table with one row a part, as DataContract XML.
    public class RWDaltaFen
    {
        /// <summary>
        /// Stays open across calls; each InitDaltaFen disposes the previous connection before
        /// replacing it.
        /// </summary>
        private SqliteConnection m_connection;

        public bool InitDaltaFen(string daltaFenPath, string tempPath)
        {
            // The file is created where absent (a new project); tempPath is not needed here.
            if (m_connection != null)
            {
                m_connection.Dispose();
            }
            // Building the string with the builder keeps a path that holds ';' or '=' as one
            // DataSource value.
            m_connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = daltaFenPath }.ToString());
            try
            {
                m_connection.Open();
                SqliteCommand command = m_connection.CreateCommand();
                // Name as primary key allows one row per piece; IF NOT EXISTS keeps the rows of an
                // existing file.
                command.CommandText = "CREATE TABLE IF NOT EXISTS DaltaFen (Name TEXT PRIMARY KEY, Data TEXT)";
                command.ExecuteNonQuery();
                return true;
            }
            catch (SqliteException)
            {
                // The folder is missing, or the file is no SQLite database.
                return false;
            }
        }

        public void ReadProjectInfo(out ProjectInfo projectInfo)
        {
            // With no row this is new ProjectInfo(), so all four strings are null.
            projectInfo = Read<ProjectInfo>("ProjectInfo");
        }

        public void WriteProjectInfo(ref ProjectInfo projectInfo)
        {
            Write("ProjectInfo", projectInfo);
        }

        public Dictionary<string, List<SettingBill>> ReadBillSetting()
        {
            return Read<Dictionary<string, List<SettingBill>>>("BillSetting");
        }

        public void WriteBillSetting(Dictionary<string, List<SettingBill>> settingBillDic)
        {
            Write("BillSetting", settingBillDic);
        }

        public List<ExternalBill> ReadExternalBill()
        {
            return Read<List<ExternalBill>>("ExternalBill");
        }

        public void WriteExternalBill(List<ExternalBill> externalBillList)
        {
            Write("ExternalBill", externalBillList);
        }

        public List<PartRuleNode> ReadPartRuleLib()
        {
            return Read<List<PartRuleNode>>("PartRuleLib");
        }

        public void WritePartRuleLib(List<PartRuleNode> partRuleNodeList)
        {
            Write("PartRuleLib", partRuleNodeList);
        }

        public List<ModelPartInfo> ReadModelPartInfo()
        {
            return Read<List<ModelPartInfo>>("ModelPartInfo");
        }

        public void WriteModelPartInfo(List<ModelPartInfo> modelPartInfoList)
        {
            Write("ModelPartInfo", modelPartInfoList);
        }

        private T Read<T>(string name) where T : new()
        {
            SqliteCommand command = m_connection.CreateCommand();
            command.CommandText = "SELECT Data FROM DaltaFen WHERE Name = $name";
            command.Parameters.AddWithValue("$name", name);
            // ExecuteScalar gives null when no row matches, and the as cast also turns a DBNull
            // value into null.
            string data = command.ExecuteScalar() as string;
            if (data == null)
            {
                // A part that was never written reads as empty, not null.
                return new T();
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(data)))
            {
                // T must match the type that Write used for this name, since the serializer checks
                // the XML root element against T and throws on a mismatch.
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        private void Write<T>(string name, T part)
        {
            StringBuilder data = new StringBuilder();
            // The writer buffers its output, so data holds the full XML only after this using
            // block disposes it.
            using (XmlWriter writer = XmlWriter.Create(data))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, part);
            }
            SqliteCommand command = m_connection.CreateCommand();
            // Because Name is the key, a second write of the same piece replaces the first row.
            // For example, saving two bills after one leaves one row holding both.
            command.CommandText = "INSERT OR REPLACE INTO DaltaFen (Name, Data) VALUES ($name, $data)";
            command.Parameters.AddWithValue("$name", name);
            command.Parameters.AddWithValue("$data", data.ToString());
            command.ExecuteNonQuery();
        }
    }
}
