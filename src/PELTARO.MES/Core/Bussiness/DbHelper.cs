/*
 * Runs PostgreSQL commands for the business classes, opening a connection from the DMS connection
 * string for each call and disposing it on return. SQL uses positional parameters @p0, @p1… bound
 * from an args array. InsertStatement and UpdateStatement build such text from a model's public
 * properties, so property names must be column names. Query upper-cases result column names, and
 * ExecuteTransaction runs built statements together on one connection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;
using Npgsql;
using NpgsqlTypes;

namespace PELTARO.MES.Core.Bussiness
{
    /// <summary>
    /// PostgreSQL数据库访问帮助类（参数按位置命名为@p0、@p1…）
    /// </summary>
    internal static class DbHelper
    {
        /// <summary>
        /// 执行查询，返回列名为大写的数据表
        /// </summary>
        public static DataTable Query(string sql, params object[] args)
        {
            DataTable dt = new DataTable();
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = CreateCommand(conn, sql, args))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
            {
                adapter.Fill(dt);
            }
            // Renaming after Fill makes every column, aliases included, readable in upper case,
            // e.g. create_user_name as CREATE_USER_NAME.
            foreach (DataColumn column in dt.Columns)
            {
                column.ColumnName = column.ColumnName.ToUpper();
            }
            return dt;
        }

        /// <summary>
        /// 执行一条语句，返回受影响的行数
        /// </summary>
        public static int Execute(string sql, params object[] args)
        {
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = CreateCommand(conn, sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 在一个事务中执行多条语句，数据库报错时回滚并返回false
        /// </summary>
        public static bool ExecuteTransaction(IEnumerable<(string Sql, object[] Args)> statements)
        {
            // Statements run in list order. A PostgresException rolls back all earlier ones and
            // gives false; other exceptions propagate, and disposal rolls back the uncommitted
            // transaction. An empty list commits and gives true.
            using (NpgsqlConnection conn = Open())
            using (NpgsqlTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    foreach (var statement in statements)
                    {
                        using (NpgsqlCommand cmd = CreateCommand(conn, statement.Sql, statement.Args))
                        {
                            cmd.Transaction = tran;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                    return true;
                }
                catch (PostgresException)
                {
                    tran.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// 按实体的公共属性（列名即属性名）生成INSERT语句
        /// </summary>
        public static (string Sql, object[] Args) InsertStatement(object model, string table)
        {
            // Names and values come from the same array, so the i-th property binds to @pi:
            // properties A and B give 'insert into t (A, B) values (@p0, @p1)'. Null properties
            // are sent as NULL.
            PropertyInfo[] properties = model.GetType().GetProperties();
            string sql = "insert into " + table + " (" + string.Join(", ", properties.Select(p => p.Name))
                + ") values (" + string.Join(", ", properties.Select((p, i) => "@p" + i)) + ")";
            return (sql, properties.Select(p => p.GetValue(model)).ToArray());
        }

        /// <summary>
        /// 按实体的公共属性生成以主键为条件、更新其余全部列的UPDATE语句
        /// </summary>
        public static (string Sql, object[] Args) UpdateStatement(object model, string table, string key)
        {
            // The key is left out of SET and bound last: OBJECT_ID, NAME and SEQ with key
            // OBJECT_ID give 'set NAME = @p0, SEQ = @p1 where OBJECT_ID = @p2'. A key that is not
            // a property makes GetProperty return null and the call throw.
            PropertyInfo[] properties = model.GetType().GetProperties().Where(p => p.Name != key).ToArray();
            string sql = "update " + table + " set " + string.Join(", ", properties.Select((p, i) => p.Name + " = @p" + i))
                + " where " + key + " = @p" + properties.Length;
            object[] args = properties.Select(p => p.GetValue(model))
                .Concat(new[] { model.GetType().GetProperty(key).GetValue(model) }).ToArray();
            return (sql, args);
        }

        /// <summary>
        /// 将数据行转换为实体（列名不区分大小写，DBNull转为null）
        /// </summary>
        public static T ToModel<T>(DataRow row) where T : new()
        {
            T model = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                // Missing columns and NULL values leave the property at its default. Values
                // convert to a nullable's underlying type, and a value that cannot convert throws.
                if (row.Table.Columns.Contains(property.Name) && row[property.Name] != DBNull.Value)
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(model, Convert.ChangeType(row[property.Name], type));
                }
            }
            return model;
        }

        /// <summary>
        /// 将数据表转换为实体列表
        /// </summary>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            return dt.Rows.Cast<DataRow>().Select(ToModel<T>).ToList();
        }

        private static NpgsqlConnection Open()
        {
            // A missing DMS entry makes the indexer return null, and this line then throws.
            NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DMS"].ConnectionString);
            conn.Open();
            return conn;
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection conn, string sql, object[] args)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                // null becomes DBNull so SQL NULL is sent, and DateTime is sent as timestamp
                // without time zone.
                NpgsqlParameter parameter = new NpgsqlParameter("p" + i, args[i] ?? DBNull.Value);
                if (args[i] is DateTime)
                {
                    parameter.NpgsqlDbType = NpgsqlDbType.Timestamp;
                }
                cmd.Parameters.Add(parameter);
            }
            return cmd;
        }
    }
}
