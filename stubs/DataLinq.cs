// Replacement for the phone's local database (System.Data.Linq, LINQ to SQL over a .sdf file),
// which can't be had here. "Data Source=isostore:/X.sdf" is the file X.sdf in the application's
// isolated store; a submit writes every row's [Column] storage fields to it as XML, and a new
// context reads them back. A row read stays the same object for the context's life, so edits
// made through it are saved by the next SubmitChanges. There is one writer at a time here, so a
// submit never meets a conflict and ChangeConflicts stays empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using System.Data.Linq.Mapping;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public string Storage { get; set; }
    }
}

namespace System.Data.Linq
{
    public enum RefreshMode
    {
        KeepCurrentValues
    }

    public class ChangeConflictException : Exception
    {
    }

    public sealed class ObjectChangeConflict
    {
        public void Resolve(RefreshMode refreshMode, bool autoResolveDeletes)
        {
        }
    }

    public sealed class ChangeConflictCollection : Collection<ObjectChangeConflict>
    {
    }

    /// <summary>
    /// What a context needs of each of its tables, whatever the row type.
    /// </summary>
    internal interface ITable
    {
        string Name { get; }
        void Load(XElement table);
        XElement Save();
    }

    public sealed class Table<T> : IQueryable<T>, ITable where T : class
    {
        private readonly List<T> m_rows = new List<T>();
        private readonly IQueryable<T> m_query;
        private readonly List<T> m_toInsert = new List<T>();
        private readonly List<T> m_toDelete = new List<T>();
        private readonly FieldInfo[] m_columns;
        private readonly string m_name;

        internal Table()
        {
            // The query reads the live row list, so it sees every later submit.
            m_query = m_rows.AsQueryable();
            var table = typeof(T).GetCustomAttribute<TableAttribute>();
            m_name = table != null && table.Name != null ? table.Name : typeof(T).Name;
            // Only properties are scanned here, and each needs a Storage name, or GetField gets
            // null and throws. LINQ to SQL also maps [Column] fields, and without Storage it maps
            // the property itself.
            m_columns = typeof(T).GetProperties()
                .Select(property => property.GetCustomAttribute<ColumnAttribute>())
                .Where(column => column != null)
                .Select(column => GetField(typeof(T), column.Storage))
                .ToArray();
        }

        string ITable.Name
        {
            get { return m_name; }
        }

        public void InsertOnSubmit(T entity)
        {
            m_toInsert.Add(entity);
        }

        public void DeleteOnSubmit(T entity)
        {
            m_toDelete.Add(entity);
        }

        private static FieldInfo GetField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field;
                }
            }
            throw new InvalidOperationException("No storage field " + name);
        }

        void ITable.Load(XElement table)
        {
            foreach (var row in table.Elements("Row"))
            {
                var entity = (T)Activator.CreateInstance(typeof(T));
                foreach (var column in m_columns)
                {
                    var value = row.Element(column.Name);
                    column.SetValue(entity, value == null ? null : FromText(column.FieldType, value.Value));
                }
                m_rows.Add(entity);
            }
        }

        XElement ITable.Save()
        {
            m_rows.RemoveAll(m_toDelete.Contains);
            m_rows.AddRange(m_toInsert.Where(entity => !m_toDelete.Contains(entity)));
            m_toInsert.Clear();
            m_toDelete.Clear();
            return new XElement("Table", new XAttribute("Name", m_name),
                m_rows.Select(entity => new XElement("Row",
                    m_columns.Select(column => ToElement(column.Name, column.GetValue(entity))))));
        }

        private static XElement ToElement(string name, object value)
        {
            if (value == null)
            {
                return null;
            }
            return new XElement(name, value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static object FromText(Type type, string text)
        {
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression
        {
            get { return m_query.Expression; }
        }

        public IQueryProvider Provider
        {
            get { return m_query.Provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class DataContext : IDisposable
    {
        private const string c_isolatedStorePrefix = "isostore:/";
        private readonly string m_fileName;
        private readonly List<ITable> m_tables = new List<ITable>();
        private readonly ChangeConflictCollection m_changeConflicts = new ChangeConflictCollection();

        public DataContext(string connectionString)
        {
            // Everything after the first '=' is taken as the file name, so a connection string
            // with keys besides Data Source is not split into keys as LINQ to SQL does.
            var source = connectionString.Substring(connectionString.IndexOf('=') + 1).Trim();
            m_fileName = source.StartsWith(c_isolatedStorePrefix) ? source.Substring(c_isolatedStorePrefix.Length) : source;

            // The derived context's Table<T> fields are filled, then given the stored rows.
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    var table = (ITable)Activator.CreateInstance(field.FieldType, true);
                    field.SetValue(this, table);
                    m_tables.Add(table);
                }
            }
            if (DatabaseExists())
            {
                XElement database;
                using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                using (var stream = appStorage.OpenFile(m_fileName, FileMode.Open, FileAccess.Read))
                {
                    database = XElement.Load(stream);
                }
                foreach (var table in m_tables)
                {
                    var stored = database.Elements("Table").FirstOrDefault(element => (string)element.Attribute("Name") == table.Name);
                    if (stored != null)
                    {
                        table.Load(stored);
                    }
                }
            }
        }

        public ChangeConflictCollection ChangeConflicts
        {
            get { return m_changeConflicts; }
        }

        public bool DatabaseExists()
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return appStorage.FileExists(m_fileName);
            }
        }

        public void CreateDatabase()
        {
            if (DatabaseExists())
            {
                throw new InvalidOperationException("Database " + m_fileName + " already exists.");
            }
            SubmitChanges();
        }

        public void SubmitChanges()
        {
            var database = new XElement("Database", m_tables.Select(table => table.Save()));
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = appStorage.OpenFile(m_fileName, FileMode.Create, FileAccess.Write))
            {
                database.Save(stream);
            }
        }

        public void Dispose()
        {
        }
    }
}
