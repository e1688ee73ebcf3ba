/*
 * Holds one cache per enum type that maps XML names to boxed enum values. It is shared by every
 * closed EnumClassUtils<T>, because a static field on a non-generic base class exists only once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public abstract class EnumClassUtilsBase
    {
        protected static readonly ConcurrentDictionary<Type, Dictionary<string, object>> XmlEnumCache
            = new ConcurrentDictionary<Type, Dictionary<string, object>>();
    }
}
