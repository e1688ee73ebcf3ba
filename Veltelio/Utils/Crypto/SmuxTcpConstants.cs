/*
 * Shared buffer sizes, timeouts and single-byte markers; only OperationIdSize is computed at run
 * time.
 */
using System;

namespace Veltelio.Utils.Crypto
{
	public class SmuxTcpConstants
	{
		public const int NetworkBufferSize = 2048;
		public const int MessageBufferSize = 8192;
		public const int WebMessageBufferSize = 10000000;

		public const int TimestampSize = 13;

		public const int VimSize = 8;

		// ReSharper disable once InconsistentNaming
		public static int OperationIdSize = Guid.Empty.ToString().Length * 2;

		public const int SshConnectTimeoutSeconds = 60; // UNITY_IGNORE

		public const byte NullByte = 0;
		public const byte MessageBeginDefault = 1; // SOH, Start of Heading, ASCII 1
		public const byte MessageBeginSlaveMaster = 3;
		public const byte MessageBeginReserved = 4;
		public const byte MessageBeginError = 5;
		public const byte MessageBeginDebug = 6;

		/// <summary>
		/// Equals MessageBeginDebug, the highest MessageBegin value above, and must be raised if a
		/// higher one is added.
		/// </summary>
		public const byte MessageBeginMax = 6;

		public const byte MessageHeaderBegin = 7;

		public const byte MessageEndStx = 2; // STX, Start of Text, ASCII 2
		public const byte MessageEndLf = 10; // \n , ASCII 10
		public const byte MessageEndCr = 13;
		public const byte MessageEndBracket = 62;  // Offset to handle old '>' separators

		public const byte MessageBeginSquareBracket = 91; // For websocket handshake
		public const byte MessageEndSquareBracket = 93; //Websocket handshake

		public const byte ChannelSelect = 26;
		public const byte ChannelEscape = 27;
		public const byte ChannelEscapeOffset = 32;
		public const byte ChannelZero = 48;

		public const byte TelnetCmdBegin = 255;

		public const byte TlsClientHello = 22;
	}
}
