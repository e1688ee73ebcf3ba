/*
 * Carries a DateTime over protobuf as its tick count plus its Kind stored as an int. The two
 * extension methods convert in opposite directions, so a round trip keeps both the instant and its
 * kind.
 */
using System;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    [ProtoContract]
    public struct DateTimeDto
    {
        [ProtoMember(1)]
        public readonly long Ticks;

        [ProtoMember(2)]
        public readonly int Kind;

        internal DateTimeDto(long ticks, int kind)
        {
            this.Ticks = ticks;
            this.Kind  = kind;
        }
    }

    public static class Extensions
    {
        public static DateTimeDto ToDto(this DateTime dateTime)
        {
            return new DateTimeDto(dateTime.Ticks, (int) dateTime.Kind);
        }

        public static DateTime FromDto(this DateTimeDto dateTimeDto)
        {
            return new DateTime(dateTimeDto.Ticks, (DateTimeKind) dateTimeDto.Kind);
        }
    }
}
