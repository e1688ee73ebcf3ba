/*
 * Turns lambda expressions into dotted property paths and resolves those paths to a PropertyInfo
 * on an object's runtime type. GetNames builds every path: it walks nested member accesses from
 * the outermost member inward and prepends each name, so the result reads left to right. The
 * two-parameter form accepts a body that is either a member access or a conversion wrapping one,
 * such as a value-type property boxed to object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public static class Reflection
    {
        /// <summary>
        /// Gets the name of the property from a (Thing instance) => instance.Property[.Optional.Other.Properties.In.Chain] expression
        /// </summary>
        /// <returns>The property name.</returns>
        public static string GetPropertyName<T, TReturn>(Expression<Func<T, TReturn>> expression)
        {
            // A plain member access is tried first. A value-type member converted to object
            // arrives wrapped in a UnaryExpression, so it falls through to the next attempt.
            var name = GetPropertyName(expression.Body as MemberExpression);
            if (name != null)
            {
                return name;
            }

            name = GetPropertyName(expression.Body as UnaryExpression);
            if (name != null)
            {
                return name;
            }

            throw new ArgumentException("expression must be in the form: (Thing instance) => instance.Property[.Optional.Other.Properties.In.Chain]");
        }

        public static string GetPropertyName(MemberExpression e)
        {
            if (e == null) return null;
            var names = GetNames(e);
            return string.Join(".", names);
        }

        public static string GetPropertyName(UnaryExpression e)
        {
            if (e == null) return null;
            // An operand that is not a member access yields null, and the generic caller then
            // throws.
            return GetPropertyName(e.Operand as MemberExpression);
        }

        /// <summary>
        /// Gets the name of the property from a () => instance.Property[.Optional.Other.Properties.In.Chain] expression
        /// </summary>
        /// <returns>The property name.</returns>
        public static string GetPropertyName<T>(Expression<Func<T>> e)
        {
            var memberExpression = e.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("expression must be in the form: () => instance.Property");
            }

            var names = GetNames(memberExpression);
            // The first name is the captured instance, so () => order.Customer.Name gives
            // "Customer.Name" after skipping "order". A path with a single name is kept whole.
            return names.Count <= 1 ? string.Join(".", names) : string.Join(".", names.Skip(1));
        }

        public static PropertyInfo GetPropertyInfo<T>(object o, Expression<Func<T>> e)
        {
            // Type.GetProperty takes a single name, so a dotted path from a chain matches no
            // property and returns null.
            return o.GetType().GetProperty(GetPropertyName(e));
        }

        public static PropertyInfo GetPropertyInfo(object o, UnaryExpression e)
        {
            return o.GetType().GetProperty(GetPropertyName(e));
        }

        public static PropertyInfo GetPropertyInfo(object o, MemberExpression e)
        {
            return o.GetType().GetProperty(GetPropertyName(e));
        }

        private static List<string> GetNames(MemberExpression e)
        {
            var names = new List<string> { e.Member.Name };
            // Stops at the first node that is not a member access, such as the lambda parameter,
            // which is why the parameter name never appears in the path.
            while (e.Expression is MemberExpression) //handles chaining ala thing.Other.That which comes across as nested properties during expansion
            {
                e = (MemberExpression)e.Expression;
                names.Insert(0, e.Member.Name);
            }

            return names;
        }

        public static IEnumerable<PropertyInfo> GetPublicProperties(object o)
        {
            // Returns only public instance properties, inherited ones included, of the runtime
            // type rather than the static type.
            return o.GetType().
                GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
