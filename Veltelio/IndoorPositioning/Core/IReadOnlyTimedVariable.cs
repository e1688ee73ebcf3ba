/*
 * A read-only value that can also be read together with its nullable set time.
 */
using System;

namespace Veltelio.IndoorPositioning.Core;
public interface IReadOnlyTimedVariable<T>
{
    T Value { get; }

    (DateTime? timevalue, T value) GetValueWithSetTime();
}
