/*
 * Single-method source of a time value, returned as a TimeSpan.
 */
using System;

namespace Belretor.RENTEVAN.API.Core.Connection.Time {

    internal interface ITimeProvider {

        TimeSpan Get();
    }
}
