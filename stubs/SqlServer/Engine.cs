// SQL Server stand-in: runs the T-SQL that ElnoLix sends on tables held in memory. Batches are
// parsed by Microsoft.SqlServer.TransactSql.ScriptDom; only the statement kinds the program sends
// are run, anything else is answered with an SQL error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub
{
    public class SqlError : Exception
    {
        public readonly int Number;

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    public class Column
    {
        public string Name;
        public Type Type;
        public bool Nullable = true;
        public bool Identity;
    }

    /// <summary>A table, or the rows of a result set.</summary>
    public class Table
    {
        public string Name;
        public int ObjectId;
        public string KeyName;
        public int[] Key = new int[0];
        public int Identity;
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();

        public int IndexOf(string column)
        {
            int index = Columns.FindIndex(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new SqlError(207, "Invalid column name '" + column + "'.");
            return index;
        }
    }

    /// <summary>What one statement gives back: a result set, or the rows it touched.</summary>
    public class Result
    {
        public Table Rows;
        public int Count;
        public byte Command; // TDS CurCmd: 0xC1 SELECT, 0xC3 INSERT, 0xC4 DELETE
    }

    public class Database
    {
        public readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
        public int NextObjectId = 1000;

        /// <summary>The state to go back to on rollback.</summary>
        public Action Snapshot()
        {
            var tables = Tables.Values.ToList();
            var rows = tables.Select(t => t.Rows.ToList()).ToList();
            var identities = tables.Select(t => t.Identity).ToList();
            return () =>
            {
                Tables.Clear();
                for (int i = 0; i < tables.Count; i++)
                {
                    tables[i].Rows = rows[i];
                    tables[i].Identity = identities[i];
                    Tables[tables[i].Name] = tables[i];
                }
            };
        }
    }

    /// <summary>One connection: its temporary tables, its last identity and its batches.</summary>
    public class Session
    {
        readonly Database db;
        public readonly Dictionary<string, Table> TempTables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, KeyValuePair<Type, object>> variables;
        List<Result> results;
        int rowCount;
        object scopeIdentity;

        public Session(Database db)
        {
            this.db = db;
        }

        /// <summary>Runs a batch; what its statements give back is added to results, up to an error.</summary>
        public void Execute(string sql, Dictionary<string, KeyValuePair<Type, object>> parameters, List<Result> results)
        {
            IList<ParseError> errors;
            var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new SqlError(102, errors[0].Message);
            var returns = new ReturnFinder();
            script.Accept(returns);
            if (returns.WithValue)
                throw new SqlError(178, "A RETURN statement with a return value cannot be used in this context.");
            variables = new Dictionary<string, KeyValuePair<Type, object>>(parameters ?? new Dictionary<string, KeyValuePair<Type, object>>(), StringComparer.OrdinalIgnoreCase);
            this.results = results;
            lock (db)
            {
                try
                {
                    // Any error ends the whole batch here, whereas SQL Server ends only the
                    // failing statement for errors such as 2627 or 515 and goes on.
                    foreach (var statement in script.Batches.SelectMany(b => b.Statements))
                        Run(statement);
                }
                catch (SqlError)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new SqlError(50000, ex.Message);
                }
            }
        }

        class ReturnFinder : TSqlFragmentVisitor
        {
            public bool WithValue;

            public override void Visit(ReturnStatement node)
            {
                WithValue |= node.Expression != null;
            }
        }

        #region Statements

        void Run(TSqlStatement statement)
        {
            if (statement is CreateTableStatement)
                CreateTable((CreateTableStatement)statement);
            else if (statement is DropTableStatement)
                foreach (var name in ((DropTableStatement)statement).Objects)
                    Tables(name).Remove(Find(name, 3701).Name);
            else if (statement is InsertStatement)
                Insert(((InsertStatement)statement).InsertSpecification);
            else if (statement is DeleteStatement)
                Delete(((DeleteStatement)statement).DeleteSpecification);
            else if (statement is SelectStatement)
                SelectStatement((SelectStatement)statement);
            else if (statement is DeclareVariableStatement)
                foreach (var declaration in ((DeclareVariableStatement)statement).Declarations)
                {
                    var type = TypeOf(declaration.DataType);
                    variables[declaration.VariableName.Value] = new KeyValuePair<Type, object>(type, declaration.Value == null ? null : To(type, Eval(declaration.Value, null)));
                }
            else if (statement is SetVariableStatement)
            {
                var set = (SetVariableStatement)statement;
                var type = Variable(set.Variable.Name).Key;
                variables[set.Variable.Name] = new KeyValuePair<Type, object>(type, To(type, Eval(set.Expression, null)));
                rowCount = 1;
            }
            else if (statement is IfStatement)
            {
                var ifStatement = (IfStatement)statement;
                if (Test(ifStatement.Predicate, null))
                    Run(ifStatement.ThenStatement);
                else if (ifStatement.ElseStatement != null)
                    Run(ifStatement.ElseStatement);
            }
            else if (statement is BeginEndBlockStatement)
                foreach (var inner in ((BeginEndBlockStatement)statement).StatementList.Statements)
                    Run(inner);
            else
                throw new SqlError(40000, "This SQL Server stand-in does not run " + statement.GetType().Name + ".");
        }

        void CreateTable(CreateTableStatement statement)
        {
            var table = new Table { Name = statement.SchemaObjectName.BaseIdentifier.Value, ObjectId = db.NextObjectId++ };
            if (Tables(statement.SchemaObjectName).ContainsKey(table.Name))
                throw new SqlError(2714, "There is already an object named '" + table.Name + "' in the database.");
            var keys = new List<string>();
            foreach (var definition in statement.Definition.ColumnDefinitions)
            {
                // Identity seed and increment are ignored: values always start at 1 and rise by 1,
                // unlike SQL Server's IDENTITY(seed, increment).
                var column = new Column { Name = definition.ColumnIdentifier.Value, Type = TypeOf(definition.DataType), Identity = definition.IdentityOptions != null };
                foreach (var constraint in definition.Constraints)
                {
                    // Only NULL/NOT NULL and PRIMARY KEY are kept; DEFAULT, UNIQUE, CHECK and
                    // FOREIGN KEY constraints parse but are never enforced, unlike in SQL Server.
                    if (constraint is NullableConstraintDefinition)
                        column.Nullable = ((NullableConstraintDefinition)constraint).Nullable;
                    if ((constraint as UniqueConstraintDefinition)?.IsPrimaryKey == true)
                        keys.Add(column.Name);
                }
                table.Columns.Add(column);
            }
            foreach (var constraint in statement.Definition.TableConstraints.OfType<UniqueConstraintDefinition>().Where(c => c.IsPrimaryKey))
            {
                // An unnamed key leaves KeyName null, so error 2627 quotes an empty name where SQL
                // Server quotes its generated PK__ name.
                table.KeyName = constraint.ConstraintIdentifier?.Value;
                keys.AddRange(constraint.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value));
            }
            table.Key = keys.Select(table.IndexOf).ToArray();
            foreach (int key in table.Key)
                table.Columns[key].Nullable = false;
            Tables(statement.SchemaObjectName)[table.Name] = table;
        }

        void Insert(InsertSpecification insert)
        {
            var table = Find(((NamedTableReference)insert.Target).SchemaObject);
            var columns = insert.Columns.Count == 0
                ? Enumerable.Range(0, table.Columns.Count).Where(i => !table.Columns[i].Identity).ToArray()
                : insert.Columns.Select(c => table.IndexOf(c.MultiPartIdentifier.Identifiers.Last().Value)).ToArray();
            if (columns.Any(i => table.Columns[i].Identity))
                throw new SqlError(544, "Cannot insert explicit value for identity column in table '" + table.Name + "' when IDENTITY_INSERT is set to OFF.");
            var rows = new List<object[]>();
            // Only INSERT ... VALUES works here; INSERT ... SELECT or EXEC fails this cast and
            // comes back as error 50000, whereas SQL Server runs them.
            foreach (var values in ((ValuesInsertSource)insert.InsertSource).RowValues)
            {
                var row = new object[table.Columns.Count];
                // Values are matched to columns by position with no count check: extra values are
                // dropped and too few give error 50000, whereas SQL Server reports a count
                // mismatch.
                for (int i = 0; i < columns.Length; i++)
                    row[columns[i]] = To(table.Columns[columns[i]].Type, Eval(values.ColumnValues[i], null));
                for (int i = 0; i < row.Length; i++)
                {
                    if (table.Columns[i].Identity)
                        scopeIdentity = row[i] = ++table.Identity;
                    if (row[i] == null && !table.Columns[i].Nullable)
                        throw new SqlError(515, "Cannot insert the value NULL into column '" + table.Columns[i].Name + "', table '" + table.Name + "'; column does not allow nulls. INSERT fails.");
                }
                if (table.Key.Length > 0 && table.Rows.Concat(rows).Any(other => table.Key.All(k => Compare(other[k], row[k]) == 0)))
                    throw new SqlError(2627, "Violation of PRIMARY KEY constraint '" + table.KeyName + "'. Cannot insert duplicate key in object 'dbo." + table.Name + "'.");
                rows.Add(row);
            }
            table.Rows.AddRange(rows);
            Done(rows.Count, 0xC3);
        }

        void Delete(DeleteSpecification delete)
        {
            var table = Find(((NamedTableReference)delete.Target).SchemaObject);
            var doomed = new HashSet<object[]>(table.Rows.Where(row => delete.WhereClause == null || Test(delete.WhereClause.SearchCondition, new Scope(table, row))));
            table.Rows.RemoveAll(doomed.Contains);
            Done(doomed.Count, 0xC4);
        }

        void SelectStatement(SelectStatement statement)
        {
            var selected = Select((QuerySpecification)statement.QueryExpression);
            if (statement.Into == null)
            {
                results.Add(new Result { Rows = selected, Count = selected.Rows.Count, Command = 0xC1 });
                rowCount = selected.Rows.Count;
                return;
            }
            // The new table gets no key, and its columns lose IDENTITY and NOT NULL, whereas SQL
            // Server's SELECT INTO keeps both for a plainly selected column.
            selected.Name = statement.Into.BaseIdentifier.Value;
            selected.ObjectId = db.NextObjectId++;
            if (Tables(statement.Into).ContainsKey(selected.Name))
                throw new SqlError(2714, "There is already an object named '" + selected.Name + "' in the database.");
            Tables(statement.Into)[selected.Name] = selected;
            Done(selected.Rows.Count, 0xC1);
        }

        Table Select(QuerySpecification query)
        {
            var source = query.FromClause == null ? null : Find(((NamedTableReference)query.FromClause.TableReferences.Single()).SchemaObject);
            IEnumerable<Scope> scopes = source == null ? new List<Scope> { new Scope(null, null) } : source.Rows.Select(row => new Scope(source, row)).ToList();
            if (query.WhereClause != null)
                scopes = scopes.Where(scope => Test(query.WhereClause.SearchCondition, scope)).ToList();
            if (query.OrderByClause != null)
            {
                IOrderedEnumerable<Scope> ordered = null;
                foreach (var element in query.OrderByClause.OrderByElements)
                {
                    // The key is evaluated against the source row, so a SELECT alias gives error
                    // 207 and ORDER BY 1 sorts by the constant 1, leaving the order unchanged; SQL
                    // Server sorts by the alias or by the first column.
                    Func<Scope, object> key = scope => Eval(element.Expression, scope);
                    var comparer = Comparer<object>.Create(Compare);
                    bool descending = element.SortOrder == SortOrder.Descending;
                    ordered = ordered == null
                        ? (descending ? scopes.OrderByDescending(key, comparer) : scopes.OrderBy(key, comparer))
                        : (descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
                }
                scopes = ordered.ToList();
            }
            if (query.TopRowFilter != null)
                scopes = scopes.Take(Convert.ToInt32(Eval(query.TopRowFilter.Expression, null))).ToList();
            //-------------------------------------
            var result = new Table();
            var expressions = new List<ScalarExpression>();
            foreach (var element in query.SelectElements)
            {
                if (element is SelectStarExpression)
                    foreach (var column in source.Columns)
                    {
                        result.Columns.Add(new Column { Name = column.Name, Type = column.Type });
                        expressions.Add(new ColumnReferenceExpression { MultiPartIdentifier = new MultiPartIdentifier { Identifiers = { new Identifier { Value = column.Name } } } });
                    }
                else
                {
                    var scalar = (SelectScalarExpression)element;
                    var reference = scalar.Expression as ColumnReferenceExpression;
                    string name = scalar.ColumnName?.Value ?? reference?.MultiPartIdentifier.Identifiers.Last().Value ?? "";
                    result.Columns.Add(new Column { Name = name, Type = DeclaredType(scalar.Expression, source) });
                    expressions.Add(scalar.Expression);
                }
            }
            result.Rows = scopes.Select(scope => expressions.Select(e => Eval(e, scope)).ToArray()).ToList();
            for (int i = 0; i < result.Columns.Count; i++)
                result.Columns[i].Type = result.Columns[i].Type ?? result.Rows.Select(r => r[i]).FirstOrDefault(v => v != null)?.GetType() ?? typeof(int);
            return result;
        }

        void Done(int count, byte command)
        {
            rowCount = count;
            results.Add(new Result { Count = count, Command = command });
        }

        #endregion

        #region Expressions

        class Scope
        {
            public readonly Table Table;
            public readonly object[] Row;

            public Scope(Table table, object[] row)
            {
                Table = table;
                Row = row;
            }
        }

        object Eval(ScalarExpression expression, Scope scope)
        {
            if (expression is IntegerLiteral)
                return int.Parse(((IntegerLiteral)expression).Value, CultureInfo.InvariantCulture);
            if (expression is StringLiteral)
                return ((StringLiteral)expression).Value;
            if (expression is NullLiteral)
                return null;
            if (expression is VariableReference)
                return Variable(((VariableReference)expression).Name).Value;
            if (expression is GlobalVariableExpression && string.Equals(((GlobalVariableExpression)expression).Name, "@@ROWCOUNT", StringComparison.OrdinalIgnoreCase))
                return rowCount;
            if (expression is ColumnReferenceExpression && scope?.Table != null)
                return scope.Row[scope.Table.IndexOf(((ColumnReferenceExpression)expression).MultiPartIdentifier.Identifiers.Last().Value)];
            if (expression is ParenthesisExpression)
                return Eval(((ParenthesisExpression)expression).Expression, scope);
            if (expression is ScalarSubquery)
                return Select((QuerySpecification)((ScalarSubquery)expression).QueryExpression).Rows.FirstOrDefault()?[0];
            if (expression is BinaryExpression && ((BinaryExpression)expression).BinaryExpressionType == BinaryExpressionType.Add)
            {
                object first = Eval(((BinaryExpression)expression).FirstExpression, scope), second = Eval(((BinaryExpression)expression).SecondExpression, scope);
                if (first == null || second == null)
                    return null;
                // A string plus a number concatenates here, so '1' + 2 gives '12', whereas SQL
                // Server converts the string to int and gives 3.
                if (first is string || second is string)
                    return Convert.ToString(first, CultureInfo.InvariantCulture) + Convert.ToString(second, CultureInfo.InvariantCulture);
                return checked(Convert.ToInt32(first) + Convert.ToInt32(second));
            }
            var call = expression as FunctionCall;
            switch (call?.FunctionName.Value.ToUpperInvariant())
            {
                case "SCOPE_IDENTITY":
                    return scopeIdentity;
                case "OBJECT_ID":
                    string name = (string)Eval(call.Parameters[0], scope);
                    name = name.Substring(name.LastIndexOf('.') + 1).Trim('[', ']');
                    Table table;
                    // Any second argument, such as the object type 'U', is ignored, unlike SQL
                    // Server, which returns NULL for an object of another type.
                    return (name.StartsWith("#") ? TempTables : db.Tables).TryGetValue(name, out table) ? (object)table.ObjectId : null;
            }
            if (expression is ColumnReferenceExpression)
                throw new SqlError(207, "Invalid column name '" + ((ColumnReferenceExpression)expression).MultiPartIdentifier.Identifiers.Last().Value + "'.");
            throw new SqlError(40000, "This SQL Server stand-in does not evaluate " + expression.GetType().Name + ".");
        }

        /// <summary>Unknown (a comparison with NULL) counts as false.</summary>
        bool Test(BooleanExpression expression, Scope scope)
        {
            if (expression is BooleanParenthesisExpression)
                return Test(((BooleanParenthesisExpression)expression).Expression, scope);
            if (expression is BooleanBinaryExpression)
            {
                var binary = (BooleanBinaryExpression)expression;
                return binary.BinaryExpressionType == BooleanBinaryExpressionType.And
                    ? Test(binary.FirstExpression, scope) && Test(binary.SecondExpression, scope)
                    : Test(binary.FirstExpression, scope) || Test(binary.SecondExpression, scope);
            }
            if (expression is BooleanIsNullExpression)
                return (Eval(((BooleanIsNullExpression)expression).Expression, scope) == null) != ((BooleanIsNullExpression)expression).IsNot;
            if (expression is InPredicate)
            {
                var inPredicate = (InPredicate)expression;
                object value = Eval(inPredicate.Expression, scope);
                var list = inPredicate.Subquery != null
                    ? Select((QuerySpecification)inPredicate.Subquery.QueryExpression).Rows.Select(r => r[0])
                    : inPredicate.Values.Select(v => Eval(v, scope));
                // A NULL in the list is skipped, so 1 NOT IN (2, NULL) is true here, but unknown
                // and so false in SQL Server.
                return value != null && list.Any(v => v != null && Compare(value, v) == 0) != inPredicate.NotDefined;
            }
            var comparison = (BooleanComparisonExpression)expression;
            object left = Eval(comparison.FirstExpression, scope), right = Eval(comparison.SecondExpression, scope);
            if (left == null || right == null)
                return false;
            int order = Compare(left, right);
            switch (comparison.ComparisonType)
            {
                case BooleanComparisonType.Equals: return order == 0;
                case BooleanComparisonType.NotEqualToBrackets:
                case BooleanComparisonType.NotEqualToExclamation: return order != 0;
                case BooleanComparisonType.GreaterThan: return order > 0;
                case BooleanComparisonType.GreaterThanOrEqualTo: return order >= 0;
                case BooleanComparisonType.LessThan: return order < 0;
                case BooleanComparisonType.LessThanOrEqualTo: return order <= 0;
            }
            throw new SqlError(40000, "This SQL Server stand-in does not compare with " + comparison.ComparisonType + ".");
        }

        /// <summary>Strings compare case-insensitively, as under a _CI_ collation; NULL sorts first.</summary>
        static int Compare(object left, object right)
        {
            if (left == null || right == null)
                return (left == null ? 0 : 1) - (right == null ? 0 : 1);
            if (left is string && right is string)
                return string.Compare((string)left, (string)right, StringComparison.OrdinalIgnoreCase);
            if (left is DateTime || right is DateTime)
                return Convert.ToDateTime(left).CompareTo(Convert.ToDateTime(right));
            return Convert.ToDecimal(left).CompareTo(Convert.ToDecimal(right));
        }

        #endregion

        #region Names and types

        Dictionary<string, Table> Tables(SchemaObjectName name)
        {
            return name.BaseIdentifier.Value.StartsWith("#") ? TempTables : db.Tables;
        }

        Table Find(SchemaObjectName name, int error = 208)
        {
            Table table;
            if (Tables(name).TryGetValue(name.BaseIdentifier.Value, out table))
                return table;
            throw error == 208
                ? new SqlError(208, "Invalid object name '" + name.BaseIdentifier.Value + "'.")
                : new SqlError(error, "Cannot drop the table '" + name.BaseIdentifier.Value + "', because it does not exist or you do not have permission.");
        }

        KeyValuePair<Type, object> Variable(string name)
        {
            KeyValuePair<Type, object> variable;
            if (!variables.TryGetValue(name, out variable))
                throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
            return variable;
        }

        Type DeclaredType(ScalarExpression expression, Table source)
        {
            var reference = expression as ColumnReferenceExpression;
            if (reference != null && source != null)
                return source.Columns[source.IndexOf(reference.MultiPartIdentifier.Identifiers.Last().Value)].Type;
            var variable = expression as VariableReference;
            return variable != null ? Variable(variable.Name).Key : null;
        }

        static Type TypeOf(DataTypeReference dataType)
        {
            // Lengths such as nvarchar(50) are ignored, so longer strings are stored whole where
            // SQL Server raises a truncation error; types other than these six give error 2715,
            // though SQL Server has them.
            switch ((dataType as SqlDataTypeReference)?.SqlDataTypeOption)
            {
                case SqlDataTypeOption.Int: return typeof(int);
                case SqlDataTypeOption.TinyInt: return typeof(byte);
                case SqlDataTypeOption.Bit: return typeof(bool);
                case SqlDataTypeOption.NVarChar: return typeof(string);
                case SqlDataTypeOption.VarBinary: return typeof(byte[]);
                case SqlDataTypeOption.DateTime: return typeof(DateTime);
            }
            throw new SqlError(2715, "Cannot find data type " + string.Join(".", dataType.Name.Identifiers.Select(i => i.Value)) + ".");
        }

        static object To(Type type, object value)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(byte[]))
                throw new SqlError(257, "Implicit conversion from data type " + value.GetType().Name + " to varbinary(max) is not allowed.");
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
