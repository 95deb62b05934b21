// Replacement for MvvmCross 5's property expression helpers (not served): names and paths from lambdas.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MvvmCross.Platform
{
    internal static class MvxExpressions
    {
        // () => item.Prop gives "Prop".
        internal static string PropertyName(LambdaExpression expression)
        {
            return (Unwrap(expression.Body) as MemberExpression)?.Member.Name
                ?? throw new ArgumentException($"Not a property expression: {expression}");
        }

        // vm => vm.A.B gives "A.B".
        internal static string PropertyPath(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = Unwrap(expression.Body);
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = Unwrap(member.Expression);
            }
            if (!(body is ParameterExpression))
            {
                throw new ArgumentException($"Not a property path: {expression}");
            }
            return string.Join(".", names);
        }

        static Expression Unwrap(Expression expression)
        {
            return expression is UnaryExpression unary && unary.NodeType == ExpressionType.Convert ? unary.Operand : expression;
        }
    }
}
