/*
 * Parses a TIFF image description into a two-level table that maps section name to key to value,
 * plus one free-text comment block. Callers pass the static section and key names to GetString,
 * GetInt or GetDouble. Section names keep their brackets, as in "[Version Info]".
 */
using System;
using System.Text;
using MiraTo.D2Model;
using System.Collections;

namespace MiraTo.D3Viewer.Core
{
	internal class OlsImageDescription
	{
		/// <summary>
		/// Maps each trimmed section header line to a Hashtable of trimmed key strings to trimmed
		/// value strings.
		/// </summary>
		private Hashtable descriptionTable;
		private string comment;

		/// <summary>
		/// TIFF の ImageDescription を読み取ります。"[節]" の行で節が始まり、その後の "キー=値" の行が節に入ります。
		/// [Description] から [Description End] までの行はコメントです。
		/// </summary>
		public OlsImageDescription(string description)
		{
			this.descriptionTable = new Hashtable();
			Hashtable section = null;
			StringBuilder text = null;
			foreach (string line in description.Replace("\r", "").Split('\n'))
			{
				// The end marker is tested first and lines inside the comment are tested next, so
				// a "[...]" line within the comment is kept as text rather than starting a
				// section.
				if (line == Section_DescriptionEnd)
				{
					// Trailing newlines are trimmed. If no end marker follows the start, the
					// comment stays null and every later line is absorbed as text.
					this.comment = text.ToString().TrimEnd('\n');
					text = null;
				}
				else if (text != null)
				{
					text.Append(line).Append('\n');
				}
				else if (line == Section_Description)
				{
					text = new StringBuilder();
				}
				else if (line.StartsWith("["))
				{
					section = new Hashtable();
					// A repeated section header replaces the earlier table, and key lines that
					// come before the first header are dropped.
					this.descriptionTable[line.Trim()] = section;
				}
				else if (section != null && line.IndexOf('=') > 0)
				{
					// The line is split at the first '=': "Zoom Size = 2.5" gives key "Zoom Size"
					// and value "2.5". A line starting with '=' is skipped, and a later duplicate
					// key overwrites the earlier value.
					section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
				}
			}
		}

		public static string Section_VersionInfo
		{
			get
			{
				return "[Version Info]";
			}
		}

		public static string Section_AcquisitionParameters
		{
			get
			{
				return "[Acquisition Parameters]";
			}
		}

		public static string Section_AcquisitionParameters2
		{
			get
			{
				return "[Acquisition Parameters 2]";
			}
		}

		public static string Section_Data2Info
		{
			get
			{
				return "[Data 2 Info]";
			}
		}

		public static string Section_ExtendedAcquireConditions
		{
			get
			{
				return "[Extended Acquire Conditions]";
			}
		}

		public static string Section_MultiLevelGain
		{
			get
			{
				return "[Multi Level Gain]";
			}
		}

		public static string Section_Description
		{
			get
			{
				return "[Description]";
			}
		}

		public static string Section_DescriptionEnd
		{
			get
			{
				return "[Description End]";
			}
		}

		public static string Key_FileVersion
		{
			get
			{
				return "File Version";
			}
		}

		public static string Key_ColorExtend
		{
			get
			{
				return "Color Extend";
			}
		}

		public static string Key_ColorExtendPath
		{
			get
			{
				return "Color Extend Path";
			}
		}

		public static string Key_XYConvertValue
		{
			get
			{
				return "XY Convert Value";
			}
		}

		public static string Key_ZConvertValue
		{
			get
			{
				return "Z Convert Value";
			}
		}

		public static string Key_Magnification
		{
			get
			{
				return "Magnification";
			}
		}

		public static string Key_ZoomSize
		{
			get
			{
				return "Zoom Size";
			}
		}

		public static string Key_MultiLevelGain
		{
			get
			{
				return "Multi Level Gain";
			}
		}

		public static string Key_PMTVoltageCh1
		{
			get
			{
				return "PMT Voltage Ch1";
			}
		}

		public static string Key_PMTVoltageCh1_E
		{
			get
			{
				return "PMT Voltage Ch1_E";
			}
		}

		public static string Key_Confcal
		{
			get
			{
				return "Confcal";
			}
		}

		public static string Key_ScanMode
		{
			get
			{
				return "Scan Mode";
			}
		}

		public string Comment
		{
			get
			{
				return this.comment;
			}
		}

		public int GetInt(string section, string key)
		{
			return Convert.ToInt32(this.GetString(section, key));
		}

		public double GetDouble(string section, string key)
		{
			// The number is parsed with the current culture's number format.
			return Convert.ToDouble(this.GetString(section, key));
		}

		public string GetString(string section, string key)
		{
			// A missing key in a known section yields null, which GetInt and GetDouble turn into 0
			// through Convert. A missing section makes the indexer run on null and throw.
			return (string)((Hashtable)this.descriptionTable[section])[key];
		}
	}
}
