/*
 * Converts between .NET strings and byte arrays for an AS/400 conversation, choosing once in the
 * constructor between a plain System.Text.Encoding and a pair of ObGXT tables. A name starting
 * with "GXT" has its trailing digits parsed as a code page, and a table is opened in each
 * direction between default_encoding and that code page; m_IsGXT becomes true only if both open.
 * In every other case the name goes to Encoding.GetEncoding, falling back to
 * ObSocketStreamAS400.Cp037. GetBytes and GetString branch on m_IsGXT to pick the path.
 */
using System;
using ObRun.ObUtils;
using ObRun.ObMain;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
	public class ObEBCDICEncoding
	{
		private static string GXT = "GXT";
		public bool m_IsGXT = false;
		System.Text.Encoding m_encoding;
		private short default_encoding = 932; // SHIFT_JIS;
		private ObGXT m_GXT_To_EBCDIC = null;
		private ObGXT m_GXT_From_EBCDIC = null;
		private ObConversationAS400 m_obconversationAS400;
		private System.Text.Encoding m_win_encoding = null;

		public ObEBCDICEncoding(ObConversationAS400 obconvas400, String encoding)
		{
			m_obconversationAS400 = obconvas400;
			if (encoding.StartsWith(GXT))
			{
				short cp = 0;
				try
				{
					// The text after "GXT" must parse as a short, e.g. "GXT037" gives 37; a parse
					// failure lands in the empty catch with m_IsGXT still false.
					cp = Int16.Parse(encoding.Substring(3));
					m_GXT_To_EBCDIC = new ObGXT();

					if (m_GXT_To_EBCDIC.GX_Open(default_encoding, cp, "") == ObGXT.GXTOpenCode.SUCCESS)
					{
						m_GXT_From_EBCDIC = new ObGXT();
						// The reverse table is only opened once the forward table has opened, so a
						// failure in either direction leaves m_IsGXT false.
						if (m_GXT_From_EBCDIC.GX_Open(cp, default_encoding, "") == ObGXT.GXTOpenCode.SUCCESS)
						{ 
							m_IsGXT = true;
						}
					}
					if (!m_IsGXT)
					{
							String encodingnameMAIN = new String(ObGXT.CvCPname(default_encoding));
							String encodingnameCP = new String(ObGXT.CvCPname(cp));
							ObGXT obgxt = new ObGXT();
							String gxtlocation = obgxt.getGXTLocationPathString();

							// The error names the table file expected in each direction, built
							// from the two code page names, along with the search location and the
							// requested encoding.
							Object[] param = {
												encodingnameMAIN + encodingnameCP + "." + GXT,
												encodingnameCP + encodingnameMAIN + "." + GXT,
												gxtlocation,
												encoding
											};

							m_obconversationAS400.M_ObApp.logx(ObLog.ERROR, m_obconversationAS400.M_ObApp.getResourceString2("MSG_GXTFileNotFound"), param);
					}
				}
				catch
				{ }
			}
			if (!m_IsGXT)
			{
				try
				{
					m_encoding = System.Text.Encoding.GetEncoding(encoding);
				}
				catch
				{
					// A "GXT…" name that reaches here gets no warning, only the error logged
					// above, or nothing at all if its code page did not parse.
					if (!encoding.StartsWith(GXT))
					{
						Object[] param = {
											encoding
										};
						m_obconversationAS400.M_ObApp.logx(ObLog.WARNING, m_obconversationAS400.M_ObApp.getResourceString2("MSG_UseDefaultEBCDICEncoding"), param);
					}
					m_encoding = ObSocketStreamAS400.Cp037;
				}
				// Both tables are dropped, so a forward table that opened without its reverse
				// partner is not kept.
				m_GXT_To_EBCDIC = null;
				m_GXT_From_EBCDIC = null;
			}
			else
			{
				// In GXT mode m_encoding stays null; m_win_encoding converts between strings and
				// default-code-page bytes, and the tables translate those bytes.
				m_win_encoding = System.Text.Encoding.GetEncoding(default_encoding);
			}
		}

		public Byte[] GetBytes(String source)
		{
			if (!m_IsGXT)
			{ 
				return m_encoding.GetBytes(source);
			}
			else
			{
				Byte[] bytebuffer = m_win_encoding.GetBytes(source);
				Byte[] bytebuffer_EBCDIC;
				m_GXT_To_EBCDIC.GX_Late(bytebuffer, bytebuffer.Length, out bytebuffer_EBCDIC );
				return bytebuffer_EBCDIC;
			}
		}
		public String GetString(Byte[] source)
		{
			if (!m_IsGXT)
			{
				try
				{
					String temp = m_encoding.GetString(source);
					// Decoding stops at the first NUL, except when it is at index 0, which leaves
					// the whole string.
					if (temp.IndexOf('\0') > 0)
					{
						return temp.Substring(0, temp.IndexOf('\0'));
					}
					return new String(temp.ToCharArray(), 0, temp.Length);
				}
				catch (Exception)
				{
					return new String(ObSupportClass.ToCharArray(source), 0, source.Length);
				}
			}
			else
			{
				Byte[] bytebuffer;
				// The GXT path applies no NUL truncation.
				m_GXT_From_EBCDIC.GX_Late(source, source.Length, out bytebuffer);
				return m_win_encoding.GetString(bytebuffer);
			}
		}
	}
}
