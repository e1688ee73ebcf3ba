/*
 * Returns the PropertyInfo named by a lambda such as x => x.Name; a body that isn't a member
 * access throws InvalidOperationException, and a field access fails the PropertyInfo cast.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Veltelio.Utils.CommonStd {
    public static class PropertyHelper<T> {
        public static PropertyInfo GetProperty<TValue>(Expression<Func<T, TValue>> selector) {
            Expression body = selector;
            if (body is LambdaExpression se)
                body = se.Body;
            return body.NodeType == ExpressionType.MemberAccess ? (PropertyInfo)((MemberExpression) body).Member : throw new InvalidOperationException();
        }
    }
}
