/*
 * Stand-in for SQL Server, for machines where no SQL Server can be had. It is not SQL Server: it
 * speaks enough TDS 7.4 over TCP on 127.0.0.1 for SqlClient to log in, run SQL batches and call
 * stored procedures, and keeps the data in a SQLite file (Mono.Data.Sqlite).
 *
 * Usage: mono SqlServerStandIn.exe <port> <sqlite database file> <schema script>
 *
 * On start it runs the script's CREATE TABLE batches on SQLite and reads each CREATE PROCEDURE into
 * its name, parameters and statements. All it knows of the application comes from that script.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
	/// <summary>
	/// Imitates a SQL Server endpoint for SqlClient. Main loads the schema script, creating its
	/// tables in SQLite and parsing its procedures into Procedure objects, then serves each TCP
	/// client on its own thread. Serve reads TDS messages and answers prelogin and login with fixed
	/// tokens. It passes batches and RPC calls to RunStatement, which rewrites a few T-SQL
	/// functions and runs each statement on the shared SQLite file. Column, TokenWriter and
	/// TdsReader convert values to and from TDS bytes.
	/// </summary>
	class ProcedureParameter
	{
		public string Name;
		public string Type;
		public bool Output;
	}

	class Procedure
	{
		public string Name;
		public List<ProcedureParameter> Parameters = new List<ProcedureParameter>();
		public List<string> Statements = new List<string>();
	}

	/// <summary>A value sent by the client, with the name it was sent under.</summary>
	class RpcParameter
	{
		public string Name;
		public bool Output;
		public object Value;
	}

	class Program
	{
		static readonly Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
		static readonly object databaseLock = new object();
		static string connectionString;

		static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: SqlServerStandIn.exe <port> <database file> <schema script>");
				return 2;
			}
			int port = int.Parse(args[0]);
			connectionString = "Data Source=" + args[1] + ";Version=3;";
			LoadScript(File.ReadAllText(args[2]));

			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread session = new Thread(() => Serve(client));
				session.IsBackground = true;
				session.Start();
			}
		}

		#region Script

		static void LoadScript(string script)
		{
			string[] batches = Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
			using (SqliteConnection connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				foreach (string batch in batches)
				{
					string text = Regex.Replace(batch, @"^\s*--.*$", "", RegexOptions.Multiline).Trim();
					// Only CREATE TABLE and CREATE PROCEDURE batches are used; any other batch in
					// the script is skipped, where SQL Server would run it.
					if (Regex.IsMatch(text, @"^CREATE\s+TABLE\b", RegexOptions.IgnoreCase))
					{
						// SQLite reads T-SQL column types as they are, but not IDENTITY, and the file
						// keeps its tables between runs.
						text = Regex.Replace(text, @"^CREATE\s+TABLE\b", "CREATE TABLE IF NOT EXISTS", RegexOptions.IgnoreCase);
						text = Regex.Replace(text, @"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
						using (SqliteCommand command = new SqliteCommand(text, connection))
							command.ExecuteNonQuery();
					}
					else if (Regex.IsMatch(text, @"^CREATE\s+PROC(EDURE)?\b", RegexOptions.IgnoreCase))
					{
						Procedure procedure = ParseProcedure(text);
						procedures[procedure.Name] = procedure;
					}
				}
			}
		}

		static Procedure ParseProcedure(string text)
		{
			Match header = Regex.Match(text, @"^CREATE\s+PROC(EDURE)?\s+(\[?dbo\]?\.)?\[?(?<name>\w+)\]?(?<parameters>.*?)\bAS\b(?<body>.*)$",
				RegexOptions.IgnoreCase | RegexOptions.Singleline);
			Procedure procedure = new Procedure();
			procedure.Name = header.Groups["name"].Value;
			foreach (Match parameter in Regex.Matches(header.Groups["parameters"].Value,
				@"@(?<name>\w+)\s+(?<type>\w+(\s*\([^)]*\))?)(?<output>\s+OUT(PUT)?\b)?", RegexOptions.IgnoreCase))
			{
				ProcedureParameter declared = new ProcedureParameter();
				declared.Name = parameter.Groups["name"].Value;
				declared.Type = parameter.Groups["type"].Value;
				declared.Output = parameter.Groups["output"].Success;
				procedure.Parameters.Add(declared);
			}
			procedure.Statements.AddRange(SplitStatements(header.Groups["body"].Value));
			return procedure;
		}

		static List<string> SplitStatements(string text)
		{
			List<string> statements = new List<string>();
			StringBuilder current = new StringBuilder();
			bool quoted = false;
			foreach (char c in text)
			{
				if (c == '\'') quoted = !quoted;
				if (c == ';' && !quoted)
				{
					if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
					current.Length = 0;
				}
				else current.Append(c);
			}
			if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
			return statements;
		}

		#endregion

		#region Session

		static void Serve(TcpClient client)
		{
			try
			{
				using (client)
				using (NetworkStream stream = client.GetStream())
				using (SqliteConnection connection = new SqliteConnection(connectionString))
				{
					connection.Open();
					while (true)
					{
						byte type;
						byte[] message = ReadMessage(stream, out type);
						if (message == null) return;
						TokenWriter response = new TokenWriter();
						switch (type)
						{
							case 0x12: // PRELOGIN
								WritePreLogin(response);
								break;
							case 0x10: // LOGIN7: a stand-in keeps no accounts, so any login is accepted
								WriteLoginAck(response);
								break;
							case 0x01: // SQL batch
								// One lock serializes batches and RPC calls from all sessions,
								// unlike SQL Server, which runs sessions concurrently.
								lock (databaseLock) RunBatch(connection, message, response);
								break;
							case 0x03: // RPC
								lock (databaseLock) RunRpc(connection, message, response);
								break;
							case 0x06: // attention
								// Attention gets a DONE carrying the attention flag and nothing
								// else. Each request finishes before the next message is read, so
								// nothing is cancelled, whereas SQL Server stops the running
								// request.
								response.Done(0xFD, 0x20, 0, 0);
								break;
							default:
								return;
						}
						WriteMessage(stream, 0x04, response.ToArray());
					}
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException)) Console.Error.WriteLine(e);
			}
		}

		static byte[] ReadMessage(Stream stream, out byte type)
		{
			MemoryStream message = new MemoryStream();
			type = 0;
			while (true)
			{
				byte[] header = ReadExactly(stream, 8);
				if (header == null) return null;
				type = header[0];
				int length = (header[2] << 8) | header[3];
				byte[] body = ReadExactly(stream, length - 8);
				if (body == null) return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 0x01) != 0) return message.ToArray();
			}
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0) return null;
				read += n;
			}
			return buffer;
		}

		static void WriteMessage(Stream stream, byte type, byte[] data)
		{
			const int packetData = 4096 - 8;
			int offset = 0;
			byte packetId = 1;
			do
			{
				int length = Math.Min(packetData, data.Length - offset);
				bool last = offset + length >= data.Length;
				byte[] packet = new byte[length + 8];
				packet[0] = type;
				packet[1] = (byte)(last ? 0x01 : 0x00);
				packet[2] = (byte)((length + 8) >> 8);
				packet[3] = (byte)(length + 8);
				packet[6] = packetId++;
				Buffer.BlockCopy(data, offset, packet, 8, length);
				stream.Write(packet, 0, packet.Length);
				offset += length;
			} while (offset < data.Length);
			stream.Flush();
		}

		static void WritePreLogin(TokenWriter response)
		{
			// VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, THREADID, MARS, terminator.
			byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				response.Byte((byte)i);
				response.Byte((byte)(offset >> 8)); response.Byte((byte)offset);
				response.Byte((byte)(options[i].Length >> 8)); response.Byte((byte)options[i].Length);
				offset += options[i].Length;
			}
			response.Byte(0xFF);
			foreach (byte[] option in options) response.Bytes(option);
		}

		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		static void WriteLoginAck(TokenWriter response)
		{
			TokenWriter change = new TokenWriter();
			change.Byte(1); change.BVarChar("NetPolls"); change.BVarChar("master");
			response.Token(0xE3, change);

			change = new TokenWriter();
			change.Byte(7); change.Byte((byte)Collation.Length); change.Bytes(Collation); change.Byte(0);
			response.Token(0xE3, change);

			change = new TokenWriter();
			change.Byte(4); change.BVarChar("4096"); change.BVarChar("4096");
			response.Token(0xE3, change);

			TokenWriter ack = new TokenWriter();
			ack.Byte(1);
			ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			ack.BVarChar("SQL Server stand-in");
			ack.Bytes(new byte[] { 11, 0, 0, 0 });
			response.Token(0xAD, ack);
			response.Done(0xFD, 0x00, 0, 0);
		}

		#endregion

		#region Requests

		static int SkipAllHeaders(byte[] message)
		{
			return BitConverter.ToInt32(message, 0);
		}

		static void RunBatch(SqliteConnection connection, byte[] message, TokenWriter response)
		{
			int start = SkipAllHeaders(message);
			string text = Encoding.Unicode.GetString(message, start, message.Length - start);
			Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			try
			{
				foreach (string statement in SplitStatements(text))
					RunStatement(connection, statement, variables, response, 0xFD);
				response.Done(0xFD, 0x00, 0, 0);
			}
			catch (SqliteException e)
			{
				response.Error(e.Message, "");
				response.Done(0xFD, 0x02, 0, 0);
			}
		}

		static void RunRpc(SqliteConnection connection, byte[] message, TokenWriter response)
		{
			TdsReader reader = new TdsReader(message, SkipAllHeaders(message));
			int nameLength = reader.UShort();
			// A procedure sent by ID becomes the name "sp_" plus the ID, which matches no parsed
			// procedure and gives a not-found error. SQL Server instead runs the system procedure
			// for that ID.
			string name = nameLength == 0xFFFF ? "sp_" + reader.UShort() : reader.Unicode(nameLength);
			reader.UShort(); // option flags
			List<RpcParameter> sent = new List<RpcParameter>();
			while (!reader.AtEnd)
			{
				RpcParameter parameter = new RpcParameter();
				parameter.Name = reader.Unicode(reader.Byte());
				parameter.Output = (reader.Byte() & 0x01) != 0;
				parameter.Value = reader.TypedValue();
				sent.Add(parameter);
			}

			Procedure procedure;
			if (!procedures.TryGetValue(name, out procedure))
			{
				response.Error("Could not find stored procedure '" + name + "'.", name);
				response.Done(0xFE, 0x02, 0, 0);
				return;
			}

			Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (ProcedureParameter declared in procedure.Parameters)
				variables[declared.Name] = null;
			foreach (RpcParameter parameter in sent)
				variables[parameter.Name.TrimStart('@')] = parameter.Value;

			try
			{
				foreach (string statement in procedure.Statements)
					RunStatement(connection, statement, variables, response, 0xFF);
			}
			catch (SqliteException e)
			{
				response.Error(e.Message, procedure.Name);
				response.Done(0xFE, 0x02, 0, 0);
				return;
			}

			// The return status is always 0, unlike SQL Server, which sends the value given by the
			// procedure's RETURN statement.
			response.Byte(0x79); response.Int(0);
			for (int i = 0; i < sent.Count; i++)
			{
				if (!sent[i].Output) continue;
				ProcedureParameter declared = procedure.Parameters.Find(p => string.Equals(p.Name, sent[i].Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
				string type = declared != null ? declared.Type : null;
				object value = variables[sent[i].Name.TrimStart('@')];
				response.Byte(0xAC);
				response.UShort(i);
				response.BVarChar(sent[i].Name);
				response.Byte(0x01);
				response.Int(0);
				response.UShort(0x0001);
				Column column = Column.For(sent[i].Name, type, value);
				column.WriteInfo(response);
				column.WriteValue(response, value);
			}
			response.Done(0xFE, 0x00, 0, 0);
		}

		/// <summary>
		/// Runs one statement on SQLite with the variables that it names bound as parameters.
		/// "SET @x = expr" keeps the value of expr in @x; any other statement is run as it is.
		/// </summary>
		static void RunStatement(SqliteConnection connection, string statement, Dictionary<string, object> variables, TokenWriter response, byte doneToken)
		{
			string text = Regex.Replace(statement, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
			Match assignment = Regex.Match(text, @"^SET\s+@(?<name>\w+)\s*=\s*(?<expression>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (assignment.Success)
				text = "SELECT " + assignment.Groups["expression"].Value;
			else if (Regex.IsMatch(text, @"^SET\s", RegexOptions.IgnoreCase))
				return; // session options such as SET NOCOUNT have no meaning here

			using (SqliteCommand command = new SqliteCommand(text, connection))
			{
				foreach (KeyValuePair<string, object> variable in variables)
				{
					if (Regex.IsMatch(text, "@" + variable.Key + @"\b", RegexOptions.IgnoreCase))
						command.Parameters.AddWithValue("@" + variable.Key, ToSqlite(variable.Value));
				}

				if (assignment.Success)
				{
					object value = command.ExecuteScalar();
					variables[assignment.Groups["name"].Value] = value is DBNull ? null : value;
					return;
				}

				const int more = 0x11; // DONE_MORE | DONE_COUNT
				if (Regex.IsMatch(text, @"^(SELECT|WITH)\b", RegexOptions.IgnoreCase))
				{
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						Column[] columns = new Column[reader.FieldCount];
						List<object[]> rows = new List<object[]>();
						while (reader.Read())
						{
							object[] row = new object[reader.FieldCount];
							reader.GetValues(row);
							rows.Add(row);
						}
						for (int i = 0; i < columns.Length; i++)
							columns[i] = Column.For(reader.GetName(i), reader.GetDataTypeName(i), rows.Count > 0 ? rows[0][i] : null);

						response.Byte(0x81);
						response.UShort(columns.Length);
						foreach (Column column in columns)
						{
							response.Int(0);
							response.UShort(0x0001);
							column.WriteInfo(response);
							response.BVarChar(column.Name);
						}
						foreach (object[] row in rows)
						{
							response.Byte(0xD1);
							for (int i = 0; i < columns.Length; i++)
								columns[i].WriteValue(response, row[i]);
						}
						response.Done(doneToken, more, 0xC1, rows.Count);
					}
				}
				else
				{
					int count = command.ExecuteNonQuery();
					response.Done(doneToken, more, 0xC3, count);
				}
			}
		}

		static object ToSqlite(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is bool) return (bool)value ? 1 : 0;
			if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
			return value;
		}

		#endregion
	}

	/// <summary>A column or output value as TDS sends it: int, bit, datetime, float or nvarchar.</summary>
	class Column
	{
		public string Name;
		public char Kind; // i(nt), b(it), d(atetime), f(loat), s(tring)

		public static Column For(string name, string declaredType, object value)
		{
			Column column = new Column();
			column.Name = name;
			string type = (declaredType ?? "").ToLowerInvariant();
			if (type.Contains("bit")) column.Kind = 'b';
			else if (type.Contains("int")) column.Kind = 'i';
			else if (type.Contains("date") || type.Contains("time")) column.Kind = 'd';
			else if (type.Contains("char") || type.Contains("text")) column.Kind = 's';
			else if (type.Contains("real") || type.Contains("float") || type.Contains("double")) column.Kind = 'f';
			else if (value is long || value is int) column.Kind = 'i';
			else if (value is double) column.Kind = 'f';
			else column.Kind = 's';
			return column;
		}

		public void WriteInfo(TokenWriter writer)
		{
			switch (Kind)
			{
				case 'i': writer.Byte(0x26); writer.Byte(4); break;
				case 'b': writer.Byte(0x68); writer.Byte(1); break;
				case 'd': writer.Byte(0x6F); writer.Byte(8); break;
				case 'f': writer.Byte(0x6D); writer.Byte(8); break;
				default: writer.Byte(0xE7); writer.UShort(8000); writer.Bytes(Program.Collation); break;
			}
		}

		public void WriteValue(TokenWriter writer, object value)
		{
			if (value == null || value is DBNull)
			{
				if (Kind == 's') writer.UShort(0xFFFF);
				else writer.Byte(0);
				return;
			}
			switch (Kind)
			{
				case 'i': writer.Byte(4); writer.Int(Convert.ToInt32(value)); break;
				case 'b': writer.Byte(1); writer.Byte((byte)(Convert.ToInt64(value) != 0 ? 1 : 0)); break;
				case 'f': writer.Byte(8); writer.Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
				case 'd':
					DateTime date = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
					writer.Byte(8);
					writer.Int((date.Date - new DateTime(1900, 1, 1)).Days);
					writer.Int((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
					break;
				default:
					byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
					writer.UShort(text.Length);
					writer.Bytes(text);
					break;
			}
		}
	}

	/// <summary>Builds a response in TDS's little-endian layout.</summary>
	class TokenWriter
	{
		readonly MemoryStream buffer = new MemoryStream();

		public int Length { get { return (int)buffer.Length; } }
		public byte[] ToArray() { return buffer.ToArray(); }
		public void Byte(byte value) { buffer.WriteByte(value); }
		public void Bytes(byte[] value) { buffer.Write(value, 0, value.Length); }
		public void UShort(int value) { Bytes(BitConverter.GetBytes((ushort)value)); }
		public void Int(int value) { Bytes(BitConverter.GetBytes(value)); }

		public void BVarChar(string value)
		{
			Byte((byte)value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		public void Done(byte token, int status, int command, long count)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Bytes(BitConverter.GetBytes(count));
		}

		public void Error(string message, string procedure)
		{
			TokenWriter error = new TokenWriter();
			// Every error carries number 50000, state 1 and severity 16 whatever went wrong,
			// unlike SQL Server, which reports its own number and severity for each kind of error.
			error.Int(50000);
			error.Byte(1);
			error.Byte(16);
			error.UShort(message.Length);
			error.Bytes(Encoding.Unicode.GetBytes(message));
			error.BVarChar("stand-in");
			error.BVarChar(procedure);
			error.Int(1);
			Token(0xAA, error);
		}

		/// <summary>Writes a token whose body follows its type and a two-byte length.</summary>
		public void Token(byte type, TokenWriter body)
		{
			Byte(type);
			UShort(body.Length);
			Bytes(body.ToArray());
		}
	}

	/// <summary>Reads the parameters of an RPC request.</summary>
	class TdsReader
	{
		readonly byte[] data;
		int position;

		public TdsReader(byte[] data, int position)
		{
			this.data = data;
			this.position = position;
		}

		public bool AtEnd { get { return position >= data.Length || data[position] == 0xFF || data[position] == 0x80; } }
		public byte Byte() { return data[position++]; }
		public int UShort() { int value = BitConverter.ToUInt16(data, position); position += 2; return value; }
		public byte[] Take(int count) { byte[] value = new byte[count]; Buffer.BlockCopy(data, position, value, 0, count); position += count; return value; }
		public string Unicode(int characters) { return Encoding.Unicode.GetString(Take(characters * 2)); }

		/// <summary>Reads TYPE_INFO and the value that follows it.</summary>
		public object TypedValue()
		{
			byte type = Byte();
			switch (type)
			{
				case 0x26: // INTN
				case 0x68: // BITN
				case 0x6F: // DATETIMN
				case 0x6D: // FLTN
				{
					Byte();
					int length = Byte();
					if (length == 0) return null;
					byte[] value = Take(length);
					if (type == 0x68) return value[0] != 0;
					if (type == 0x6D) return length == 8 ? BitConverter.ToDouble(value, 0) : BitConverter.ToSingle(value, 0);
					if (type == 0x6F)
					{
						if (length == 4)
							return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(value, 0)).AddMinutes(BitConverter.ToUInt16(value, 2));
						return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(value, 0)).AddMilliseconds(Math.Round(BitConverter.ToInt32(value, 4) / 0.3));
					}
					if (length == 1) return (long)value[0];
					if (length == 2) return (long)BitConverter.ToInt16(value, 0);
					if (length == 4) return (long)BitConverter.ToInt32(value, 0);
					return BitConverter.ToInt64(value, 0);
				}
				case 0xE7: // NVARCHAR
				case 0xEF: // NCHAR
				case 0xA7: // VARCHAR
				case 0xAF: // CHAR
				{
					int maxLength = UShort();
					Take(5);
					byte[] value;
					if (maxLength == 0xFFFF)
					{
						ulong total = BitConverter.ToUInt64(Take(8), 0);
						if (total == ulong.MaxValue) return null;
						MemoryStream chunks = new MemoryStream();
						while (true)
						{
							int chunk = BitConverter.ToInt32(Take(4), 0);
							if (chunk == 0) break;
							chunks.Write(Take(chunk), 0, chunk);
						}
						value = chunks.ToArray();
					}
					else
					{
						int length = UShort();
						if (length == 0xFFFF) return null;
						value = Take(length);
					}
					return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(value) : Encoding.GetEncoding(1252).GetString(value);
				}
				default:
					throw new NotSupportedException("TDS type 0x" + type.ToString("X2") + " is not served by the stand-in");
			}
		}
	}
}
