/*
 * Converts name types between E_TYPE values and strings: keywords or short codes when reading,
 * keywords or codes when writing, and labels for display. The mode TT selects short codes and a
 * reduced label set when writing. Reading accepts both forms in any mode.
 */
using System;
namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description for CALVARANameCheckerHelper.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CALVARANameCheckerHelper
	{
		/// <summary>
		/// strMode plays no part in this mapping. Anything unrecognised, including null, maps to
		/// DO_TYPE_ID_PROC_VAR, and both _T and _M map to DO_TYPE_ID_MAP.
		/// </summary>
		public static E_TYPE String2Type(string strMode, string strType)
		{
			E_TYPE eType;

			switch (strType)
			{
				case "action":
					eType = E_TYPE.TYPE_ID_ACTION;
					break;

				case "parameter":
				case "_C":
					eType = E_TYPE.DO_TYPE_ID_PARAMETER;
					break;

				case "action_parameter":
					eType = E_TYPE.DO_TYPE_ID_ACTION_PARAMETER;
					break;

				case "axis":
				case "_A":
					eType = E_TYPE.DO_TYPE_ID_AXIS;
					break;

				case "map":
				case "_T":
				case "_M":
					eType = E_TYPE.DO_TYPE_ID_MAP;
					break;

				case "define":
				case "_SC":
					eType = E_TYPE.DO_TYPE_ID_SYS_CONST;
					break;

				case "online":
				default:
					eType = E_TYPE.DO_TYPE_ID_PROC_VAR;
					break;
			}
			return eType;
		}

		/// <summary>
		/// In TT mode only the axis, parameter, map and system-constant types have codes; the
		/// others give an empty string, which String2Type reads back as DO_TYPE_ID_PROC_VAR.
		/// Example: TYPE_ID_ACTION in TT mode gives an empty string, and MAP always writes _M,
		/// never _T.
		/// </summary>
		public static string Type2String(string strMode, E_TYPE eType)
		{
			string strRetStr = "";

			if (strMode == "TT")
			{
				switch (eType)
				{
					case E_TYPE.DO_TYPE_ID_AXIS:
						strRetStr = "_A";
						break;

					case E_TYPE.DO_TYPE_ID_PARAMETER:
						strRetStr = "_C";
						break;

					case E_TYPE.DO_TYPE_ID_MAP:
						strRetStr = "_M";
						break;

					case E_TYPE.DO_TYPE_ID_SYS_CONST:
						strRetStr = "_SC";
						break;

					default:
						strRetStr = "";
						break;
				}
			}
			else
			{
				switch (eType)
				{
					case E_TYPE.TYPE_ID_ACTION:
						strRetStr = "action";
						break;

					case E_TYPE.DO_TYPE_ID_PARAMETER:
						strRetStr = "parameter";
						break;

					case E_TYPE.DO_TYPE_ID_ACTION_PARAMETER:
						strRetStr = "action_parameter";
						break;

					case E_TYPE.DO_TYPE_ID_AXIS:
						strRetStr = "axis";
						break;

					case E_TYPE.DO_TYPE_ID_MAP:
						strRetStr = "map";
						break;

					case E_TYPE.DO_TYPE_ID_SYS_CONST:
						strRetStr = "define";
						break;

					default:
						strRetStr = "online";
						break;
				}
			}
			return strRetStr;
		}

		/// <summary>
		/// TT mode has no Action labels and shows the system-constant type as cDefine. The mode
		/// test is an exact, case-sensitive match.
		/// </summary>
		public static string Type2DisplayString(string strMode, E_TYPE eType)
		{
			string strRetStr = "";

			if (strMode == "TT")
			{
				switch (eType)
				{
					case E_TYPE.DO_TYPE_ID_PARAMETER:
						strRetStr = "Parameter";
						break;

					case E_TYPE.DO_TYPE_ID_AXIS:
						strRetStr = "Axis";
						break;

					case E_TYPE.DO_TYPE_ID_MAP:
						strRetStr = "Map";
						break;

					case E_TYPE.DO_TYPE_ID_SYS_CONST:
						strRetStr = "cDefine";
						break;

					default:
						strRetStr = "Online";
						break;
				}
			}
			else
			{
				switch (eType)
				{
					case E_TYPE.TYPE_ID_ACTION:
						strRetStr = "Action";
						break;

					case E_TYPE.DO_TYPE_ID_PARAMETER:
						strRetStr = "Parameter";
						break;

					case E_TYPE.DO_TYPE_ID_ACTION_PARAMETER:
						strRetStr = "Action Parameter";
						break;

					case E_TYPE.DO_TYPE_ID_AXIS:
						strRetStr = "Axis";
						break;

					case E_TYPE.DO_TYPE_ID_MAP:
						strRetStr = "Map";
						break;

					case E_TYPE.DO_TYPE_ID_SYS_CONST:
						strRetStr = "System Constant";
						break;

					default:
						strRetStr = "Process Variable";
						break;
				}
			}
			return strRetStr;
		}
	}
}
