// Stand-in for the SqlSugar ORM, which NuGet does not serve here. It is written from this
// project's own callers and holds only the members they call; it is not SqlSugar's code. It does
// the real work: the SQL it builds goes to MySqlConnector (DbType.MySql) or to
// System.Data.SqlClient (DbType.SqlServer). Table name = class name, column = property name, both
// quoted for the database (SqlState is a reserved word in MariaDB), and every value goes in as a
// parameter.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using MySqlConnector;

namespace SqlSugar
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DbType
    {
        SqlServer,
        /// <summary>
        /// SqlSugar's own DbType has many more members, such as Oracle, Sqlite and PostgreSQL. This
        /// stub knows only these two, and Open and Quote treat anything but MySql as SQL Server.
        /// </summary>
        MySql
    }

    /// <summary>
    /// 连接配置
    /// </summary>
    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
    }

    /// <summary>
    /// 列特性,IsPrimaryKey标记主键列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        /// <summary>
        /// SqlSugar's SugarColumn also has ColumnName, IsIgnore, IsIdentity and more. Here only
        /// IsPrimaryKey exists, so no property can be renamed or left out.
        /// </summary>
        public bool IsPrimaryKey { get; set; }
    }

    internal enum Command_Kind
    {
        Update,
        Store,
        Delete
    }

    /// <summary>
    /// 数据库入口。每次执行都打开并关闭自己的连接,可在多个线程中同时使用
    /// </summary>
    public class SqlSugarScope
    {
        private readonly ConnectionConfig Config;

        public SqlSugarScope(ConnectionConfig Config)
        {
            this.Config = Config;
            Ado = new AdoProvider(this);
        }

        public AdoProvider Ado { get; }

        public SugarCommand<T> Updateable<T>() => new SugarCommand<T>(this, Command_Kind.Update, null);

        /// <summary>
        /// 按主键存在则更新,否则插入;整个集合在一个事务中,一行失败则全部回滚并抛出
        /// </summary>
        public SugarCommand<T> Storageable<T>(List<T> Rows) => new SugarCommand<T>(this, Command_Kind.Store, Rows);

        public SugarCommand<T> Storageable<T>(T Row) => Storageable(new List<T> { Row });

        public SugarCommand<T> Deleteable<T>() => new SugarCommand<T>(this, Command_Kind.Delete, null);

        /// <summary>
        /// 按主键删除
        /// </summary>
        public SugarCommand<T> Deleteable<T>(List<T> Rows) => new SugarCommand<T>(this, Command_Kind.Delete, Rows);

        public SugarCommand<T> Deleteable<T>(T Row) => Deleteable(new List<T> { Row });

        /// <summary>
        /// 按数据库类型给表名或列名加引号
        /// </summary>
        internal string Quote(string Name) => Config.DbType == DbType.MySql ? $"`{Name}`" : $"[{Name}]";

        internal DbConnection Open()
        {
            DbConnection Connection = Config.DbType == DbType.MySql ? new MySqlConnection(Config.ConnectionString) : (DbConnection)new SqlConnection(Config.ConnectionString);
            try
            {
                Connection.Open();
                return Connection;
            }
            catch
            {
                Connection.Dispose();
                throw;
            }
        }
    }

    /// <summary>
    /// 连接检测
    /// </summary>
    public class AdoProvider
    {
        private readonly SqlSugarScope Scope;

        internal AdoProvider(SqlSugarScope Scope)
        {
            this.Scope = Scope;
        }

        /// <summary>
        /// 连接能打开时为true,否则为false,不抛出异常
        /// </summary>
        public bool IsValidConnection()
        {
            try
            {
                using (Scope.Open())
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// 更新、存储或删除命令。条件写作 列 == 值,以 &amp;&amp; 连接
    /// </summary>
    public class SugarCommand<T>
    {
        private readonly SqlSugarScope Scope;
        private readonly Command_Kind Kind;
        private readonly List<T> Rows;
        private readonly List<KeyValuePair<string, object>> Sets = new List<KeyValuePair<string, object>>();
        private readonly List<KeyValuePair<string, object>> Wheres = new List<KeyValuePair<string, object>>();

        private readonly string Table;

        internal SugarCommand(SqlSugarScope Scope, Command_Kind Kind, List<T> Rows)
        {
            this.Scope = Scope;
            Table = Scope.Quote(typeof(T).Name);
            this.Kind = Kind;
            this.Rows = Rows;
        }

        public SugarCommand<T> SetColumns(Expression<Func<T, bool>> Columns)
        {
            Sets.AddRange(Equalities(Columns.Body));
            return this;
        }

        /// <summary>
        /// Where and SetColumns here accept only it.Column == value joined by &amp;&amp; and throw
        /// NotSupportedException for anything else. SqlSugar translates a far wider range of
        /// expressions, such as &lt;, &gt; and method calls.
        /// </summary>
        public SugarCommand<T> Where(Expression<Func<T, bool>> Condition)
        {
            Wheres.AddRange(Equalities(Condition.Body));
            return this;
        }

        public Task<int> ExecuteCommandAsync() => Task.Run(() => ExecuteCommand());

        /// <summary>
        /// 在一个事务中执行,返回写入或删除的行数
        /// </summary>
        public int ExecuteCommand()
        {
            using (DbConnection Connection = Scope.Open())
            using (DbTransaction Transaction = Connection.BeginTransaction())
            {
                int Count = 0;
                if (Rows == null)
                {
                    Count = Kind == Command_Kind.Update ? Update(Transaction, Sets, Wheres) : Delete(Transaction, Wheres);
                }
                else foreach (T Row in Rows)
                {
                    var Keys = Values(Row, true);
                    if (Kind == Command_Kind.Delete)
                    {
                        Count += Delete(Transaction, Keys);
                    }
                    else if (Convert.ToInt64(Run(Transaction, $"SELECT COUNT(*) FROM {Table} WHERE {Clause(Keys, " AND ", 0)}", Keys, Cmd => Cmd.ExecuteScalar())) > 0)
                    {
                        Count += Update(Transaction, Values(Row, false), Keys);
                    }
                    else
                    {
                        var All = Values(Row, null);
                        Count += Run(Transaction, $"INSERT INTO {Table} ({string.Join(", ", All.Select(Pair => Scope.Quote(Pair.Key)))}) VALUES ({string.Join(", ", All.Select((Pair, i) => "@p" + i))})", All, Cmd => Cmd.ExecuteNonQuery());
                    }
                }
                Transaction.Commit();
                return Count;
            }
        }

        private int Update(DbTransaction Transaction, List<KeyValuePair<string, object>> Columns, List<KeyValuePair<string, object>> Conditions)
        {
            return Run(Transaction, $"UPDATE {Table} SET {Clause(Columns, ", ", 0)} WHERE {Clause(Conditions, " AND ", Columns.Count)}", Columns.Concat(Conditions), Cmd => Cmd.ExecuteNonQuery());
        }

        private int Delete(DbTransaction Transaction, List<KeyValuePair<string, object>> Conditions)
        {
            return Run(Transaction, $"DELETE FROM {Table} WHERE {Clause(Conditions, " AND ", 0)}", Conditions, Cmd => Cmd.ExecuteNonQuery());
        }

        private string Clause(List<KeyValuePair<string, object>> Pairs, string Separator, int First)
        {
            return string.Join(Separator, Pairs.Select((Pair, i) => $"{Scope.Quote(Pair.Key)} = @p{First + i}"));
        }

        /// <summary>
        /// 按顺序以@p0、@p1…传入参数执行一条SQL,执行后释放命令
        /// </summary>
        private static TResult Run<TResult>(DbTransaction Transaction, string Sql, IEnumerable<KeyValuePair<string, object>> Parameters, Func<DbCommand, TResult> Execute)
        {
            using (DbCommand Cmd = Transaction.Connection.CreateCommand())
            {
                Cmd.Transaction = Transaction;
                Cmd.CommandText = Sql;
                foreach (var Pair in Parameters)
                {
                    DbParameter Parameter = Cmd.CreateParameter();
                    Parameter.ParameterName = "@p" + Cmd.Parameters.Count;
                    Parameter.Value = Pair.Value ?? DBNull.Value;
                    Cmd.Parameters.Add(Parameter);
                }
                return Execute(Cmd);
            }
        }

        /// <summary>
        /// 实体的列和值;IsKey为true只取主键列,false只取非主键列,null取全部
        /// </summary>
        private static List<KeyValuePair<string, object>> Values(T Row, bool? IsKey)
        {
            return typeof(T).GetProperties()
                .Where(Property => IsKey == null || (Property.GetCustomAttribute<SugarColumn>()?.IsPrimaryKey == true) == IsKey)
                .Select(Property => new KeyValuePair<string, object>(Property.Name, Property.GetValue(Row)))
                .ToList();
        }

        /// <summary>
        /// 把 it.列 == 值 (以 &amp;&amp; 连接) 拆成列和值;值一侧在此求值
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Equalities(Expression Body)
        {
            if (Body is BinaryExpression Binary && Body.NodeType == ExpressionType.AndAlso)
            {
                return Equalities(Binary.Left).Concat(Equalities(Binary.Right));
            }
            if (Body is BinaryExpression Equal && Body.NodeType == ExpressionType.Equal)
            {
                string Left = Column_Name(Equal.Left);
                string Column = Left ?? Column_Name(Equal.Right) ?? throw new NotSupportedException("条件中没有列: " + Body);
                object Value = Expression.Lambda(Left != null ? Equal.Right : Equal.Left).Compile().DynamicInvoke();
                return new[] { new KeyValuePair<string, object>(Column, Value) };
            }
            throw new NotSupportedException("不支持的条件: " + Body);
        }

        private static string Column_Name(Expression Side)
        {
            while (Side.NodeType == ExpressionType.Convert)
            {
                Side = ((UnaryExpression)Side).Operand;
            }
            return Side is MemberExpression Member && Member.Expression is ParameterExpression ? Member.Member.Name : null;
        }
    }
}
