/*
 * String helpers that turn names into file-safe identifiers by capitalizing words or replacing
 * disallowed characters with underscores.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Plex.Common.Support
{
	 internal class Utility
	{
		public static string formatFriendlyName(string name)
		{
			if (name == null)
				return null;
			
			StringBuilder sb;
			string[]      sa;

			sb = new StringBuilder();
			// Splits on single spaces and capitalizes each word, so "order  entry" gives
			// "OrderEntry"; empty parts from doubled spaces add nothing.
			sa = name.Split(' ');

			foreach (string part in sa)
			{
				char[] ca = part.ToCharArray();
				if (ca.Length > 0)
					ca[0] = Char.ToUpper(ca[0]);
				sb.Append(ca);
			}
			return replaceInvalidFileNameChars(sb.ToString());
		}

		public static string replaceNonAlphaNumericChars(string name)
		{
			// \W matches every non-word character and each becomes one underscore, so "a-b c"
			// becomes "a_b_c".
			return Regex.Replace(name, @"\W", "_");
		}

		public static string replaceInvalidFileNameChars(string name)
		{
			string rpl = name;

			foreach (char invalid in Path.GetInvalidFileNameChars())
			{
				rpl = rpl.Replace(invalid, '_');
			}
			return rpl;
		}

		public static string formatPlexFileName(string name)
		{
			string fileName = name;
			// Null passes through unchanged.
			if (name != null)
				fileName = Utility.replaceNonAlphaNumericChars(name);
			return fileName;
		}

		public static string formatPlexImplName(string name)
		{
			return Utility.formatPlexFileName(name);
		}

	}
}
