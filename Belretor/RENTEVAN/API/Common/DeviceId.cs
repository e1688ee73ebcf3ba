/*
 * Stores a device address as one unsigned number of at most twelve hex digits and converts it to
 * and from text. The string constructor, used by Parse and TryParse, accepts twelve hex digits
 * either bare or split into pairs by one uniform colon or dash, strips the separators and parses
 * the rest as hex; Format turns the number back into uppercase text with an optional separator.
 * Equality, hashing and ordering use only the stored number, so input case and separator style
 * don't matter.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Device identifier object.
    /// </summary>
    public struct DeviceId : IComparable, IComparable<DeviceId>, IEquatable<DeviceId> {
        /// <summary>
        /// Colon and Dash index SEPARATORS as value minus one, so this order must match that
        /// string.
        /// </summary>
        public enum Separator : byte {
            None = 0,
            Colon = 1,
            Dash = 2
        }

        private const int SEPARATED_LENGTH = 17;
        private const int UNSEPARATED_LENGTH = 12;
        private const int SEPARATOR_OFFSET = 2;
        private const string SEPARATORS = ":-"; // supported separators
        private const string VALID_CHARS = "abcdefABCDEF0123456789"; // valid characters - Hex charset
        /// <summary>
        /// Largest value twelve hex digits can hold; the ulong constructor rejects anything above
        /// it.
        /// </summary>
        private const ulong MAX_ADDRESS = 281474976710655; // Hex FFFFFFFFFFFF

        private readonly ulong _address; // Hex representation is used upstream, so store it as uint64

        public static readonly DeviceId Default;

        // try to parse, instead of throwing exceptions
        public static bool TryParse(string deviceMac, out DeviceId identifier) {
            // An out parameter needs a value on every path, including the catch path that returns
            // false.
            identifier = DeviceId.Default;
            try {
                identifier = new DeviceId(deviceMac);

                return true;
            } catch (Exception) {
                // Any exception from the constructor, for wrong length, bad separator or non-hex
                // character, becomes false.
                return false;
            }
        }

        // parse the MAC address, may throw if invalid
        public static DeviceId Parse(string deviceMac) {
            return new DeviceId(deviceMac);
        }

        // Format the MAC address in various ways
        private static string Format(ulong identifier, Separator separator = Separator.None) {
            // X12 pads to twelve uppercase digits, e.g. 0x0123456789AB gives 0123456789AB.
            string unseparated = identifier.ToString("X12");

            char separatorChar = GetSeparatorChar(separator);
            if (separatorChar == '\0') {
                return unseparated;
            }

            char[] separated = new char[SEPARATED_LENGTH];
            int j = 0;
            for (int i = 0; i < SEPARATED_LENGTH; i++) {
                // Before each even digit index after the first, a separator is written and i skips
                // past it, placing separators at 2, 5, 8, 11 and 14 and filling all 17 slots, e.g.
                // 01:23:45:67:89:AB.
                if (j != 0 && j % 2 == 0) {
                    separated[i] = separatorChar;
                    i += 1;
                }
                separated[i] = unseparated[j];
                j += 1;
            }

            return new string(separated);
        }

        private static char GetSeparatorChar(Separator separator) {
            if (separator == Separator.None) {
                return '\0';
            }

            // Colon (1) maps to ':' and Dash (2) to '-'.
            return SEPARATORS[(byte)separator - 1];
        }

        /// <summary>
        /// Initializes new instance of <see cref="DeviceId"/>.
        /// </summary>
        /// <param name="deviceMac">Device MAC address</param>
        public DeviceId(string deviceMac) {
            // Compatibility formats strip the separator copy out the address to a string
            if (deviceMac.IndexOfAny(SEPARATORS.ToCharArray()) >= 0) {
                // Be quite specific about the name of the error
                if (deviceMac.Length != SEPARATED_LENGTH) {
                    throw new ArgumentException($"Incorrect separated identifier length. Expected '{SEPARATED_LENGTH}', actual '{deviceMac.Length}'");
                }

                // then derive the separator type from the separator
                char separator = deviceMac[SEPARATOR_OFFSET];
                // Reached when the string holds a ':' or '-' somewhere but another character sits
                // at index 2.
                if (SEPARATORS.IndexOf(separator) < 0) {
                    throw new ArgumentException($"Incorrect identifier separator '{separator}'.", nameof(deviceMac));
                }

                // verify it's uniform
                for (int i = SEPARATOR_OFFSET + 3; i <= SEPARATED_LENGTH - 3; i += 3) {
                    // Checks indexes 5, 8, 11 and 14; with index 2 this covers every pair
                    // boundary, so '01-23:45:67:89:ab' is rejected.
                    if (deviceMac[i] != separator) {
                        throw new ArgumentException("Identifier does not have uniform separators.", nameof(deviceMac));
                    }
                }

                // remove the separators
                deviceMac = deviceMac.Replace(separator.ToString(), string.Empty);
            }

            // Exactly 12 characters must remain; a separator character in any other position was
            // also removed, so the string is shorter and fails here.
            if (deviceMac.Length != UNSEPARATED_LENGTH) {
                throw new ArgumentException($"Incorrect identifier length. Expected '{UNSEPARATED_LENGTH}', actual '{deviceMac.Length}'.", nameof(deviceMac));
            }

            for (int i = 0; i < deviceMac.Length; i++) {
                // Lowercase is accepted here; Format always writes uppercase.
                if (VALID_CHARS.IndexOf(deviceMac[i]) < 0) {
                    throw new ArgumentException($"Invalid character '{deviceMac[i]}' in identifier. Only characters '{VALID_CHARS}' are allowed.", nameof(deviceMac));
                }
            }

            if (!ulong.TryParse(deviceMac, NumberStyles.HexNumber, null, out this._address)) {
                throw new ArgumentException("Identifier is not a valid hexadecimal representation.", nameof(deviceMac));
            }
        }

        /// <summary>
        /// Initializes new instance of <see cref="DeviceId"/>.
        /// </summary>
        /// <param name="address">Device address - MAC address parsed as a 64-bit unsigned integer.</param>
        public DeviceId(ulong address) {
            // Keeps ulong-built ids within the same twelve-digit range that string parsing allows.
            if (address > MAX_ADDRESS) {
                throw new ArgumentOutOfRangeException($"{nameof(address)}", "Address is larger than max possible address.");
            }

            this._address = address;
        }

        public ulong ToULong() { return this._address; }
        /// <summary>
        /// Every stored address fits in 48 bits, so this cast keeps its value and never yields a
        /// negative number.
        /// </summary>
        public long ToLong() { return (long)this._address; }

        public override string ToString() {
            return Format(_address);
        }

        public string ToString(Separator separator) {
            return Format(_address, separator);
        }

        public static explicit operator ulong(DeviceId identifier) {
            return identifier._address;
        }
        /// <summary>
        /// Goes through the checked constructor, so casting a value above MAX_ADDRESS throws.
        /// </summary>
        public static explicit operator DeviceId(ulong identifier) {
            return new DeviceId(identifier);
        }


        public bool Equals(DeviceId other) {
            return this._address == other._address; ;
        }

        public int CompareTo(DeviceId other) {
            return GetResult(this._address, other._address);
        }

        public int CompareTo(object value) {
            if (value == null) {
                // A null object sorts before every DeviceId.
                return 1;
            }
            if (!(value is DeviceId)) {
                throw new ArgumentException("Must be DeviceId", nameof(value));
            }
            DeviceId them = (DeviceId)value;
            return GetResult(_address, them._address);
        }

        private int GetResult(ulong me, ulong them) {
            // Compares instead of subtracting, since the difference of two ulong values does not
            // fit an int result.
            if (me < them) return -1;
            if (me > them) return 1;
            return 0;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (obj is DeviceId) {
                var them = (DeviceId)obj;
                return this.Equals(them);
            }

            return false;
        }

        /// <summary>
        /// Hashing only the address matches Equals, so 'aa:bb:cc:dd:ee:ff' and 'AABBCCDDEEFF' hash
        /// alike.
        /// </summary>
        public override int GetHashCode() {
            return this._address.GetHashCode();
        }

        public static bool operator ==(DeviceId left, DeviceId right) {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceId left, DeviceId right) {
            return !(left.Equals(right));
        }
    }
}
