namespace Linq2Rest.Provider
{
    using System;
    using System.Linq.Expressions;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Converts a <see cref="LambdaExpression"/> into an valid OData filter.
    /// </summary>
    public class ODataExpressionConverter
    {
        /// <summary>
        /// Reference to the underlying <see cref="IExpressionWriter"/>.
        /// </summary>
        private readonly IExpressionWriter _writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ODataExpressionConverter"/> class.
        /// </summary>
        public ODataExpressionConverter()
        {
            // Each converter makes its own writer and keeps it for its whole life, so every
            // Convert call on one instance goes through the same writer.
            _writer = new ExpressionWriter();
        }

        /// <summary>
        /// Converts a <see cref="LambdaExpression"/> into an valid OData filter.
        /// </summary>
        /// <typeparam name="T">The entity type.</typeparam>
        /// <param name="expression">The <see cref="Expression"/> to convert.</param>
        /// <returns>OData filter string.</returns>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Restriction is intended.")]
        public string Convert<T>(Expression<Func<T, bool>> expression)
        {
            // Taking only Func<T, bool> on purpose limits input to single-entity predicates, the
            // shape an OData filter takes.
            return _writer.Write(expression);
        }
    }
}
