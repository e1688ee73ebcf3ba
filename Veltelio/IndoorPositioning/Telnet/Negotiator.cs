/*
 * Runs a server-side telnet line editor over one TCP client. The constructor sends option offers
 * at once. Each ReadLine call then pulls bytes one at a time, answers IAC negotiation and
 * terminal-type subnegotiation, and applies escape-sequence cursor moves, history and edits to the
 * _cmd buffer, echoing the changes back. The cursor, history, pending-newline and subnegotiation
 * state live in fields and carry across calls. The first byte received decides raw mode for the
 * rest of the session. Every output path ends in Write(byte[]), which turns LF into CR LF and
 * drops bare CR.
 */
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.IndoorPositioning.Telnet
{
	public class Negotiator : IDisposable
	{
		/// <summary>
		/// Bytes of the line being edited; _cmdPos is the cursor index into it and stays within
		/// 0.._cmd.Count.
		/// </summary>
		private readonly List<byte> _cmd = new List<byte>();
		private readonly BufferedNetworkStream _stream;
		private readonly SingleByteReader _reader;
		/// <summary>
		/// Collects the payload bytes of an open subnegotiation until IAC SE arrives.
		/// </summary>
		private readonly PoolMemoryStream _subData = new PoolMemoryStream();
		/// <summary>
		/// Stays true until the terminal-type reply reads "ansi"; while true, byte 127 acts as
		/// backspace rather than delete-at-cursor.
		/// </summary>
		private bool _clientLinux = true;


		#region telnet commands
		const byte IAC = 255;   // interpret as command:
		const byte WILL = 251;   // I will use option
		const byte WONT = 252;   // I won't use option
		const byte DO = 253;   // please, you use option
		const byte DONT = 254;   // you are not to use option

		const byte SUB_BEG = 250;  // beginning of subnegotiation
		const byte SUB_END = 240;

		const byte INT = 244;
		const byte INT_WIN = 3;
		#endregion
		#region telnet comboptions
		const byte NUL = 0;
		const byte ECHO = 1;
		const byte SGA = 3;
		const byte TERM = 24;
		/// <summary>
		/// Option code of the open subnegotiation, or 0 when none is open.
		/// </summary>
		private byte _subnegotiation;
		#endregion

		// terminal modes
		const byte CR = (byte)'\r';
		const byte LF = (byte)'\n';
		const byte BACKSPACE = 8;
		const byte DELETE = 127;
		const byte ARROW = 27;
		const byte ARROW_ACTION = (byte)'[';
		const byte HOME = (byte)'1';
		const byte HOME2 = (byte)'7';
		const byte INSERT = (byte)'2';
		const byte DELETE_A = (byte)'3';
		const byte END = (byte)'4';
		const byte END2 = (byte)'8';
		const byte PGUP = (byte)'5';
		const byte PGDWN = (byte)'6';
		const byte UP = (byte)'A';
		const byte DOWN = (byte)'B';
		const byte RIGHT = (byte)'C';
		const byte LEFT = (byte)'D';

		private static readonly Encoding EncUtf8 = Encoding.UTF8;
		private static readonly Encoding Enc437 = Encoding.GetEncoding(437);
		private static readonly Encoding EncAscii = Encoding.ASCII;

		public Negotiator(TcpClient client)
		{
			_stream = new BufferedNetworkStream(client);
			_reader = new SingleByteReader(_stream);
			// The option offers go out before any read, so the client's first byte is normally its
			// IAC reply.
			Init();
		}


		/// <summary>
		/// Flush and stream disposal run as a background task, so Dispose can return before they
		/// finish; _subData is released right away.
		/// </summary>
		public void Dispose()
		{
			// ReSharper disable once MethodSupportsCancellation
			AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
			{
				await _stream.FlushAsync();
				_stream.Dispose();
			});
			_subData.Dispose();
		}

		private void Init()
		{
			Write(IAC, WILL, ECHO); // i'll echo on server side
			Write(IAC, WILL, SGA); // suppress go ahead (prevents the line mode)
			// Asks the client for its terminal type; the client's WILL TERM is answered in
			// ReadLine with a SEND request.
			Write(IAC, DO, TERM);
		}
		/// <summary>
		/// Decodes the whole buffer as UTF-8 on every access.
		/// </summary>
		private string CmdString => Encoding.UTF8.GetString(_cmd.ToArray());
		/// <summary>
		/// Cleared on the first byte of the session, so raw detection happens once per instance and
		/// not once per ReadLine.
		/// </summary>
		private bool _firstRead = true;
		private bool _clientRaw;
		private bool _ansi;
		/// <summary>
		/// Returns the line without its terminator; cancellation and client interrupts surface as
		/// exceptions from the reads or as IOException.
		/// </summary>
		public async Task<string> ReadLine(CancellationToken cancel, string prompt = null, bool password = false)
		{
			if (prompt != null)
			{
				Write(prompt);
			}

			_cmd.Clear();
			this._cmdPos = 0;
			while (true)
			{
				byte b = await _reader.ReadAsync(cancel);
				// Worked case: CR NUL from a client sets _skipNewline on CR, then the NUL becomes
				// LF and is swallowed, giving one line end.
				if (b == NUL) b = LF; // linux telnet has wired behavior on enter key, it's sends 0

				if (_firstRead)
				{
					_firstRead = false;
					if (b != IAC)
					{
						_clientRaw = true;
					}
				}

				// Set by a CR, possibly in the previous call, so the LF of a CR LF pair does not
				// produce an extra empty line.
				if (_skipNewline)
				{
					_skipNewline = false;
					if (b == LF)
						continue;
				}

				// write out raw stream if client done subnegotiation
				if (_subnegotiation != 0 && b != IAC)
				{
					_subData.Add(b);
					continue;
				}

				// Raw clients get no echo, no editing and no option handling; bytes are collected
				// until CR or LF.
				if (_clientRaw)
				{
					if (b is LF or CR)
					{
						if (b == CR) _skipNewline = true;
						return CmdString;
					}
					this._cmd.Add(b);
					this._cmdPos++;
					continue;
				}

				switch (b)
				{
					case IAC:
					{
						byte action = await _reader.ReadAsync(cancel);
						if (action == SUB_END)
						{
							byte[] data = _subData.FlushToArray();
							// Worked case: IAC SB TERM 0 "ANSI" IAC SE; the leading 0 was turned
							// into LF above, Trim drops it, and lowercasing yields "ansi".
							if (_subnegotiation == TERM)
							{
								// that not exactly true, maybe this client2server telnet agreement, but it's seems to work.
								if (Encoding.UTF8.GetString(data).Trim().ToLowerInvariant() == "ansi")
								{
									_clientLinux = false;
									_ansi = true;
								}
							}
							_subnegotiation = 0;
							continue;
						}

						switch (action)
						{
							case INT:
								throw new IOException("Interrupt from client");
							case SUB_BEG:
							{
								// The option byte is stored, and the bytes that follow go to
								// _subData until IAC SE.
								byte sub = await _reader.ReadAsync(cancel);
								this._subnegotiation = sub;

								continue;
							}

							case WILL:
							{
								byte data = await _reader.ReadAsync(cancel);
								if (data == TERM)
								{
									//Last set of subnegotiation
									Write(IAC, SUB_BEG, TERM, 1, IAC, SUB_END);
									continue;
								}
								else
								{
									Write(IAC, DONT, data);
								}
								continue;
							}

							case DO:
							{
								byte data = await _reader.ReadAsync(cancel);
								// ECHO and SGA were offered in Init, so DO for them only accepts
								// the offer and needs no reply; other DO requests get WONT.
								if (data == ECHO)
									// client bug
									continue;
								if (data == SGA)
									// client bug
									continue;

								Write(IAC, WONT, data);
								continue;
							}

							case WONT:
								// client bug
								await _reader.ReadAsync(cancel);
								continue;

							case DONT:
								// client bug
								await _reader.ReadAsync(cancel);
								continue;

							// A doubled IAC (an escaped data byte 255) is dropped.
							case IAC:
								// client bug, here
								continue;

							default:
								throw new IOException("Unknown action: " + BitConverter.ToString(new[] { action }));
						}
					}

					case LF:
					case CR:
						// ReSharper disable once PossibleUnintendedReferenceComparison
						if (b == CR)
							this._skipNewline = true;

						// The newline is echoed before returning, since the client does not echo
						// for itself.
						WriteLine();
						if (!password)
						{
							// Password lines never enter history; the browse position resets so
							// the next UP starts from the newest entry.
							SaveCurrentCommandToHistory();
							_cmdHistoryPos = null;
						}
						return CmdString;

					case INT_WIN:
						// Byte 3 arriving as plain data ends the session the same way IAC INT
						// does.
						throw new IOException("Interrupt from client");

					case ARROW:
					{
						// Escape sequences are read as ESC, then '[', then a code byte; when the
						// second byte is not '[', both bytes are discarded.
						byte a = await _reader.ReadAsync(cancel);
						byte action = a;
						byte n = await _reader.ReadAsync(cancel);

						if (action != ARROW_ACTION)
						{
							continue;
						}

						switch (n)
						{
							case HOME:
							case HOME2:
							{
								// Numbered keys arrive as ESC [ digit plus one trailing byte,
								// which is read and ignored; the letter arrow codes have no
								// trailing byte.
								await _reader.ReadAsync(cancel);
								while (_cmdPos > 0)
								{
									Write(ARROW, ARROW_ACTION, LEFT);
									this._cmdPos--;
								}
								continue;
							}

							case INSERT:
								await _reader.ReadAsync(cancel);
								continue;

							case DELETE_A:
							{
								await _reader.ReadAsync(cancel);
								// Worked case: "abcd" with cursor at 1 becomes "acd"; "cd " is
								// redrawn, then the loop runs i=4,3,2, three left moves back to
								// column 1.
								if (_cmdPos < _cmd.Count)
								{
									_cmd.RemoveAt(_cmdPos);
									Write(password, _cmd.Skip(_cmdPos).ToArray());
									Write(" ");
									for (int i = _cmd.Count + 1; i > _cmdPos; i--)
									{
										Write(ARROW, ARROW_ACTION, LEFT);
									}
								}
								continue;
							}

							case END:
							case END2:
							{
								await _reader.ReadAsync(cancel);
								while (_cmdPos < _cmd.Count)
								{
									Write(ARROW, ARROW_ACTION, RIGHT);
									this._cmdPos++;
								}
								continue;
							}

							case PGUP:
								await _reader.ReadAsync(cancel);
								continue;

							case PGDWN:
								await _reader.ReadAsync(cancel);
								continue;

							case RIGHT:
							{
								if (_cmdPos < _cmd.Count)
								{
									this._cmdPos++;
									Write(ARROW, ARROW_ACTION, RIGHT);
								}
								continue;
							}

							case LEFT:
							{
								if (_cmdPos > 0)
								{
									this._cmdPos--;
									Write(ARROW, ARROW_ACTION, LEFT);
								}
								continue;
							}

							case UP:
								if (password) continue;

								if (_cmdHistory.Count == 0) continue;
								// Worked case: history [a,b] with "c" typed gives pos=1, saves to
								// [a,b,c] and shows "b"; DOWN then shows "c", and another DOWN
								// reaches Count, clears pos and shows an empty line.
								if (_cmdHistoryPos == null)
								{
									_cmdHistoryPos = _cmdHistory.Count - 1;
									SaveCurrentCommandToHistory();
								}
								else if (_cmdHistoryPos > 0)
								{
									_cmdHistoryPos--;
								}
								WriteHistoryCommand();
								continue;

							case DOWN:
								if (password) continue;

								// With no browse position, DOWN only stores the typed line in
								// history and leaves the display unchanged.
								if (_cmdHistoryPos == null)
								{
									// not initialized yet
									SaveCurrentCommandToHistory();
									continue;
								}
								_cmdHistoryPos++;
								if (_cmdHistoryPos == _cmdHistory.Count) _cmdHistoryPos = null;

								WriteHistoryCommand();
								continue;
							default:
								continue;
						}
					}

					case BACKSPACE:
						// Steps left one column, then erases like delete-at-cursor: it redraws the
						// tail, blanks the stale last cell and returns the cursor.
						if (_cmdPos > 0)
						{
							this._cmdPos--;
							Write(ARROW, ARROW_ACTION, LEFT);
							_cmd.RemoveAt(_cmdPos);
							Write(password, _cmd.Skip(_cmdPos).ToArray());
							Write(" ");
							for (int i = _cmd.Count + 1; i > this._cmdPos; i--)
							{
								Write(ARROW, ARROW_ACTION, LEFT);
							}
						}
						continue;

					case DELETE:
						// Assumed-Linux clients send 127 for backspace, so the cursor first steps
						// left; after an "ansi" reply it deletes at the cursor.
						if (_clientLinux) // confirmed on linuxmint
						{
							if (_cmdPos == 0)
							{
								continue;
							}
							this._cmdPos--;
							Write(ARROW, ARROW_ACTION, LEFT);
						}

						if (_cmdPos < _cmd.Count)
						{
							_cmd.RemoveAt(_cmdPos);
							Write(password, _cmd.Skip(_cmdPos).ToArray());
							Write(" ");
							for (int i = _cmd.Count + 1; i > this._cmdPos; i--)
							{
								Write(ARROW, ARROW_ACTION, LEFT);
							}
						}
						break;;

					default:
					{
						// Propably char
						if (!char.IsControl((char)b))
						{
							// Worked case: "ac" with cursor 1, typing 'b' gives "abc" and cursor
							// 2; "b" then "c" are echoed, and the loop runs i=3, one left move
							// back to column 2.
							_cmd.Insert(_cmdPos++, b);
							Write(password, b);
							Write(password, _cmd.Skip(_cmdPos).ToArray());

							for (int i = _cmd.Count; i > this._cmdPos; i--)
							{
								Write(ARROW, ARROW_ACTION, LEFT);
							}
						}
						break;
					}
				}
			}
		}
		// We using history only on linux clients.
		// Windows telnet is not support telnet protocol(I supose), so I'm unable to catch control characters.
		// Also for linux telnet clients, we should check delete button(see above)

		int? _cmdHistoryPos;
		/// <summary>
		/// Lives as long as the instance, so history spans every ReadLine call on one connection.
		/// </summary>
		readonly List<string> _cmdHistory = new List<string>();
		int _cmdPos;
		bool _skipNewline;

		/// <summary>
		/// Skips empty lines and a line equal to the newest entry, so repeated commands are stored
		/// once.
		/// </summary>
		private void SaveCurrentCommandToHistory()
		{
			if (CmdString.Length <= 0)
			{
				return;
			}
			if (_cmdHistory.LastOrDefault() == CmdString)
			{
				return;
			}

			_cmdHistory.Add(CmdString);
		}
		/// <summary>
		/// Moves to the end of the line, erases each cell with left, space, left, then loads the
		/// selected entry (empty when the position is null) with the cursor placed after it.
		/// </summary>
		private void WriteHistoryCommand()
		{
			// move to the end of line
			while (_cmdPos < _cmd.Count)
			{
				this._cmdPos++;
				Write(ARROW, ARROW_ACTION, RIGHT);
			}
			// delete all chars
			while (_cmdPos > 0)
			{
				this._cmdPos--;
				Write(ARROW, ARROW_ACTION, LEFT);
				Write(" ");
				Write(ARROW, ARROW_ACTION, LEFT);
			}

			byte[] b = (_cmdHistoryPos != null ? Encoding.UTF8.GetBytes(_cmdHistory[_cmdHistoryPos.Value]) : new byte[0]);
			_cmdPos = b.Length;

			_cmd.Clear();
			_cmd.AddRange(b);
			Write(b);
		}

		public void WriteLine(string line = null)
		{
			if (line != null) Write(line);
			Write("\n");
		}

		/// <summary>
		/// In ANSI mode the box-drawing characters are swapped for ASCII lookalikes; other
		/// non-ASCII text goes through code page 437 to the ASCII encoder's replacement character.
		/// </summary>
		private void Write(string s)
		{
			if (_ansi)
			{
				Write(Encoding.Convert(Enc437, EncAscii, Enc437.GetBytes(
					s.Replace('┌', '_').Replace('└', '\\').Replace('├', '|').Replace('┬', '_').Replace('─', '_').Replace('│', '|')
					)));
			}
			else
			{
				Write(EncUtf8.GetBytes(s));
			}
		}

		/// <summary>
		/// Masks by byte count, so one multi-byte UTF-8 character shows as several asterisks.
		/// </summary>
		private void Write(bool stars, params byte[] bytes)
		{
			if (!stars)
			{
				Write(bytes);
				return;
			}
			for (int i = 0; i < bytes.Length; i++)
			{
				Write("*");
			}
		}
		/// <summary>
		/// Newline translation happens here for every output path: each LF goes out as CR LF and
		/// each lone CR is dropped.
		/// </summary>
		private void Write(params byte[] bytes)
		{
			using (var o = new PoolMemoryStream())
			{
				foreach (byte b in bytes)
				{
					switch (b)
					{
						case CR:
							continue;
						case LF:
							o.Add(CR,LF);
							continue;
					}
					o.Add(b);
				}

				bytes = o.FlushToArray();
				_stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
