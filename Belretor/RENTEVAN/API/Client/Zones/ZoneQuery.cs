/*
 * Filter object for FindZones, plus a fluent builder for it. Each With method overwrites one field
 * and returns the same builder, so calls can chain. Fields never set stay null, and Build copies
 * the current values into a new ZoneQuery, so later builder calls leave an earlier query
 * unchanged.
 */
using System;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public sealed class ZoneQuery
    {
        public Guid? Id { get; }
        public string Name { get; }
        public int? Limit { get; }

        internal ZoneQuery(Guid? id, string name, int? limit)
        {
            Id = id;
            Name = name;
            Limit = limit;
        }

        /// <summary>
        /// A null Id or Limit, and a null or empty Name, each print as '&lt;no value&gt;'.
        /// </summary>
        public override string ToString() =>
            $"Id: '{Id?.ToString() ?? "<no value>"}', Name: '{(!string.IsNullOrEmpty(Name) ? Name : "<no value>")}', Limit: '{Limit?.ToString() ?? "<no value>"}'";
    }

    public sealed class ZoneQueryBuilder
    {
        private Guid? _id;
        private string _name;
        private int? _limit;

        public ZoneQueryBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        /// <summary>
        /// No check is made here, so a null or empty name can reach the query.
        /// </summary>
        public ZoneQueryBuilder WithName(string name)
        {
            _name = name;
            return this;
        }

        public ZoneQueryBuilder WithLimit(int limit)
        {
            _limit = limit;
            return this;
        }

        public ZoneQuery Build() => new ZoneQuery(_id, _name, _limit);

        /// <summary>
        /// A null builder throws NullReferenceException here, because Build is called on it.
        /// </summary>
        public static implicit operator ZoneQuery(ZoneQueryBuilder builder) => builder.Build();
    }
}
