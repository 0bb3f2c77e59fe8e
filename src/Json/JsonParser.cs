using System.Collections;
using System.Globalization;
using System.Text;

namespace Json
{
	/// <summary>
	/// Reads and writes JSON text. Objects decode to Hashtable (string keys), arrays to ArrayList,
	/// strings to string, true/false to bool, null to null and numbers to double, whose ToString()
	/// prints a whole number as plain digits. Numbers are read and written with the invariant
	/// culture.
	/// </summary>
	public class JsonParser
	{
		#region Members
		private static JsonParser m_Instance = null;

		private string m_Text;
		private int m_Index;
		#endregion

		#region Singleton
		private JsonParser() {}

		public static JsonParser GetSingleton()
		{
			if (m_Instance == null)
				m_Instance = new JsonParser();

			return m_Instance;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// False, with a null value, when the text is not one whole JSON value.
		/// </summary>
		public bool JsonDecode(string json, out object value)
		{
			m_Text = json;
			m_Index = 0;
			bool success = ParseValue(out value) && Peek() == '\0';
			if (!success)
				value = null;
			return success;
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
			char c = Peek();
			if (c == '{')
				return ParseObject(out value);
			if (c == '[')
				return ParseArray(out value);
			if (c == '"')
			{
				string text;
				bool success = ParseString(out text);
				value = text;
				return success;
			}
			if (ParseWord("true"))
				value = true;
			else if (ParseWord("false"))
				value = false;
			else if (!ParseWord("null"))
				return ParseNumber(out value);
			return true;
		}

		private bool ParseObject(out object value)
		{
			Hashtable table = new Hashtable();
			value = table;
			m_Index++;
			if (Take('}'))
				return true;

			do
			{
				string key;
				object item;
				if (Peek() != '"' || !ParseString(out key) || !Take(':') || !ParseValue(out item))
					return false;
				table[key] = item;
			}
			while (Take(','));
			return Take('}');
		}

		private bool ParseArray(out object value)
		{
			ArrayList list = new ArrayList();
			value = list;
			m_Index++;
			if (Take(']'))
				return true;

			do
			{
				object item;
				if (!ParseValue(out item))
					return false;
				list.Add(item);
			}
			while (Take(','));
			return Take(']');
		}

		/// <summary>
		/// Starts on the opening quote and ends past the closing one.
		/// </summary>
		private bool ParseString(out string value)
		{
			value = null;
			StringBuilder builder = new StringBuilder();
			for (m_Index++; m_Index < m_Text.Length; m_Index++)
			{
				char c = m_Text[m_Index];
				if (c == '"')
				{
					m_Index++;
					value = builder.ToString();
					return true;
				}
				// Escapes other than \b \f \n \r \t and \u stand for the character itself.
				if (c == '\\' && ++m_Index < m_Text.Length)
				{
					c = m_Text[m_Index];
					int control = "bfnrt".IndexOf(c);
					if (control >= 0)
					{
						c = "\b\f\n\r\t"[control];
					}
					else if (c == 'u')
					{
						int code;
						if (m_Index + 4 >= m_Text.Length
							|| !int.TryParse(m_Text.Substring(m_Index + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							return false;
						c = (char)code;
						m_Index += 4;
					}
				}
				builder.Append(c);
			}
			return false;
		}

		private bool ParseNumber(out object value)
		{
			value = null;
			int start = m_Index;
			while (m_Index < m_Text.Length && "+-0123456789.eE".IndexOf(m_Text[m_Index]) >= 0)
				m_Index++;

			double number;
			if (!double.TryParse(m_Text.Substring(start, m_Index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return false;
			value = number;
			return true;
		}

		private bool ParseWord(string word)
		{
			if (string.CompareOrdinal(m_Text, m_Index, word, 0, word.Length) != 0)
				return false;
			m_Index += word.Length;
			return true;
		}

		/// <summary>
		/// Skips whitespace, then consumes c if it comes next.
		/// </summary>
		private bool Take(char c)
		{
			if (Peek() != c)
				return false;
			m_Index++;
			return true;
		}

		/// <summary>
		/// Skips whitespace and returns the next character, or '\0' at the end of the text.
		/// </summary>
		private char Peek()
		{
			while (m_Index < m_Text.Length && char.IsWhiteSpace(m_Text[m_Index]))
				m_Index++;
			return m_Index < m_Text.Length ? m_Text[m_Index] : '\0';
		}
		#endregion

		#region Encoding
		private bool EncodeValue(object value, StringBuilder builder)
		{
			if (value == null)
				builder.Append("null");
			else if (value is string)
				EncodeString((string)value, builder);
			else if (value is bool)
				builder.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				builder.Append('{');
				string separator = "";
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					builder.Append(separator);
					separator = ",";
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
				string separator = "";
				foreach (object item in (IList)value)
				{
					builder.Append(separator);
					separator = ",";
					if (!EncodeValue(item, builder))
						return false;
				}
				builder.Append(']');
			}
			else if (value is System.IFormattable) // a number
				builder.Append(((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			else
				return false;
			return true;
		}

		private void EncodeString(string text, StringBuilder builder)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				if (c == '"' || c == '\\')
					builder.Append('\\').Append(c);
				else if (c < ' ')
					builder.Append("\\u").Append(((int)c).ToString("x4"));
				else
					builder.Append(c);
			}
			builder.Append('"');
		}
		#endregion
	}
}
