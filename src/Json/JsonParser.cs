using System.Collections;
using System.Globalization;
using System.Text;

namespace Json
{
	/// <summary>
	/// Reads and writes JSON text. Objects decode to Hashtable (string keys), arrays to ArrayList,
	/// strings to string, true/false to bool and null to null. A whole number decodes to int (long
	/// when it does not fit), so ToString() prints plain digits; any other number decodes to
	/// double. Numbers are read and written with the invariant culture.
	/// </summary>
	public class JsonParser
	{
		#region Members
		private string m_Text;
		private int m_Index;
		#endregion

		#region Singleton
		private static JsonParser m_Instance = null;

		private JsonParser() {}

		public static JsonParser GetSingleton()
		{
			if (m_Instance == null)
			{
				m_Instance = new JsonParser();
			}
			return m_Instance;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// False, with a null value, when the text is not one whole JSON value.
		/// </summary>
		public bool JsonDecode(string json, out object value)
		{
			value = null;
			if (json == null)
				return false;

			m_Text = json;
			m_Index = 0;
			bool success = ParseValue(out value);
			SkipWhitespace();
			if (!success || m_Index != m_Text.Length)
			{
				value = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes IDictionary as an object, IList as an array, strings, bools, numbers and null. False
		/// for any other type.
		/// </summary>
		public bool JsonEncode(object value, out string json)
		{
			StringBuilder builder = new StringBuilder();
			bool success = EncodeValue(value, builder);
			json = success ? builder.ToString() : null;
			return success;
		}
		#endregion

		#region Decoding
		private bool ParseValue(out object value)
		{
			value = null;
			SkipWhitespace();
			if (m_Index >= m_Text.Length)
				return false;

			char c = m_Text[m_Index];
			switch (c)
			{
				case '{':
					return ParseObject(out value);
				case '[':
					return ParseArray(out value);
				case '"':
					string text;
					bool success = ParseString(out text);
					value = text;
					return success;
				case 't':
					value = true;
					return ParseWord("true");
				case 'f':
					value = false;
					return ParseWord("false");
				case 'n':
					value = null;
					return ParseWord("null");
				default:
					return ParseNumber(out value);
			}
		}

		private bool ParseObject(out object value)
		{
			Hashtable table = new Hashtable();
			value = table;
			m_Index++;

			SkipWhitespace();
			if (Peek() == '}')
			{
				m_Index++;
				return true;
			}

			while (true)
			{
				SkipWhitespace();
				string key;
				if (Peek() != '"' || !ParseString(out key))
					return false;

				SkipWhitespace();
				if (Peek() != ':')
					return false;
				m_Index++;

				object item;
				if (!ParseValue(out item))
					return false;
				table[key] = item;

				SkipWhitespace();
				char c = Peek();
				m_Index++;
				if (c == '}')
					return true;
				if (c != ',')
					return false;
			}
		}

		private bool ParseArray(out object value)
		{
			ArrayList list = new ArrayList();
			value = list;
			m_Index++;

			SkipWhitespace();
			if (Peek() == ']')
			{
				m_Index++;
				return true;
			}

			while (true)
			{
				object item;
				if (!ParseValue(out item))
					return false;
				list.Add(item);

				SkipWhitespace();
				char c = Peek();
				m_Index++;
				if (c == ']')
					return true;
				if (c != ',')
					return false;
			}
		}

		/// <summary>
		/// Starts on the opening quote and ends past the closing one.
		/// </summary>
		private bool ParseString(out string value)
		{
			value = null;
			StringBuilder builder = new StringBuilder();
			m_Index++;

			while (m_Index < m_Text.Length)
			{
				char c = m_Text[m_Index++];
				if (c == '"')
				{
					value = builder.ToString();
					return true;
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}

				if (m_Index >= m_Text.Length)
					return false;
				char escaped = m_Text[m_Index++];
				switch (escaped)
				{
					case '"': builder.Append('"'); break;
					case '\\': builder.Append('\\'); break;
					case '/': builder.Append('/'); break;
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						int code;
						if (m_Index + 4 > m_Text.Length
							|| !int.TryParse(m_Text.Substring(m_Index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							return false;
						builder.Append((char)code);
						m_Index += 4;
						break;
					default:
						return false;
				}
			}
			return false;
		}

		private bool ParseNumber(out object value)
		{
			value = null;
			int start = m_Index;
			while (m_Index < m_Text.Length && "+-0123456789.eE".IndexOf(m_Text[m_Index]) >= 0)
			{
				m_Index++;
			}

			string number = m_Text.Substring(start, m_Index - start);
			if (number.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
			{
				long whole;
				if (!long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
					return false;
				if (whole >= int.MinValue && whole <= int.MaxValue)
					value = (int)whole;
				else
					value = whole;
				return true;
			}

			double real;
			if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
				return false;
			value = real;
			return true;
		}

		private bool ParseWord(string word)
		{
			if (string.CompareOrdinal(m_Text, m_Index, word, 0, word.Length) != 0)
				return false;
			m_Index += word.Length;
			return true;
		}

		private char Peek()
		{
			return m_Index < m_Text.Length ? m_Text[m_Index] : '\0';
		}

		private void SkipWhitespace()
		{
			while (m_Index < m_Text.Length && char.IsWhiteSpace(m_Text[m_Index]))
			{
				m_Index++;
			}
		}
		#endregion

		#region Encoding
		private bool EncodeValue(object value, StringBuilder builder)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				EncodeString((string)value, builder);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first)
						builder.Append(',');
					first = false;
					EncodeString(entry.Key.ToString(), builder);
					builder.Append(':');
					if (!EncodeValue(entry.Value, builder))
						return false;
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first)
						builder.Append(',');
					first = false;
					if (!EncodeValue(item, builder))
						return false;
				}
				builder.Append(']');
			}
			else if (value is float || value is double)
			{
				builder.Append(((System.IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is System.IConvertible && value is System.IFormattable)
			{
				// Integral types and decimal.
				builder.Append(((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				return false;
			}
			return true;
		}

		private void EncodeString(string text, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						else
							builder.Append(c);
						break;
				}
			}
			builder.Append('"');
		}
		#endregion
	}
}
