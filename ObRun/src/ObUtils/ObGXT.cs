/*
 * Converts byte strings between two codepages using a translation file whose default name is built
 * from the two codepage numbers. GX_Open reads that file into a header and a numbered set of state
 * tables. The tables are kept boxed as object, next to a parallel array of their four-byte
 * headers, and 16-bit fields are swapped when the file's byte-order marker calls for it. GX_Late
 * then either maps each byte through one 256-entry table or runs a state machine from state 1. In
 * that machine each state consumes a fixed number of input bytes, looks them up, emits up to four
 * output bytes and may choose the next state. GX_Open must run on the instance before GX_Late, and
 * while no tables are loaded GX_Late copies its input unchanged.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;

namespace ObRun.ObUtils
{
	/// <summary>
	/// 
	/// ObGXT utility class.
	/// </summary>
    #region [Class ObGXT]
    public class ObGXT
	{
		#region Constants and bit masks
		/// <summary>
		/// Maps a nibble value 0 to 15 to the letters A to P; CvCPname uses it to spell a codepage
		/// number as four letters in a file name.
		/// </summary>
		private static char[] cfctable = new char[] {'A','B','C','D','E','F','G','H',
														'I','J','K','L','M','N','O','P' };
		/// <summary>
		/// Bit in a state's Flag byte that makes GX_Late step back by the state's input width
		/// before reading, so the same input bytes are read again by that state.
		/// </summary>
		private static byte XSF_BACKUP1 = 0x01;
		private static byte XSF_MIXSTATE = 0x80;	// mixed state
		/// <summary>
		/// Masks for bit positions 0 to 7 of a byte, most significant bit first, used by the
		/// bit-test state to select one bit of BTable.
		/// </summary>
		private static byte[] BITMASK = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01};
		#endregion Constants and bit masks

		/// <summary>
		/// Set to true by GX_Open when the file's marker does not read as 258; the table
		/// constructors then reverse their 16-bit fields.
		/// </summary>
		private bool ByteSwap = false;

		private short SrcCodepage;
		private short TgtCodepage;

		/// <summary>
		/// Either the caller's file name or the one built from the two codepages, set by each
		/// GX_Open call that needs a conversion.
		/// </summary>
		private string GXTFileName;

		/// <summary>
		/// Parallel to XlateState: index 0 is an empty placeholder, and indices 1 to StateCount
		/// hold each state's type, flag, input width and output width. It is null until loaded and
		/// is cleared after a load exception.
		/// </summary>
		private XlateStateTableHeader[] XlateStateType;
		/// <summary>
		/// Index 0 holds the boxed file header and indices 1 to StateCount the boxed table struct
		/// chosen by each record's type byte; GX_Late casts each entry by the type stored in
		/// XlateStateType.
		/// </summary>
		private object[] XlateState;

		#region Structures
		#region XlateHeader
		/// <summary>
		/// XlateHeader will hold translation header information.
		/// </summary>
		public struct XlateHeader
		{
		public byte     hType;
		public byte     hFlag;
		public short    OneTwo;
		public short    SourceCPID;
		public short	DestinationCPID;
		/// <summary>
		/// Number of state records that follow the header in the file; GX_Open sizes both state
		/// arrays from it.
		/// </summary>
		public short    StateCount;
		public byte[]   SourceName;
		public byte[]   DestinationN;
		public byte[]   Description;

			/// <summary>
			/// Recive a Byte[] and serve it as a XlateHeader struct.
			/// </summary>
			/// <param name="head">The Byte[] to convert.</param>
		public XlateHeader(byte[] head)
		{
		// Bytes 0 to 3 of the file are the length field read separately in GX_Open, so the header
		// fields start at offset 4 and end with the one-byte Description at offset 46, 47 bytes in
		// all.
		int hp=4;

			hType      =  head[hp];        hp++;
			hFlag      =  head[hp];        hp++;
			// Byte-order marker, read raw in host order like the fields after it; GX_Open compares
			// it with 258 (0x0102) to decide whether the multi-byte fields must be reversed.
			OneTwo     =  BitConverter.ToInt16(head, hp);  hp += 2;
			SourceCPID =  BitConverter.ToInt16(head, hp);  hp += 2;
			DestinationCPID =  BitConverter.ToInt16(head, hp);  hp += 2;
			StateCount =  BitConverter.ToInt16(head, hp);  hp += 2;

			SourceName =  new byte[16];
			Array.Copy(head, hp, SourceName, 0, 16);
			hp += 16;

			DestinationN =  new byte[16];
			Array.Copy(head, hp, DestinationN, 0, 16);
			hp += 16;

			Description=  new byte[1];
			Description[0] = head[hp];        hp++;
		}
        }
		#endregion XlateHeader

		#region XlateStateElement structures
		/// <summary>
		/// XlateStateElement2 - State Element 2
		/// </summary>
			public struct XlateStateElement2
			{
				public byte[] Output;

				/// <summary>
				/// Create an Element of type 2
				/// </summary>
				/// <param name="buf">Input Buffer to be converted</param>
				/// <param name="pos">Offset within inbuffer</param>
				public XlateStateElement2(byte[] buf, int pos)
				{ 
					// The two bytes are either output or, in the byte table when the first byte is
					// not 0x80, a big-endian next state number.
					Output = new byte[2];
					Array.Copy(buf, pos, Output, 0, 2);
				}
			}

		/// <summary>
		/// XlateStateElement3 - State Element 3
		/// </summary>
			public struct XlateStateElement3
			{
				public ushort State;	// Word has a default value
				public byte[] Output;

				/// <summary>
				/// Create an Element of type 3
				/// </summary>
				/// <param name="buf">Input Buffer to be converted</param>
				/// <param name="pos">Offset within inbuffer</param>
				/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
				public XlateStateElement3(byte[] buf, int pos, bool byteswap)
				{ 
					// Six-byte layout: a 16-bit next state, reversed when byteswap is set,
					// followed by four output bytes kept in file order, of which GX_Late emits the
					// last OutputWidth.
					State = BitConverter.ToUInt16(buf, pos);
					if(byteswap)
					{
						State = (ushort)ObGXT.ReverseInt16((short)State);
					}
					Output = new byte[4];
					Array.Copy(buf, pos+2, Output, 0, 4);
				}
			}

		/// <summary>
		/// XlateStateElement4 - State Element 4
		/// </summary>
			public struct XlateStateElement4
			{
				public byte[] Output;

				/// <summary>
				/// Create an Element of type 4
				/// </summary>
				/// <param name="buf">Input Buffer to be converted</param>
				/// <param name="pos">Offset within inbuffer</param>
				public XlateStateElement4(byte[] buf, int pos)
				{ 
					// In the word table these bytes are either output or, unless the first byte is
					// 0x80, a big-endian next state held in bytes 2 and 3.
					Output = new byte[4];
					Array.Copy(buf, pos, Output, 0, 4);
				}
			}
		#endregion XlateStateElement structures

		#region XlateStateTableHeader
		/// <summary>
		/// XlateStateTableHeader - Als Ausgangspunkt.
		/// </summary>
		public struct XlateStateTableHeader
		{
			public byte     Type;           // 1 byte
			public byte     Flag;           // 1 byte
			public byte     InputWidth;     // 1 byte
			public byte     OutputWidth;    // 1 byte

			/// <summary>
			/// Create an instance of XlateStateTableHeader.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			public XlateStateTableHeader(byte[] buf)
			{
				// Reads only the first four bytes of a state record, so it serves as the common
				// header for every table type.
				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
			}
		}
        #endregion XlateStateTableHeader

		#region XlateStateTable0
		/// <summary>
		/// XlateStateTable0
		/// </summary>
		public struct XlateStateTable0
		{
			public byte     Type;   // 1 byte     Always "0"
			public byte     Flag;   // 1 byte
			public byte     InputWidth; // 1 byte
			public byte     OutputWidth;// 1 byte
			public byte[]   Table;  // 256 Byte

			/// <summary>
			/// Create an instance of XlateStateTable0.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			public XlateStateTable0(byte[] buf)
			{
				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				Table       = new byte[256];
				// 256-entry map from input byte to output byte, read after the four-byte header;
				// GX_Late uses it for its single-byte shortcut when state 1 has this type.
				Array.Copy(buf, 4, Table, 0, 256);
			}
		}
		#endregion XlateStateTable0

		#region XlateStateTable1
		/// <summary>
		/// XlateStateTable1
		/// </summary>
		public struct XlateStateTable1
		{
			public byte     Type;       // 1 byte
			public byte     Flag;       // 1 byte
			public byte     InputWidth; // 1 byte
			public byte     OutputWidth;// 1 byte
			public ushort   State;      // 2 byte
			public byte[]   Output;     // 0 - 4 byte

			/// <summary>
			/// Create an instance of XlateStateTable1.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
			public XlateStateTable1(byte[] buf, bool byteswap)
			{
				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				// This table consumes no input: GX_Late always moves to State and emits the last
				// OutputWidth of the four Output bytes.
				State       = BitConverter.ToUInt16(buf, 4);
				if(byteswap)
				{
					State = (ushort)ObGXT.ReverseInt16((short)State);
				}
				Output      = new byte[4];
				Array.Copy(buf, 6, Output, 0, 4);
			}
		}
		#endregion XlateStateTable1
		
		#region XlateStateTable2
		/// <summary>
		/// XlateStateTable2
		/// </summary>
		public struct XlateStateTable2
		{
			public byte                 Type;       // 1 byte
			public byte                 Flag;       // 1 byte
			public byte                 InputWidth; // 1 byte
			public byte                 OutputWidth;// 1 byte
			public short                InputMinimum;
			public short                InputMaximum;
			public XlateStateElement3   Default;
			public XlateStateElement2[] Table;

			/// <summary>
			/// Create an instance of XlateStateTable2.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
			public XlateStateTable2(byte[] buf, bool byteswap)
			{
			int cnt=0;

				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				// Layout is header at 0 to 3, minimum at 4 to 5, maximum at 6 to 7, the six-byte
				// default entry at 8 to 13 and two-byte entries from 14 on; minimum and maximum
				// are read raw and reversed below if byteswap is set.
				InputMinimum= BitConverter.ToInt16(buf, 4);
				InputMaximum= BitConverter.ToInt16(buf, 6);
				Default     = new XlateStateElement3(buf, 8, byteswap);

				if(byteswap)
				{
					InputMinimum = ObGXT.ReverseInt16(InputMinimum);
					InputMaximum = ObGXT.ReverseInt16(InputMaximum);
				}

				// Entry i comes from offset 14 + 2*i and serves the input value InputMinimum + i;
				// the count is floor((length - 14) / 2), so a 20-byte record gives 3 entries.
				Table       = new XlateStateElement2[(buf.Length - 14) / 2];

				for(int offtbl = buf.Length - 14; 
					offtbl > 1; 
					offtbl-=2, cnt++)
					Table[cnt] = new XlateStateElement2(buf, cnt*2 + 14);
			}
		}
        #endregion XlateStateTable2

		#region XlateStateTable3
		/// <summary>
		/// XlateStateTable3
		/// </summary>
		public struct XlateStateTable3
		{
			public byte                 Type;       // 1 byte
			public byte                 Flag;       // 1 byte
			public byte                 InputWidth; // 1 byte
			public byte                 OutputWidth;// 1 byte
			public short                InputMinimum;
			public short                InputMaximum;
			public XlateStateElement3   Default;
			public XlateStateElement3[] Table;

			/// <summary>
			/// Create an instance of XlateStateTable3.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
			public XlateStateTable3(byte[] buf, bool byteswap)
			{
			int cnt=0;
			
				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				InputMinimum= BitConverter.ToInt16(buf, 4);
				InputMaximum= BitConverter.ToInt16(buf, 6);
				Default     = new XlateStateElement3(buf, 8, byteswap);

				if(byteswap)
				{
					InputMinimum = ObGXT.ReverseInt16(InputMinimum);
					InputMaximum = ObGXT.ReverseInt16(InputMaximum);
				}

				// Same layout as the byte table but with six-byte entries, each a next state plus
				// four output bytes, taken from offset 14 + 6*i.
				Table       = new XlateStateElement3[(buf.Length - 14) / 6];

				for(int offtbl = buf.Length-14; 
					offtbl > 0; 
					offtbl -= 6, cnt++)
					Table[cnt] = new XlateStateElement3(buf, cnt*6 + 14, byteswap);
			}
		}
        #endregion XlateStateTable3

		#region XlateStateTable4
		/// <summary>
		/// XlateStateTable4
		/// </summary>
		public struct XlateStateTable4
		{
			public byte                 Type;       // 1 byte
			public byte                 Flag;       // 1 byte
			public byte                 InputWidth; // 1 byte
			public byte                 OutputWidth;// 1 byte
			public short                InputMinimum;
			public short                InputMaximum;
			public XlateStateElement3   Default;
			public XlateStateElement4[] Table;

			/// <summary>
			/// Create an instance of XlateStateTable4.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
			public XlateStateTable4(byte[] buf, bool byteswap)
			{
			int cnt=0;

				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				InputMinimum= BitConverter.ToInt16(buf, 4);
				InputMaximum= BitConverter.ToInt16(buf, 6);
				Default     = new XlateStateElement3(buf, 8, byteswap);

				if(byteswap)
				{
					InputMinimum = ObGXT.ReverseInt16(InputMinimum);
					InputMaximum = ObGXT.ReverseInt16(InputMaximum);
				}

				// Four-byte entries are taken from offset 14 + 4*i, so a 30-byte record yields 4
				// entries.
				Table       = new XlateStateElement4[(buf.Length - 14) / 4];

				for(int offtbl = buf.Length - 14; 
					offtbl > 0; 
					offtbl -= 4, cnt++ )
					Table[cnt] = new XlateStateElement4(buf, cnt*4 + 14);
			}
		}



        #endregion XlateStateTable4

		#region XlateStateTable5
		/// <summary>
		/// XlateStateTable5 - Bit-test aurufen
		/// </summary>
		public struct XlateStateTable5
		{
			public byte               Type;       // 1 byte
			public byte               Flag;       // 1 byte
			public byte               InputWidth; // 1 byte
			public byte               OutputWidth;// 1 byte
			public short              InputMinimum;
			public short              InputMaximum;
			public XlateStateElement3 FalseOut;
			public XlateStateElement3 True_Out;
			public byte[]             BTable;

			/// <summary>
			/// Create an instance of XlateStateTable5.
			/// </summary>
			/// <param name="buf">Input Buffer to be converted</param>
			/// <param name="byteswap">Does this Platform need Byte-swapping?</param>
			public XlateStateTable5(byte[] buf, bool byteswap)
			{
				Type        = buf[0];
				Flag        = buf[1];
				InputWidth  = buf[2];
				OutputWidth = buf[3];
				InputMinimum= BitConverter.ToInt16(buf, 4);
				InputMaximum= BitConverter.ToInt16(buf, 6);
				// Unlike the other range tables, there are two six-byte outcomes at offsets 8 and
				// 14, and the bitmap starts at offset 20.
				FalseOut    = new XlateStateElement3(buf, 8, byteswap);
				True_Out    = new XlateStateElement3(buf, 14, byteswap);

				if(byteswap)
				{
					InputMinimum = ObGXT.ReverseInt16(InputMinimum);
					InputMaximum = ObGXT.ReverseInt16(InputMaximum);
				}

				// The bitmap holds one bit per input value from InputMinimum on; a 24-byte record
				// gives 4 bitmap bytes, which cover 32 values.
				BTable      = new byte[buf.Length - 20];
				Array.Copy(buf, 20, BTable, 0, buf.Length - 20);
			}
        }
		#endregion XlateStateTable5
		#endregion Structures
		/// <summary>
		/// Result of GX_Open: FileNotFound is returned only for a missing file, and every other
		/// failure, including a codepage that differs from the file header, gives LoadError.
		/// </summary>
		public enum GXTOpenCode : int
		{
			SUCCESS = 0,
			FileNotFound = 1,
			LoadError = 2
		}

		#region Constructor
        public ObGXT()
		{
			
		}
		#endregion Constructor

		#region Public methods for GXT
		internal GXTOpenCode GX_Open(short SrcCP, short DstCP, 
										string gxtfilename)
		{

			SrcCodepage = SrcCP;
            TgtCodepage = DstCP;

			// Equal codepages return before anything is loaded, leaving XlateState as it was, so
			// on a fresh instance GX_Late copies its input.
			if(SrcCP == DstCP) 
			{
				return GXTOpenCode.SUCCESS;   // no conversion needed
			} 
			else 
			{
				if( (null != gxtfilename) && 
					(0 != gxtfilename.Length) )
				{
					GXTFileName = gxtfilename;
				}
				else
				{
					// The default name is four letters per codepage followed by the extension; for
					// example, codepage 437 (0x01B5) becomes "ABLF".
					char[] srccp = CvCPname(SrcCP);
					char[] trgcp = CvCPname(DstCP);

					GXTFileName = new string(srccp) + 
									new string(trgcp) +
									GXTFileExtention;

				}

				// Open file and load components
				FileStream fs = null;
				try
				{
					fs=new FileStream(getGXTLocationPathString() +
											Path.DirectorySeparatorChar + GXTFileName,
										FileMode.Open, FileAccess.Read);

					// buffer is scratch space, used only to skip unread header bytes and to read
					// each record's length prefix.
					byte[] buffer = new byte[260], head = new byte[47];

					int ptr = fs.Read(head, 0,47);
					XlateHeader XHead = new XlateHeader(head);

					// When the file's byte order matches the host, the marker reads as 258; any
					// other value, such as the reversed 513, sets ByteSwap.
					if(XHead.OneTwo != 258)	 ByteSwap = true;

					if(ByteSwap)
					{
						XHead.SourceCPID = ReverseInt16(XHead.SourceCPID);
						XHead.DestinationCPID = ReverseInt16(XHead.DestinationCPID);
						XHead.StateCount = ReverseInt16(XHead.StateCount);
					}

					// Check Source in header if Filename is set, Target always
					if( ((gxtfilename != null) && (gxtfilename.Length != 0) &&
						(SrcCP != XHead.SourceCPID)) ||
						(DstCP != XHead.DestinationCPID) )
					{
						// Returning here leaves any tables from an earlier load in place, and the
						// finally block still closes the file.
						return GXTOpenCode.LoadError;
					}

    				// The length field is big-endian and excludes its own four bytes, so the bytes
    				// left after the 47 already read number length - 43; a length of 100, for
    				// example, leaves 57 to skip.
    				int SfLen = ReverseInt32(BitConverter.ToInt32(head,0))-43;
					int toRead  = 0;

					while (SfLen > 0)
					{
						// Skipping is done in chunks of at most 260 bytes; a read that returns
						// zero means the file ended early, and the exception is caught below as
						// LoadError.
						if(SfLen > 260) toRead=260; else toRead=SfLen;
						toRead=fs.Read(buffer, 0,toRead);
						if(toRead == 0) throw new EndOfStreamException();
						SfLen-=toRead;
					}

					int tableindx = 1;
					// Each array has one slot more than StateCount, so state numbers can index it
					// directly and state 1 is the start state.
					XlateStateType = new XlateStateTableHeader[XHead.StateCount+1];
					XlateState     = new object[XHead.StateCount+1];

					XlateStateType[0] = new XlateStateTableHeader();
					XlateState[0]     = XHead;
 
					while(tableindx <= XHead.StateCount)
					{
						toRead=fs.Read(buffer, 0, 4);

						// Each state record is preceded by its own big-endian four-byte length,
						// and the record itself starts with its type byte.
						SfLen  = ReverseInt32(BitConverter.ToInt32(buffer, 0));

						byte[] StateData  = new byte[SfLen];

						toRead = fs.Read(StateData, 0, SfLen);

						// For a type byte other than 0 to 5 the slot stays null, while its header
						// is still recorded below.
						switch(StateData[0])
						{
							case 0: // XlateStateTable0
								XlateState[tableindx] = 
									new XlateStateTable0(StateData);
								break;
							case 1: // XlateStateTable1
								XlateState[tableindx] = 
									new XlateStateTable1(StateData, ByteSwap);
								break;
							case 2: // XlateStateTable2
								XlateState[tableindx] = 
									new XlateStateTable2(StateData, ByteSwap);
								break;
							case 3: // XlateStateTable3
								XlateState[tableindx] = 
									new XlateStateTable3(StateData, ByteSwap);
								break;
							case 4: // XlateStateTable4
								XlateState[tableindx] = 
									new XlateStateTable4(StateData, ByteSwap);
								break;
							case 5: // XlateStateTable5
								XlateState[tableindx] = 
									new XlateStateTable5(StateData, ByteSwap);
								break;
						}

						// A header is stored for every record so that GX_Late can read type, flag
						// and widths without unboxing the table.
						XlateStateType[tableindx] = 
							new XlateStateTableHeader(StateData);

						tableindx++;
					} 
				}
				catch (FileNotFoundException)
				{ 
					// A missing file does not clear the table arrays.
					return GXTOpenCode.FileNotFound;
				}
				catch (Exception)
				{ 
					// Clearing both arrays makes later GX_Late calls copy their input unchanged.
					XlateStateType = null;
					XlateState     = null;
					return GXTOpenCode.LoadError;
				}
				finally
				{
					if(fs != null) fs.Close();
				}
				return GXTOpenCode.SUCCESS;   
			}
		}

		/// <summary>
		/// Translate a string from one Codepage to an other.
		/// </summary>
		/// <param name="from">
		/// </param>
		/// <param name="SrcLen">len of source
		/// </param>
		/// <param name="result">
		///	Translated string - Output.
		/// </param>
		/// <returns>int.
		///	Lenth of result string.
		/// </returns>
		internal int GX_Late(byte[] from, int SrcLen, out byte[] result)
		{ 
		// StateN starts at 1, and the loop ends only when state 1 needs more input bytes than
		// remain. chartofind holds the looked-up input value, offset is the start index in Xresult
		// of the bytes to emit, and len is how many bytes to emit, 0 for none.
		int         StateN    = 1;
		int			num       = 0;
		int         len       = 0;
		int         offset    = 0;
		int			bo		  = 0;
		int			auswidth  = 0;
		long        chartofind= 0;
		byte[]      Xresult;
		int         pos       = 0;
		// Output bytes collect here one by one and are copied into result at the end.
		ArrayList   temp      = new ArrayList();

			if(XlateState != null)
			{
				if(XlateStateType[1].Type == (int)0)
				{	// Shortcut for single byte codepages.
					// Single-byte shortcut: each of the first SrcLen input bytes maps through the
					// 256-entry table, so the output length equals SrcLen.
					result = new byte[SrcLen];

					for(int i=0; i < SrcLen; i++)
						result[i] = ((XlateStateTable0)XlateState[1]).Table[(int)from[i]];
					num = SrcLen;
				}
				else
				{	// Translate multibyte to multibyte CP with Statetable
					while(true)
					{
						// len first holds the input width and is later reused for the output
						// width.
						len = (int)XlateStateType[StateN].InputWidth;

						// State flagged for backup: step back in input
						if ((XlateStateType[StateN].Flag & XSF_BACKUP1) != 0)
						{
							// Do backstep
							pos			-= len;
							// Moving pos back and adding len back to SrcLen makes this state
							// reread the bytes that the previous state consumed.
							SrcLen		+= len;
						}

						// Read value from inputbuffer if not "Constant Table"
						if ((XlateStateType[StateN].Type != 1) && (len > 0)) 
						{ 
							// SrcLen counts the unread input; subtracting first means a negative
							// result shows that the state wants more bytes than are left.
							SrcLen -= len;
							if(SrcLen>=0)
							{
								// Input bytes combine big-endian; for example, 0x81 0x40 with
								// width 2 gives 0x8140.
								chartofind = from[pos++];

								if (len > 1)
								{
									chartofind = (chartofind << 8) |
													from[pos++];

									if (len > 2)
									{
										chartofind = (chartofind << 8) |
														from[pos++];

										if (len > 3)
										{
											chartofind = (chartofind << 8) |
															from[pos++];
										}
									}
								}
							}
							else 
							{ // We are faceing a multibyte char instead of
							  // a single char as end.
								if(StateN != 1) 
								{
									// Get chartofind with ReverseValueCode
									chartofind = -1;
									// Outside state 1, running short of input sets chartofind to
									// -1, which takes the out-of-range path whenever InputMinimum
									// is not negative, and pos still moves past the width.
									pos += len;
								}
								else break;
							}
						} // Inputtable 0,2,3,4
						else chartofind = 0;

						// Translate via corresponding XlateStateType
						len = (int)XlateStateType[StateN].OutputWidth;

 						switch(XlateStateType[StateN].Type)
						{
							case (int)1: // Direkt-Table
								XlateStateTable1 xst1;
								xst1		  =	((XlateStateTable1)XlateState[StateN]);
								StateN        =	(int)xst1.State;
								Xresult	      =	xst1.Output;
								// offset is 4 minus the output width, so a width of 2 emits
								// Output[2] and Output[3].
								offset        =	xst1.Output.Length - len;
							break;
							case (int)2: // Byte-Table
								XlateStateTable2 xst2;
								xst2	= ((XlateStateTable2)XlateState[StateN]);
								// A non-zero default state is taken before the lookup, and an
								// in-range entry replaces it only when that entry encodes a state.
								if (xst2.Default.State != 0)
									StateN	= (int)xst2.Default.State;

								if((chartofind < xst2.InputMinimum) || 
									(chartofind > xst2.InputMaximum))
								{
									Xresult = xst2.Default.Output;
									offset  = 0;

									// The default output is emitted only if one of its four bytes
									// is non-zero, and then only its last len bytes.
									if(ObGXT.checkByteArray(Xresult, 0, xst2.Default.Output.Length))
										offset	= xst2.Default.Output.Length - len;
									else len = 0;
								}
								else
								{ 
									Xresult	      =	xst2.Table[(int)chartofind - xst2.InputMinimum].Output;
									offset	      =	0;
									auswidth      =	xst2.Table[0].Output.Length;

									// With output width below 2, an entry whose first byte is not
									// 0x80 is a big-endian state number and emits nothing:
									// {0x00,0x05} moves to state 5. With 0x80 first, the last len
									// bytes are emitted: {0x80,0x41} at width 1 emits 0x41. Width
									// 2 emits both bytes.
									if(len < auswidth)
									{ 
										if (XSF_MIXSTATE != Xresult[offset])
										{
											bo = (int)Xresult[offset] * 256 + 
                                                (int)Xresult[offset+1];
											// A state number of 0 keeps the current state.
											if(bo > 0) StateN = bo;
											len = 0;
										}
										else offset = 2 - len;
									}
								}
							break;
							case  (int) 3: // Composite table
								XlateStateTable3 xst3;
								xst3	 = ((XlateStateTable3)XlateState[StateN]);
								if((chartofind < xst3.InputMinimum) || 
									(chartofind > xst3.InputMaximum))
								{
									// Every composite entry, default included, carries its own
									// next state, and 0 keeps the current state.
									bo		=	(int)xst3.Default.State;
									Xresult	=	xst3.Default.Output;
									offset	=	(int)xst3.Default.Output.Length - len;
								} 
								else
								{
									chartofind -= xst3.InputMinimum;
									// After chartofind becomes the index from InputMinimum, entry
									// i supplies both the next state and four output bytes, of
									// which the last len are taken.
									bo          =	(int)xst3.Table[(int)chartofind].State;
									Xresult		=	xst3.Table[(int)chartofind].Output;
									offset		=	(int)xst3.Table[(int)chartofind].Output.Length - len;
								}
								
								if(bo > 0) StateN = bo;
								// An output whose len emitted bytes are all zero emits nothing.
								if(!ObGXT.checkByteRange(Xresult, 0, offset, len)) len = 0;
							break;
							case  (int) 4: // Word table
								XlateStateTable4 xst4;
								xst4		=	((XlateStateTable4)XlateState[StateN]);
								// Works like the byte table, but with four-byte entries and the
								// state number in the last two bytes.
								if (xst4.Default.State != 0)
									StateN	= (int)xst4.Default.State;

								if((chartofind < xst4.InputMinimum) || 
									(chartofind > xst4.InputMaximum))
								{
									Xresult		=	xst4.Default.Output;
									offset		=	0;
                            
									if(ObGXT.checkByteArray(Xresult, 0, xst4.Default.Output.Length))
										offset	= xst4.Default.Output.Length - len;
									else len = 0;
								} 
								else
								{
									Xresult		=	xst4.Table[chartofind-xst4.InputMinimum].Output;
									offset		=	0;
									auswidth	=	xst4.Table[0].Output.Length;

									if(len < auswidth)
									{
										if (XSF_MIXSTATE != Xresult[offset])
										{
											// The state comes from bytes 2 and 3; for example,
											// {0,0,0x00,0x07} with output width 0 moves to state 7
											// and emits nothing.
											bo = (int)
                                                (Xresult[offset + 2] * 256) + 
                                                (int)Xresult[offset+3];

                                            if (bo > 0) StateN = bo;
											len = 0;
										}
										else
										{
											auswidth =	xst4.Table[0].Output.Length;
											// For a 0x80 entry, the last len of the four bytes are
											// emitted.
											offset =	auswidth - len;
										}
									}
								}
							break;
							case  (int) 5: // Bit test
								XlateStateTable5 xst5;
								xst5	=	((XlateStateTable5)XlateState[StateN]);

								XlateStateElement3 theone;
								// FalseOut also serves every input value outside the range.
								theone = xst5.FalseOut;

								if((chartofind >= xst5.InputMinimum) && 
									(chartofind <= xst5.InputMaximum))
								{
									chartofind-=(int)xst5.InputMinimum;

		 							// The bit index is the value minus InputMinimum, giving byte
		 							// index >> 3 and mask BITMASK[index & 7]; for example, index
		 							// 10 tests BTable[1] & 0x20.
		 							if((BITMASK[(chartofind & 7)] & 
										(int)xst5.BTable[(int)(chartofind >> 3)]) != 0)
										theone = xst5.True_Out;
								}

								// A zero state in the chosen outcome keeps the current state.
								if(theone.State != 0)
									StateN = (ushort)theone.State;

								Xresult	    = theone.Output;
								offset	    = theone.Output.Length - len;

								if(!checkByteRange(Xresult, 0, offset, len)) len = 0;
							break;
							default:
								Xresult = new byte[1];
							break;
						} // end switch(other Statetable)

						// Append the translated bytes to the output
						if(len != 0)
						{ 
							// num counts the emitted bytes, so it ends equal to temp.Count; up to
							// four bytes are appended in order from offset.
							num += len;
							temp.Add(Xresult[offset]);
							if(len > 1)
							{
								temp.Add(Xresult[offset+1]);
								if(len > 2)
								{
									temp.Add(Xresult[offset+2]);
									if(len > 3)
									{
										temp.Add(Xresult[offset+3]);
									}
								}
							}
						}
					} // end while

					result = new byte[temp.Count];
					temp.CopyTo(result);
				} // end type>0

			}
			else
			{
				// Without loaded tables the whole input array is copied unchanged.
				num = SrcLen;
				result = new byte[from.Length];
				Array.Copy(from, result, from.Length);
			}

			return num; 
		} // end GXT_Late

		internal void GX_Close()
		{

		}

		#endregion Public methods ofr GXT

		#region Helper functions

		/// <summary>
		/// Builds four letters from the 16-bit value, most significant nibble first, using shifts
		/// of 12, 8, 4 and 0; masking with 0x0F keeps each index in 0 to 15 even for negative
		/// values.
		/// </summary>
		internal static char[] CvCPname(short n)
		{ 
		char[] x = new char[4];
		short y = 12;
		short z = 0;

			while(y >= 0)
			{ 
				x[z] = cfctable[(n >> y) & 0x0F];
				y -= 4;
				z++;
			}
			return x;
		}

		/// <summary>
		/// Reverses the two bytes whatever the host order, so 0x0102 becomes 0x0201 and back.
		/// </summary>
		internal static short ReverseInt16(short int16)
		{ 
		byte[]	reverse;
 
			reverse=BitConverter.GetBytes(int16);
			Array.Reverse(reverse);
			return BitConverter.ToInt16(reverse, 0);
		}

		/// <summary>
		/// Reverses all four bytes whatever the host order; for example, 0x00000064 becomes
		/// 0x64000000.
		/// </summary>
		internal static int ReverseInt32(int int32)
		{
		byte[]	reverse;
		
			reverse=BitConverter.GetBytes(int32);
			Array.Reverse(reverse);
			return BitConverter.ToInt32(reverse, 0);
		}

		/// <summary>
		/// Returns true if any of the first len bytes differs from val; the callers pass 0 to ask
		/// whether an output has any non-zero byte.
		/// </summary>
		internal static bool checkByteArray(byte[] check, byte val, int len) 
		{
			return checkByteRange(check, val, 0, len);
		}

		/// <summary>
		/// Returns true if any of the len bytes starting at start differs from val.
		/// </summary>
		private static bool checkByteRange(byte[] check, byte val, int start, int len)
		{
			// The check.Length bound stops the scan at the end of the array, and an empty range
			// returns false.
			for (int i = start; i < start + len && i < check.Length; i++)
				if (check[i] != val) return true;
			return false;
		}

		/// <summary>
		/// Returns the GXT subdirectory next to the executing assembly. The directory existence
		/// test decides whether that is based on the assembly's Location or on its CodeBase URI
		/// converted to a local path.
		/// </summary>
		internal string getGXTLocationPathString()
		{
			Assembly EntryAssembly = Assembly.GetExecutingAssembly();


			if( Directory.Exists(EntryAssembly.Location + 
									Path.DirectorySeparatorChar + 
									ObGXT.GXTFileLocation))
			{
				return Path.GetDirectoryName(EntryAssembly.Location) + 
						Path.DirectorySeparatorChar + ObGXT.GXTFileLocation;
			}
			else
			{
				Uri uri = new Uri(EntryAssembly.CodeBase);
				return Path.GetDirectoryName(uri.LocalPath) +
						Path.DirectorySeparatorChar + ObGXT.GXTFileLocation;

			}
		}
		/// <summary>
		/// Appended to the letter-based default file names built in GX_Open.
		/// </summary>
		private static string GXTFileExtention = ".GXT";
		/// <summary>
		/// Subdirectory name that getGXTLocationPathString appends to the assembly's directory.
		/// </summary>
		private static string GXTFileLocation = "GXT";
		#endregion Helper functions

	}
    #endregion [Class ObGXT]
}
