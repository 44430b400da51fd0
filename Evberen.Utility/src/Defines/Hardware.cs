using System;

namespace Evberen.Utility.Defines
{
	public class Hardware
	{
		public enum HardwareTypes : int 
		{ 
			None = 0,
			Controller = 1,
			BT4DIO1 = 2, 
			MC4 = 3, 
			PN4 = 4, 
			PS4 = 5, 
			SCL = 6,
			ISH = 7
		};

		/// <summary>
		/// Members after None take implicit values from 1 on; inserting one renumbers all later
		/// members.
		/// </summary>
		public enum ControllerTargetTypes : int 
		{ 
			None = 0, 
			MAX4, 
			C200, 
			C400, 
			C600, 
			C400600, 
			P600,
			C6001,
			C6002,
			P350,
			C310,
			S510,
			PC,
			PCT_EXAX,
			P600DPC31,
			Unknown,
			Default = None,
			// The D350 types are bit masks: an image for one of them runs on every type that
			// carries its bits, and D350SL carries both.
			D350C2 = 0x100,
			D350C21 = 0x200,
			D350C3 = 0x400,
			D350SL = D350C21 | D350C3
		};

		public static ControllerTargetTypes ParseControllerType(string controllerType)
		{
			if (controllerType == null)
				return ControllerTargetTypes.None;

			// For example, "PacDrive C-600" becomes "c600", which maps to C400600, so C600 is
			// never returned here. Unknown names give None.
			string ctyp = controllerType.ToLower();

			ctyp = ctyp.Replace("pacdrive", "");
			ctyp = ctyp.Replace(" ", "");
			ctyp = ctyp.Replace("-", "");

			switch(ctyp)
			{
				case "max4":
					return ControllerTargetTypes.MAX4;
				case "c200":
					return ControllerTargetTypes.C200;
				case "c400":
					return ControllerTargetTypes.C400;
				case "c600":
					return ControllerTargetTypes.C400600;
				case "p600":
					return ControllerTargetTypes.P600;
				default:
					return ControllerTargetTypes.None;
			}
		}

		/// <summary>
		/// None and any unlisted value give an empty string.
		/// </summary>
		public static string GetLongControllerTypeName(ControllerTargetTypes controllerType)
		{
			switch(controllerType)
			{
				case ControllerTargetTypes.C200:
				case ControllerTargetTypes.C400:
				case ControllerTargetTypes.C600:
				case ControllerTargetTypes.P600:
					return "PacDrive "+controllerType.ToString();

				case ControllerTargetTypes.C400600:
					return "PacDrive C400 / C600";

				case ControllerTargetTypes.MAX4:
					return "PacDrive MAx-4";

				default:
					return "";
			}
		}
	}
}
