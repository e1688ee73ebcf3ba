/*
 * Defines the protobuf messages for device properties, in which both a property's name and its
 * value are opaque byte arrays rather than typed fields. Reading and writing each have request,
 * response, complete and failed forms. Both requests carry a priority byte, and both failure forms
 * pair a one-byte reason with an int result code. The get requests have responses that hold the
 * value or values themselves. Two further types report a single property's value. Every type here
 * has a public parameterless constructor, so any code can create an instance whose fields are all
 * at their defaults.
 */
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
    public static class ClientDevicePropertyDtos
    {
        /// <summary>
        /// Pairs one property name with its value; it is the element type of
        /// GetDevicePropertiesResponse.Properties.
        /// </summary>
        [ProtoContract]
        public class DeviceProperty
        {
            public DeviceProperty() { }
            /// <summary>
            /// Both arrays are kept by reference, so later changes to their contents show through
            /// this instance.
            /// </summary>
            public DeviceProperty(byte[] property, byte[] value)
            {
                Property = property;
                Value = value;
            }

            [ProtoMember(1)]
            public readonly byte[] Property;
            [ProtoMember(2)]
            public readonly byte[] Value;
        }

        /// <summary>
        /// Priority is a raw byte with no scale defined here; WriteDevicePropertyRequest has the
        /// same field at the same tag.
        /// </summary>
        [ProtoContract]
        public class ReadDevicePropertyRequest
        {
            public ReadDevicePropertyRequest() { }
            public ReadDevicePropertyRequest(ulong deviceId, byte[] property, byte priority)
            {
                DeviceId = deviceId;
                Property = property;
                Priority = priority;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte Priority;
        }

        /// <summary>
        /// Holds only a byte status, with nothing that names the device or property it relates to.
        /// </summary>
        [ProtoContract]
        public class ReadDevicePropertyResponse
        {
            public ReadDevicePropertyResponse() { }
            public ReadDevicePropertyResponse(byte status)
            {
                Status = status;
            }

            [ProtoMember(1)]
            public readonly byte Status;
        }

        /// <summary>
        /// Identifies the read by device id and property bytes and carries the value that was read.
        /// </summary>
        [ProtoContract]
        public class ReadDevicePropertyComplete
        {
            public ReadDevicePropertyComplete() { }
            public ReadDevicePropertyComplete(ulong deviceId, byte[] property, byte[] value)
            {
                DeviceId = deviceId;
                Property = property;
                Value = value;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte[] Value;
        }

        /// <summary>
        /// Reason is a one-byte code and DeviceResultCode a separate int; this type gives neither
        /// number a meaning.
        /// </summary>
        [ProtoContract]
        public class ReadDevicePropertyFailed
        {
            public ReadDevicePropertyFailed() { }
            public ReadDevicePropertyFailed(ulong deviceId, byte[] property, byte reason, int deviceResultCode)
            {
                DeviceId = deviceId;
                Property = property;
                Reason = reason;
                DeviceResultCode = deviceResultCode;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte Reason;
            [ProtoMember(4)]
            public readonly int DeviceResultCode;
        }

        /// <summary>
        /// Unlike the read and write requests, this request has no priority field.
        /// </summary>
        [ProtoContract]
        public class GetDevicePropertyRequest
        {
            public GetDevicePropertyRequest() { }
            public GetDevicePropertyRequest(ulong deviceId, byte[] property)
            {
                DeviceId = deviceId;
                Property = property;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
        }

        /// <summary>
        /// Returns the value and an int status together in one message, whereas
        /// ReadDevicePropertyResponse holds only a byte status.
        /// </summary>
        [ProtoContract]
        public class GetDevicePropertyResponse
        {
            public GetDevicePropertyResponse() { }
            public GetDevicePropertyResponse(ulong deviceId, byte[] property, byte[] value, int status)
            {
                DeviceId = deviceId;
                Property = property;
                Value = value;
                Status = status;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte[] Value;
            [ProtoMember(4)]
            public readonly int Status;
        }

        [ProtoContract]
        public class GetDevicePropertiesRequest
        {
            public GetDevicePropertiesRequest() { }
            public GetDevicePropertiesRequest(ulong deviceId)
            {
                DeviceId = deviceId;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
        }

        /// <summary>
        /// Properties is tag 3 and Status is tag 4, and no member has tag 2, because the encoding
        /// identifies fields only by tag number. An empty Properties array writes no elements, so a
        /// reader may get null rather than an empty array.
        /// </summary>
        [ProtoContract]
        public class GetDevicePropertiesResponse
        {
            public GetDevicePropertiesResponse() { }
            public GetDevicePropertiesResponse(ulong deviceId, DeviceProperty[] properties, int status)
            {
                DeviceId = deviceId;
                Properties = properties;
                Status = status;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(3)]
            public readonly DeviceProperty[] Properties;
            [ProtoMember(4)]
            public readonly int Status;
        }

        /// <summary>
        /// Has the same fields and tags as DevicePropertyChanged, so equal values encode to
        /// identical bytes in both types, and a receiver must already know which type it is
        /// decoding.
        /// </summary>
        [ProtoContract]
        public class DevicePropertyUpdated
        {
            public DevicePropertyUpdated() { }
            public DevicePropertyUpdated(ulong deviceId, byte[] property, byte[] value)
            {
                DeviceId = deviceId;
                Property = property;
                Value = value;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte[] Value;
        }

        [ProtoContract]
        public class DevicePropertyChanged
        {
            public DevicePropertyChanged() { }
            public DevicePropertyChanged(ulong deviceId, byte[] property, byte[] value)
            {
                DeviceId = deviceId;
                Property = property;
                Value = value;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte[] Value;
        }

        /// <summary>
        /// Value comes last at tag 4, after Priority at tag 3, matching the constructor's argument
        /// order.
        /// </summary>
        [ProtoContract]
        public class WriteDevicePropertyRequest
        {
            public WriteDevicePropertyRequest() { }
            public WriteDevicePropertyRequest(ulong deviceId, byte[] property, byte priority, byte[] value)
            {
                DeviceId = deviceId;
                Property = property;
                Priority = priority;
                Value = value;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte Priority;
            [ProtoMember(4)]
            public readonly byte[] Value;
        }

        /// <summary>
        /// Unlike ReadDevicePropertyResponse, this response names the device and property and uses
        /// an int status.
        /// </summary>
        [ProtoContract]
        public class WriteDevicePropertyResponse
        {
            public WriteDevicePropertyResponse() { }
            public WriteDevicePropertyResponse(ulong deviceId, byte[] property, int status)
            {
                DeviceId = deviceId;
                Property = property;
                Status = status;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly int Status;
        }

        /// <summary>
        /// Has no value field; only the device id and property bytes are sent.
        /// </summary>
        [ProtoContract]
        public class WriteDevicePropertyComplete
        {
            public WriteDevicePropertyComplete() { }
            public WriteDevicePropertyComplete(ulong deviceId, byte[] property)
            {
                DeviceId = deviceId;
                Property = property;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
        }

        /// <summary>
        /// Has the same layout and tags as ReadDevicePropertyFailed.
        /// </summary>
        [ProtoContract]
        public class WriteDevicePropertyFailed
        {
            public WriteDevicePropertyFailed() { }
            public WriteDevicePropertyFailed(ulong deviceId, byte[] property, byte reason, int deviceResultCode)
            {
                DeviceId = deviceId;
                Property = property;
                Reason = reason;
                DeviceResultCode = deviceResultCode;
            }

            [ProtoMember(1)]
            public readonly ulong DeviceId;
            [ProtoMember(2)]
            public readonly byte[] Property;
            [ProtoMember(3)]
            public readonly byte Reason;
            [ProtoMember(4)]
            public readonly int DeviceResultCode;
        }
    }
}
