// Stands in for the Linq2Rest expression writer: turns a predicate lambda into OData $filter text.
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Linq2Rest.Provider
{
    public interface IExpressionWriter
    {
        string Write(Expression expression);
    }

    public class ExpressionWriter : IExpressionWriter
    {
        public string Write(Expression expression)
        {
            LambdaExpression lambda = expression as LambdaExpression;
            return Visit(lambda != null ? lambda.Body : expression);
        }

        static string Visit(Expression x)
        {
            switch (x.NodeType)
            {
                case ExpressionType.Equal: return Binary(x, "eq");
                case ExpressionType.NotEqual: return Binary(x, "ne");
                case ExpressionType.GreaterThan: return Binary(x, "gt");
                case ExpressionType.GreaterThanOrEqual: return Binary(x, "ge");
                case ExpressionType.LessThan: return Binary(x, "lt");
                case ExpressionType.LessThanOrEqual: return Binary(x, "le");
                case ExpressionType.AndAlso:
                case ExpressionType.And: return Binary(x, "and");
                case ExpressionType.OrElse:
                case ExpressionType.Or: return Binary(x, "or");
                case ExpressionType.Not: return "not " + Operand(((UnaryExpression)x).Operand);
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.Quote: return Visit(((UnaryExpression)x).Operand);
                case ExpressionType.Constant: return Constant(((ConstantExpression)x).Value);
                case ExpressionType.MemberAccess: return Member((MemberExpression)x);
                case ExpressionType.Parameter: return "";
            }
            // Any other node, such as a method call or arithmetic, throws here, whereas the
            // library also writes OData functions and operators such as substringof and add.
            throw new NotSupportedException("No OData filter for expression " + x.NodeType + ": " + x);
        }

        static string Binary(Expression x, string op)
        {
            BinaryExpression b = (BinaryExpression)x;
            return Operand(b.Left) + " " + op + " " + Operand(b.Right);
        }

        static string Operand(Expression x)
        {
            string text = Visit(x);
            return x is BinaryExpression ? "(" + text + ")" : text;
        }

        // A member of the lambda's parameter is a property path; any other member is a captured value.
        static string Member(MemberExpression m)
        {
            Expression root = m;
            while (root is MemberExpression) root = ((MemberExpression)root).Expression;
            if (root is ParameterExpression)
            {
                string owner = Visit(m.Expression);
                return owner.Length > 0 ? owner + "/" + m.Member.Name : m.Member.Name;
            }
            return Constant(Expression.Lambda(m).Compile().DynamicInvoke());
        }

        static string Constant(object value)
        {
            if (value == null) return "null";
            if (value is string || value is char) return "'" + value.ToString().Replace("'", "''") + "'";
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is Enum) return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
