// Stand-in for an EF6 provider for MariaDB, which no package serves: the provider manifest (INT and
// LONGTEXT) and a SQL writer for just the command trees that the plug-in's queries and saves produce
// (scan, filter with =, AND, OR, NOT, IS NULL, limit, projection; INSERT returning the key, UPDATE,
// DELETE). The connections and commands are MySqlConnector's; every value goes in as a parameter.
using System;
using System.Data.Common;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using MySqlConnector;

namespace Stubs
{
    public sealed class MariaDbProviderServices : DbProviderServices
    {
        public static readonly MariaDbProviderServices Instance = new MariaDbProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The connection is never read: every connection gets this one fixed token, and
            // GetDbProviderManifest below ignores the token it is given and returns the same
            // two-type manifest.
            return "MariaDB";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new MariaDbProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new MySqlCommand();
            foreach (var parameter in commandTree.Parameters)
            {
                command.Parameters.Add(new MySqlParameter(parameter.Key, null));
            }
            command.CommandText = new MariaDbSqlWriter(command).Write(commandTree);
            return CreateCommandDefinition(command);
        }
    }

    sealed class MariaDbProviderManifest : DbXmlEnabledProviderManifest
    {
        const string Manifest =
            "<ProviderManifest Namespace=\"MariaDB\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"int\" PrimitiveTypeKind=\"Int32\" />" +
            "<Type Name=\"longtext\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength DefaultValue=\"2147483647\" Constant=\"true\" /><Unicode DefaultValue=\"true\" Constant=\"true\" /><FixedLength DefaultValue=\"false\" Constant=\"true\" />" +
            "</FacetDescriptions></Type></Types></ProviderManifest>";

        public MariaDbProviderManifest()
            : base(XmlReader.Create(new StringReader(Manifest)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var edmType = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            return edmType.PrimitiveTypeKind == PrimitiveTypeKind.String
                ? TypeUsage.CreateStringTypeUsage(edmType, true, false)
                : TypeUsage.CreateDefaultTypeUsage(edmType);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            // Only Int32 and String map to store types. Any other EDM kind, such as DateTime or
            // Boolean, throws ProviderIncompatibleException instead of getting a column type.
            switch (((PrimitiveType)edmType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int32:
                    return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["int"]);
                case PrimitiveTypeKind.String:
                    return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["longtext"]);
                default:
                    throw new ProviderIncompatibleException("No MariaDB type for " + edmType.EdmType.Name);
            }
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // No store schema or mapping information is served, and every informationType throws.
            throw new ProviderIncompatibleException("No " + informationType + " for MariaDB");
        }
    }

    /// <summary>Writes a command tree as MariaDB SQL, adding its constants to the command as parameters.</summary>
    sealed class MariaDbSqlWriter
    {
        readonly MySqlCommand _command;
        string _target;

        public MariaDbSqlWriter(MySqlCommand command)
        {
            _command = command;
        }

        public string Write(DbCommandTree tree)
        {
            var query = tree as DbQueryCommandTree;
            if (query != null)
            {
                return "SELECT * FROM " + Relation(query.Query) + " AS `Result`";
            }
            var modification = (DbModificationCommandTree)tree;
            _target = modification.Target.VariableName;
            var table = Relation(modification.Target.Expression);
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                var clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                var sql = "INSERT INTO " + table + " (" + string.Join(", ", clauses.Select(c => Sql(c.Property))) +
                    ") VALUES (" + string.Join(", ", clauses.Select(c => Sql(c.Value))) + ")";
                if (insert.Returning == null) return sql;
                var key = ((DbScanExpression)insert.Target.Expression).Target.ElementType.KeyMembers.Single().Name;
                return sql + "; SELECT " + Columns((DbNewInstanceExpression)insert.Returning) + " FROM " + table +
                    " WHERE row_count() > 0 AND " + Name(key) + " = last_insert_id()";
            }
            var update = tree as DbUpdateCommandTree;
            if (update != null)
            {
                return "UPDATE " + table + " SET " +
                    string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Sql(c.Property) + " = " + Sql(c.Value))) +
                    " WHERE " + Sql(update.Predicate);
            }
            return "DELETE FROM " + table + " WHERE " + Sql(((DbDeleteCommandTree)tree).Predicate);
        }

        /// <summary>A table, or a derived table in parentheses.</summary>
        string Relation(DbExpression e)
        {
            var scan = e as DbScanExpression;
            if (scan != null)
            {
                return Name(scan.Target.Table ?? scan.Target.Name);
            }
            var filter = e as DbFilterExpression;
            if (filter != null)
            {
                return "(SELECT * FROM " + Relation(filter.Input.Expression) + " AS " + Name(filter.Input.VariableName) +
                    " WHERE " + Sql(filter.Predicate) + ")";
            }
            var project = e as DbProjectExpression;
            if (project != null)
            {
                return "(SELECT " + Columns((DbNewInstanceExpression)project.Projection) + " FROM " +
                    Relation(project.Input.Expression) + " AS " + Name(project.Input.VariableName) + ")";
            }
            var limit = e as DbLimitExpression;
            if (limit != null)
            {
                return "(SELECT * FROM " + Relation(limit.Argument) + " AS `Limited` LIMIT " + Sql(limit.Limit) + ")";
            }
            // Only scan, filter, projection and limit become SQL. Sorting, joins, grouping and
            // other relational expressions throw NotSupportedException.
            throw new NotSupportedException("MariaDB stand-in: no SQL for " + e.ExpressionKind);
        }

        string Columns(DbNewInstanceExpression row)
        {
            var names = ((RowType)row.ResultType.EdmType).Properties.Select(p => p.Name).ToList();
            return string.Join(", ", row.Arguments.Select((a, i) => Sql(a) + " AS " + Name(names[i])));
        }

        string Sql(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Property:
                    var property = (DbPropertyExpression)e;
                    var variable = ((DbVariableReferenceExpression)property.Instance).VariableName;
                    return (variable == _target ? "" : Name(variable) + ".") + Name(property.Property.Name);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Constant:
                    // Constants are named from the command's current parameter count, and the
                    // tree's own parameters were added first. With two tree parameters, the first
                    // constant becomes @c2 and the next @c3.
                    var name = "c" + _command.Parameters.Count;
                    _command.Parameters.Add(new MySqlParameter(name, ((DbConstantExpression)e).Value));
                    return "@" + name;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.And:
                    return Binary((DbBinaryExpression)e, "AND");
                case DbExpressionKind.Or:
                    return Binary((DbBinaryExpression)e, "OR");
                case DbExpressionKind.Equals:
                    return Binary((DbBinaryExpression)e, "=");
                case DbExpressionKind.NotEquals:
                    return Binary((DbBinaryExpression)e, "<>");
                default:
                    // Scalar kinds outside this list, such as < and >, LIKE or arithmetic, throw
                    // NotSupportedException.
                    throw new NotSupportedException("MariaDB stand-in: no SQL for " + e.ExpressionKind);
            }
        }

        string Binary(DbBinaryExpression e, string op)
        {
            return "(" + Sql(e.Left) + " " + op + " " + Sql(e.Right) + ")";
        }

        static string Name(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
    }
}
