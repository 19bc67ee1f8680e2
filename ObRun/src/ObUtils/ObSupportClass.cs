using System;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using ObRun.ObComms;
namespace ObRun.ObUtils
{
	/// <summary>
	/// This class is used to do EBCDIC to ascii, numeric conversions and other string conversions.
	/// Contains conversion support elements such as classes, interfaces and static methods.
	/// </summary>
	public sealed class ObSupportClass
	{
		#region Class Enumeration

		/// <summary>
		/// Class used to break up a string into tokens
		/// </summary>
		public class Tokenizer : System.Collections.IEnumerator
		{
			#region User Methods

			/// <param name="source"></param>
			public Tokenizer(string source)
			{
				chars = source.ToCharArray();
			}
		
			/// <param name="source"></param>
			/// <param name="delimiters"></param>
			public Tokenizer(string source, string delimiters)
				: this(source)
			{
				this.delimiters = delimiters;
			}
		
			/// <param name="source"></param>
			/// <param name="delimiters"></param>
			/// <param name="includeDelims"></param>
			public Tokenizer(string source, string delimiters, bool includeDelims)
				: this(source,delimiters)
			{
				this.includeDelims = includeDelims;
			}
		
			/// <returns></returns>
			public string NextToken()
			{
				return NextToken(delimiters);
			}
		
			/// <param name="delimiters"></param>
			/// <returns></returns>
			public string NextToken(string delimiters)
			{
				// The given delimiters are kept for later calls to NextToken().
				this.delimiters = delimiters;
		
				// Running out of input is signalled by ArgumentOutOfRangeException. HasMoreTokens
				// and Count depend on that exception type. An empty source has no tokens.
				if (currentPos ==  chars.Length)
					throw(new System.ArgumentOutOfRangeException());
				else if (System.Array.IndexOf(delimiters.ToCharArray(), chars[currentPos]) != -1 && includeDelims)
					return ""+chars[currentPos++];
				else
					return nextToken(delimiters.ToCharArray());
			}
		
			/// <param name="delimiters"></param>
			/// <returns></returns>
			private string nextToken(char[] delimiters)
			{
				string token = "";
		
				long pos = currentPos;
		
				// Skips leading delimiters. If only delimiters remain, the position is restored
				// before throwing, so a failed call consumes nothing.
				while (System.Array.IndexOf(delimiters, chars[currentPos]) != -1)
				{
					if (++currentPos == chars.Length)
					{
						currentPos = pos;
						throw(new System.ArgumentOutOfRangeException());
					}
				}
				
				while (System.Array.IndexOf(delimiters, chars[currentPos]) == -1)
				{
					token += chars[currentPos];
		
					if (++currentPos == chars.Length)
						break;
				}
		
				return token;
			}
		
			/// <returns></returns>
			public bool HasMoreTokens()
			{
				long prevPos = currentPos;
		
				try
				{
					NextToken();
				}
				catch(System.ArgumentOutOfRangeException)
				{
					return false;
				}
				finally
				{
					// Runs on both outcomes, so the check never advances the tokenizer.
					currentPos = prevPos;
				}
		
				return true;
			}
		
			/// <summary>
			/// Counts the tokens left from the current position, not from the start, and restores
			/// the position afterwards.
			/// </summary>
			public int Count
			{
				get
				{
					long prevPos = currentPos;
					int count = 0;
		
					try
					{
						while(true)
						{
							NextToken();
							count++;
						}
		
						
					}
					catch(System.ArgumentOutOfRangeException)
					{
						currentPos = prevPos;
						return count;
					}
				}
			}





			#endregion User Methods

			#region Inherited Methods

			/// <summary>
			/// Current token
			/// </summary>
			public object Current
			{
				// Reading Current consumes a token, so each read moves on. foreach works only
				// because MoveNext restores the position after its check.
				get
				{
					return NextToken();
				}
			}

			/// <summary>
			/// Checks for more tokens.
			/// </summary>
			/// <returns></returns>
			public bool MoveNext()
			{
				return HasMoreTokens();
			}

			/// <summary>
			/// Do nothing for reset
			/// </summary>
			public void Reset()
			{
			}

			#endregion Inherited Methods
			
			#region User Fields

			private long currentPos = 0;
		
			private bool includeDelims = false;
		
			private char[] chars = null;
		
			private string delimiters = " \t\n\r\f";

			#endregion User Fields





		}




		#endregion Class Enumeration
		
		#region User Fields

		/// <summary>
		/// EBCDIC_TOP_D
		/// </summary>
		private static readonly int EBCDIC_TOP_D = 208;
		/// <summary>
		/// EBCDIC_TOP_F
		/// </summary>
		private static readonly int EBCDIC_TOP_F = 240;
		/// <summary>
		/// EBCDIC_BOT_0
		/// </summary>
		private static readonly int EBCDIC_BOT_0 = 0;
		/// <summary>
		/// EBCDIC_BOT_1
		/// </summary>
		private static readonly int EBCDIC_BOT_1 = 1;
		/// <summary>
		/// EBCDIC_BOT_2
		/// </summary>
		private static readonly int EBCDIC_BOT_2 = 2;
		/// <summary>
		/// EBCDIC_BOT_3
		/// </summary>
		private static readonly int EBCDIC_BOT_3 = 3;
		/// <summary>
		/// EBCDIC_BOT_4
		/// </summary>
		private static readonly int EBCDIC_BOT_4 = 4;
		/// <summary>
		/// EBCDIC_BOT_5
		/// </summary>
		private static readonly int EBCDIC_BOT_5 = 5;
		/// <summary>
		/// EBCDIC_BOT_6
		/// </summary>
		private static readonly int EBCDIC_BOT_6 = 6;
		/// <summary>
		/// EBCDIC_BOT_7
		/// </summary>
		private static readonly int EBCDIC_BOT_7 = 7;
		/// <summary>
		/// EBCDIC_BOT_8
		/// </summary>
		private static readonly int EBCDIC_BOT_8 = 8;
		/// <summary>
		/// EBCDIC_BOT_9
		/// </summary>
		private static readonly int EBCDIC_BOT_9 = 9;
		private static readonly string MINUS = '-'.ToString();
		private static readonly string DOT = '.'.ToString();
		private static readonly string EXPONENT = 'E'.ToString();
		private static readonly string ZERO = "0";
		private static readonly string EMPTY = "";

		#endregion User Fields

		#region User Methods

		/// <summary>
		/// this method is use to convert a string to a string of the given length by appending
		/// blanks at the end of the string.
		/// </summary>
		/// <param name="text">Input String</param>
		/// <param name="length">Length of the result</param>
		/// <returns>Result</returns>
		public static String createFixLengthString(String text, int length)
		{
			if (text == null)
			{
				text = "";
			}
			StringBuilder buffer = new StringBuilder(text);
			for (int i = 0; i < length - text.Length; i++)
			{
				buffer = buffer.Append(' ');
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Pads by the number of encoded bytes, not chars, so characters that encode to several
		/// bytes get fewer spaces. The string returned is still the text itself, not its bytes.
		/// </summary>
		public static String createFixLengthString(String text, int length, ObEBCDICEncoding encoding)
		{
			if (text == null)
			{
				text = "";
			}
			byte[] outValues;
			try
			{
				outValues = encoding.GetBytes(text);
			}
			catch (System.IO.IOException)
			{
				outValues = ToByteArray(text);
			}
			StringBuilder buffer = new StringBuilder(text);
			for (int i = 0; i < length - outValues.Length; i++)
			{
				buffer = buffer.Append(' ');
			}
			return buffer.ToString();
		}

		/// <summary>
		/// this method is to encode
		/// </summary>
		/// <param name="text">Input String</param>
		/// <param name="encoding">Converted to this encoding</param>
		public static sbyte[] encode(String text, System.Text.Encoding encoding)
		{
			try
			{
				return ToSByteArray(encoding.GetBytes(text));
			}
			catch (System.IO.IOException)
			{
				return ToSByteArray(text);
			}
		}

		public static String decode(sbyte[] bytes, System.Text.Encoding encoding)
		{
			return decode(ToByteArray(bytes), encoding);
		}

		public static String decode(byte[] bytes, System.Text.Encoding encoding)
		{
			try
			{
				String result = encoding.GetString(bytes);
				// The result is cut at the first NUL only when that NUL is after index 0.
				if (result.IndexOf('\x00') > 0)
				{
					return result.Substring(0, result.IndexOf('\x00'));
				}
				else
				{
					// Takes at most as many chars as there are bytes, and no more than the decoded
					// text holds.
					return new String(result.ToCharArray(), 0, Math.Min(result.Length, bytes.Length));
				}
			}
			catch (System.Exception)
			{
				return new String(ToCharArray(bytes));
			}
		}

		/// <summary>
		/// Builds a zoned number of exactly length chars. Each char starts as zone F (240), and the
		/// last one becomes zone D (208) when the text starts with '-'. Only digit chars are
		/// placed, right-aligned, so '-' and '.' are skipped and extra leading digits are dropped.
		/// inStr must be non-empty. Example: "-12.5" with length 5 and decimals 2 becomes "-12.50",
		/// then F0 F1 F2 F5 D0.
		/// </summary>
		public static char[] convertAsciiToZoned(String inStr, int length, int decimals)
		{
			StringBuilder strBuf = new StringBuilder(inStr);
			if (decimals > 0)
			{
				int padding = 0;
				if (inStr.IndexOf('.') > 0)
				{
					String intStr = inStr.Substring(inStr.IndexOf('.') + 1);
					padding = decimals - intStr.Length;
					if (padding < 0)
					{
						strBuf.Length += padding;
					}
				}
				else
				{
					//Add the dot
					padding = decimals;
					strBuf.Append('.');
				}
				//fill with 0
				for (int i = 0; i < padding; i++)
				{
					strBuf.Append('0');
				}
			}
			else
			{
				//remove the fraction part
				if (inStr.IndexOf('.') > 0)
				{
					strBuf = new StringBuilder(strBuf.ToString(0, inStr.IndexOf('.')));
				}
			}

			int j = length - 1;
			char[] chars = strBuf.ToString().ToCharArray();
			char[] temp = new char[length];

		    for (int i = 0; i < temp.Length; i++)
		    {
				temp[i] = (char) Identity(EBCDIC_TOP_F);
		    }

            if (chars[0] == '-')
		    {
		        temp[j] = (char) Identity(EBCDIC_TOP_D);
		    }

			for (int i = (chars.Length - 1); i >= 0; i--)
			{
				if (j < 0)
				{
					break;
				}
				switch (chars[i])
				{
					case '0':
						temp[j] |= (char) EBCDIC_BOT_0;
						j--;
						break;
					case '1':
						temp[j] |= (char) EBCDIC_BOT_1;
						j--;
						break;
					case '2':
						temp[j] |= (char) EBCDIC_BOT_2;
						j--;
						break;
					case '3':
						temp[j] |= (char)EBCDIC_BOT_3;
						j--;
						break;
					case '4':
						temp[j] |= (char) EBCDIC_BOT_4;
						j--;
						break;
					case '5':
						temp[j] |= (char) EBCDIC_BOT_5;
						j--;
						break;
					case '6':
						temp[j] |= (char) EBCDIC_BOT_6;
						j--;
						break;
					case '7':
						temp[j] |= (char) EBCDIC_BOT_7;
						j--;
						break;
					case '8':
						temp[j] |= (char) EBCDIC_BOT_8;
						j--;
						break;
					case '9':
						temp[j] |= (char) EBCDIC_BOT_9;
						j--;
						break;
					default:
						break;
				}
			}
			return temp;
		}

		/// <summary>
		/// Packs one digit per nibble into length / 2 + 1 chars, with the sign nibble in the low
		/// half of the last char. Example: F0 F1 F2 F5 D0 with length 5 gives, in the low eight
		/// bits, 01 25 0D. For an even length the first high nibble stays 0.
		/// </summary>
		public static char[] convertZonedToPacked(char[] zoned, int length, int decimals)
		{
			int packedSize = length/2+1;
			char[] packed = new char[packedSize];

			for (int i = 0; i < packed.Length; i++)
			{
				packed[i] = (char)0x00;
			}
			char b = zoned[length - 1];
			b = (char)(URShift(b, (4)));
			b = (char)(b & 0x0f);
			int actByte = packedSize-1;

			//initial sign nibble
			packed[actByte] |= b;

			bool first_shift = true;

			// Digits alternate between the high nibble of the current char and the low nibble of
			// the one before it, moving right to left.
			for (int i = (length - 1); i >= 0; i--)
			{
				char c = (char) (zoned[i]);
				if (first_shift)
				{
					c <<= 4;
				}
				else
				{
					c = (char) (c & 0x0f);
				}
				packed[actByte] |= c;
				//Go to next packed byte
				if (first_shift)
					actByte--;
				first_shift = !first_shift;
			}
			return packed;
		}

		/// <summary>
		/// Reverses convertZonedToPacked, writing digits right to left with zone F and taking the
		/// sign zone from the low nibble of the last packed byte. The array has length + 1 chars,
		/// but only indexes 0 to length - 1 are written. Example: 01 25 0D with length 5 gives F0
		/// F1 F2 F5 D0.
		/// </summary>
		public static char[] convertPackedToZoned(char[] packed, int length, int decimals)
		{

			int packedSize = length/2+1;
			char[] zoned = new char[length+1];
			int pos = length -1;

			char b = (char) packed[packedSize - 1];
			b = (char) (URShift(b,4));
			b = (char) (b & 0x0f);

			//Sign
			char c = (char) packed[packedSize - 1];
			c <<= 4;

			// The low byte combines the sign (the low nibble moved up) with the last digit (the
			// high nibble). For a last byte of 0x0D this gives 0xD0.
			zoned[pos]=(char) (b | c); 
			pos --;

			for(int i=packedSize-2; i >= 0; i--)
			{
				if (pos < 0)
				{
					break;
				}
				char c1 = (char) (packed[i]);
				c1 = (char) (URShift(c1,4));
				c1 = (char) (c1 | 0xf0);

				char c2 = (char) (packed[i]);
				c2 = (char) (c2 | 0xf0);
				zoned[pos] = c2;
				pos --;
				if (pos < 0)
				{
					break;
				}
				zoned[pos] = c1;
				pos --;
			}

			return zoned;
		}

		/// <summary>
		/// Reads any zone other than F on the last digit as negative. Leading zeros are suppressed,
		/// but a '0' is written before the point when no nonzero digit came first. Example: F0 F1
		/// F2 F5 D0 with length 5 and decimals 2 gives "-12.50", and an all-zero value with length
		/// 3 and decimals 2 gives "0.00".
		/// </summary>
		public static String convertZonedToAscii(char[] zoned, int length, int decimals)
		{
			int j = 0;
			char[] temp = new char[length + decimals];

			char b = (char)(zoned[length - 1] & 0xf0);
			if ((b ^ 0xF0) != 0)
			{
				temp = new char[temp.Length + 1];
				temp[j]= '-';
				j++;
			}
			//y first digit to be printed (in fact the temp array)
			//remember if we had a digit greater than 0 at first
			bool firstCharBeforeZeroAvoiding = true;

			for (int i = 0; i < length; i++)
			{
				if (j > (length+3))
				{
					//should not happen
					break;
				}
				//print dot on given position
				if (decimals > 0)
				{
					if (i == (length - decimals))
					{
						if (firstCharBeforeZeroAvoiding)
						{
							temp[j]='0';
							j++;
						}
						temp[j]='.';
						j++;
						firstCharBeforeZeroAvoiding = false;
					}
				}

				int c = (int) zoned[i];
				switch (c & 0x0f)
				{
					case (int) 0:
					{
						if (!firstCharBeforeZeroAvoiding)
						{
							temp[j]='0';
							j++;
						}
						break;
					}
					case (int) 1:
						temp[j]='1';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 2:
						temp[j]='2';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 3:
						temp[j]='3';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 4:
						temp[j]='4';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 5:
						temp[j]='5';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 6:
						temp[j]='6';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 7:
						temp[j]='7';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 8:
						temp[j]='8';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
					case (int) 9:
						temp[j]='9';
						j++;
						firstCharBeforeZeroAvoiding = false;
						break;
				}
			}
			return new String(temp, 0, j);
		}

		/// <summary> Convert scientific notation to a simple string number.</summary>
		/// <returns>
		/// <p>The number as a string</p>
		/// </returns>
		public static String convertScientificNotationToString(String number)
		{
			int pos = number.IndexOf(EXPONENT);
			if (pos == - 1)
			{
				return number;
			}
			int dot = number.IndexOf(DOT);
			String frac = EMPTY;
			String integ = EMPTY;
			String exp = number.Substring(pos + 1, (number.Length) - (pos + 1));
			int zeros = System.Int32.Parse(exp);
			String ret = EMPTY;
			bool isNegativ = false;
			bool isNegativExponent = false;
			if (dot == - 1)
			{
				integ = number.Substring(0, pos);
				frac = EMPTY;
			}
			else
			{
				integ = number.Substring(0, dot);
				frac = number.Substring(dot + 1, pos - (dot + 1));
			}
			if (integ.IndexOf(MINUS) != - 1)
			{
				isNegativ = true;
				integ = integ.Substring(1, integ.Length - 1);
			}
			if (exp.IndexOf(MINUS) != - 1)
			{
				isNegativExponent = true;
				exp = exp.Substring(1, exp.Length - 1);
			}
			if (isNegativExponent)
			{
				if (zeros < 0)
					zeros *= - 1;
				if (zeros < integ.Length)
				{
					ret = integ.Substring(0, integ.Length - zeros) + DOT + integ.Substring((integ.Length) - zeros, (integ.Length) - ((integ.Length) - zeros)) + frac;
				}
				else
				{
					ret = ZERO + DOT;
					for (int i = (zeros - integ.Length); i > 0; i--)
					{
						ret += ZERO;
					}
					ret = ret + integ + frac;
				}
			}
			else
			{
				if (zeros < frac.Length)
				{
					ret = integ + frac.Substring(0, zeros) + DOT + frac.Substring(zeros, (frac.Length) - (zeros));
				}
				else
				{
					ret = integ + frac;
					for (int i = 0; i < zeros - frac.Length; i++)
					{
						ret += ZERO;
					}
				}
			}
			if (isNegativ)
				ret = MINUS + ret;
			return ret;
		}

		/// <summary>
		/// Truncates and never rounds. Examples: ("3.14159", 2) gives "3.14", ("3.1", 3) gives
		/// "3.100", and ("7.9", 0) gives "7".
		/// </summary>
		public static String adjustDesignDecimals(String number, int designDecimals)
		{
			number = convertScientificNotationToString(number);
			int dotPos = number.IndexOf(DOT);
			String integ = EMPTY;
			String frac = EMPTY;
			if (dotPos == - 1)
			{
				if (designDecimals > 0)
				{
					number += ".";
					for (int i = 0; i < designDecimals; i++)
						number += "0";
				}
				return number;
			}
			integ = number.Substring(0, dotPos);
			frac = number.Substring(dotPos + 1);
			if (designDecimals <= 0)
			{
				return integ;
			}
			else
			{
				number = integ + ".";
				int i;
				for (i = 0; i < designDecimals && i < frac.Length; i++)
					number = number + frac[i];
				for (; i < designDecimals; i++)
					number += "0";
				return number;
			}
		}

		public static bool CreateNewFile(System.IO.FileInfo path)
		{
			// Returns false when the file already exists and true when a new empty file was
			// created.
			if (path.Exists)
			{
				return false;
			}
			System.IO.FileStream file = path.Create();
			file.Close();
			return true;
		}

		/// <summary>
		/// Unsigned right shift, like Java's >>> operator.
		/// C#'s >> operator keeps the sign of the number.
		/// </summary>
		/// <param name="number"></param>
		/// <param name="bits"></param>
		/// <returns></returns>
		public static int URShift(int number, int bits)
		{
			if (number >= 0)
			{
				return number >> bits;
			}
			else
			{
				// For a negative number this adds back the high bits that >> copied from the sign.
				// Because C# masks an int shift count to its low five bits, ~bits acts as 31 -
				// bits. Example: URShift(-16, 4) = -1 + (2 << 27) = 0x0FFFFFFF.
				return (number >> bits) + (2 << ~(bits));
			}
		}

		/// <summary>
		/// Converts a string to an array of bytes
		/// </summary>
		/// <returns>The new array of bytes</returns>
		public static byte[] ToByteArray(String sourceString)
		{
			return System.Text.Encoding.UTF8.GetBytes(sourceString);
		}

		/// <summary>
		/// Converts a string to an array of sbytes
		/// </summary>
		/// <returns>The new array of sbytes</returns>
		public static sbyte[] ToSByteArray(String sourceString)
		{
			return ToSByteArray(System.Text.Encoding.UTF8.GetBytes(sourceString));
		}
		
		/// <summary>
		/// Converts an array of sbytes to an array of bytes
		/// </summary>
		/// <param name="sbyteArray">The array of sbytes to be converted</param>
		/// <returns>The new array of bytes</returns>
		public static byte[] ToByteArray(sbyte[] sbyteArray)
		{
			byte[] byteArray = null;
			if (sbyteArray != null)
			{
				byteArray = new byte[sbyteArray.Length];
				for (int index=0; index < sbyteArray.Length; index++)
					byteArray[index] = ((byte)sbyteArray[index]);
			}
			return byteArray;
		}

		/// <summary>
		/// A static method that converts an array a bytes to an array of sbytes.
		/// </summary>
		/// <param name="byteArray">The array of bytes to convert</param>
		/// <returns>The new array of sbytes</returns>
		public static sbyte[] ToSByteArray(byte[] byteArray)
		{
			sbyte[] sbyteArray = null;
			if (byteArray != null)
			{
				sbyteArray = new sbyte[byteArray.Length];
				for (int index=0; index < byteArray.Length; index++)
					sbyteArray[index] = ((sbyte)byteArray[index]);
			}
			return sbyteArray;
		}

		/// <summary>
		/// Converts an array of bytes to an array of characters
		/// </summary>
		/// <param name="byteArray">The array of bytes to convert</param>
		/// <returns>The new array of characters</returns>
		public static char[] ToCharArray(byte[] byteArray)
		{
			return System.Text.Encoding.UTF8.GetChars(byteArray);
		}

		/// <summary>
		/// Method to convert an array of bytes into a String
		/// </summary>
		/// <param name="byteArray"></param>
		/// <returns></returns>
		public static String ToString(byte[] byteArray)
		{
			return new String(System.Text.Encoding.UTF8.GetChars(byteArray));
		}

		/// <summary>
		/// Converts an array of sbytes to an array of chars
		/// </summary>
		/// <param name="sByteArray">The array of sbytes to convert</param>
		/// <returns>The new array of chars</returns>
		public static char[] ToCharArray(sbyte[] sByteArray)
		{
			return System.Text.Encoding.UTF8.GetChars(ToByteArray(sByteArray));
		}

		/// <summary>
		/// Method to convert an array of sbytes into a String
		/// </summary>
		/// <param name="sByteArray"></param>
		/// <returns></returns>
		public static String ToString(sbyte[] sByteArray)
		{
			return new String(System.Text.Encoding.UTF8.GetChars(ToByteArray(sByteArray)));
		}

		/// <param name="literal"></param>
		/// <returns></returns>
		public static int Identity(int literal)
		{
			return literal;
		}

		/// <summary>
		/// Default method to serialize the object
		/// </summary>
		/// <param name="info">The SerializationInfo object</param>
		/// <param name="context">The streaming context object</param>
		/// <param name="instance">The object to be serialized</param>
		public static void DefaultWriteObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, Object instance)
		{
			System.Type currentType = instance.GetType();
			MemberInfo[] mbrsInfos = FormatterServices.GetSerializableMembers(currentType,context);
			for (int i=0;i<mbrsInfos.Length;i++)
			{
				info.AddValue((mbrsInfos[i]).Name,((FieldInfo)mbrsInfos[i]).GetValue(instance));
			}
		}

		/// <summary>
		/// Default method to deseriable a serialized object
		/// </summary>
		/// <param name="info">The SerializationInfo object</param>
		/// <param name="context">The streaming context object</param>
		/// <param name="instance">The object to be filled</param>
		public static void DefaultReadObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, Object instance)
		{
			System.Type currentType = instance.GetType();
			MemberInfo[] mbrsInfos = FormatterServices.GetSerializableMembers(currentType,context);
			for (int i=0;i<mbrsInfos.Length;i++)
			{
				FieldInfo field = (FieldInfo)mbrsInfos[i];
				field.SetValue(instance,info.GetValue(field.Name,field.FieldType));
			}
		}

		/// <summary>
		/// Method to parse the native parameter string
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static String[] parseParameters(String parameters) 
		{
			String[] parts = new String[2];
			parameters = parameters.Trim();
			if (parameters.StartsWith("\"")) 
			{
				// Without a closing quote, iDQ is -1, so element 0 is empty and the whole line
				// becomes element 1.
				int iDQ = parameters.IndexOf('\x0022', 1);
				parts[0] = parameters.Substring(0, iDQ + 1);
				parts[1] = parameters.Substring(iDQ + 1).Trim();
			}
			else 
			{
				int iSpace = parameters.IndexOf(' ');
				if (iSpace > 0) 
				{
					parts[0] = parameters.Substring(0, iSpace + 1);
					parts[1] = parameters.Substring(iSpace + 1).Trim();
				}
				else 
				{
					parts[0] = parameters;
					parts[1] = "";
				}
			}
			return parts;
		}
		#endregion User Methods

	}
}
