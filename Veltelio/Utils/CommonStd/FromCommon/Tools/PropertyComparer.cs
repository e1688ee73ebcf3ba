/*
 * Treats two objects as equal when one named public property holds equal values. The property is
 * looked up once by reflection in the constructor and read again on every Equals and GetHashCode
 * call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    /// <summary>
    /// Compares two properties
    /// </summary>
    public class PropertyComparer<T> : IEqualityComparer<T>
    {
        private readonly PropertyInfo _propertyToCompare;

        public PropertyComparer(string propertyName)
        {
            _propertyToCompare = typeof(T).GetProperty(propertyName);
        }

        public bool Equals(T x, T y)
        {
            var xValue = _propertyToCompare.GetValue(x, null);
            var yValue = _propertyToCompare.GetValue(y, null);
            return object.Equals(xValue, yValue);
        }

        public int GetHashCode(T obj)
        {
            // A null property value hashes to 0, which matches object.Equals treating two nulls as
            // equal.
            return _propertyToCompare.GetValue(obj, null)?.GetHashCode() ?? 0;
        }
    }
}
