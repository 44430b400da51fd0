// ParameterSimple.cs: ParameterSimple の実装
//////////////////////////////////////////////////////////////////////

using System;
using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterSimple class
	
	[CLSCompliant(false)]
	public class ParameterSimple : Parameter, IParameterSimple
	{
		/// <summary>
		/// evberenParameter is the field declared in Parameter. The private EvberenParameter
		/// property casts it back to the simple type.
		/// </summary>
		public ParameterSimple(EvberenParameterSimple evberenParameter) : base(evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}

		/// <summary>
		/// Creates a fresh inner simple parameter, then fills the slot that pt selects from the
		/// node's text.
		/// </summary>
		public ParameterSimple(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt) : this(new EvberenParameterSimple())
		{
			Import(data, pt);
		}
        public override void Import(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt)
        {
            // GetImExParaType folds every parameter type into one of four slots: dw, r, lr or psz.
            // For example, PT_SUBRANGE_REAL maps to OTP_REAL, so its text is parsed as a float
            // into r.
            int type = GetImExParaType(pt);
            switch (type)
            {
                case (int)EParaType.OTP_UDWORD:
                    // Every integer-like type, including signed ones such as PT_INT, is parsed
                    // with UInt64.Parse. Text such as "-5" therefore throws OverflowException.
                    dw = UInt64.Parse(data.InnerText);
                    break;
                case (int)EParaType.OTP_REAL:
                    // float.Parse and double.Parse use the current culture, as does string.Format
                    // in Export. A change in decimal separator between export and import alters or
                    // rejects the value.
                    r = float.Parse(data.InnerText);
                    break;
                case (int)EParaType.OTP_LREAL:
                    lr = double.Parse(data.InnerText);
                    break;
                case (int)EParaType.OTP_PA_STRING:
                    psz = data.InnerText;
                    break;
                default:
                    // A type of -1 means no case matched, and every slot is left untouched.
                    return;

            }
        }

		public override void Export(XmlNode data, ParameterType pt)
		{
			// Export writes the same slot that Import fills, as the node's text, so a value
			// exported and imported with the same pt returns to the same slot.
			int type = GetImExParaType(pt);
			
			switch (type)
			{
			case (int)EParaType.OTP_UDWORD:
				data.InnerText = string.Format("{0}", dw);
				break;
			case (int)EParaType.OTP_REAL:
				data.InnerText = string.Format("{0}", r);
				break;
			case (int)EParaType.OTP_LREAL:
				data.InnerText = string.Format("{0}", lr);
				break;
			case (int)EParaType.OTP_PA_STRING:
				// A null string is written as empty text and comes back from Import as "" rather
				// than null.
				data.InnerText = psz != null ? psz : "";
				break;
			default:
				return ;
			}
		}

		private int GetImExParaType(ParameterType pt)
		{
			// -1 is returned for any type value outside the listed cases, which makes Import and
			// Export do nothing.
			int type = -1;
			switch (pt)
			{
			case ParameterType.PT_VOID: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_BOOL: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_SINT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_INT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_DINT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_BYTE: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_WORD: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_DWORD: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_REAL: type = (int)EParaType.OTP_REAL; break;
			case ParameterType.PT_LREAL: type = (int)EParaType.OTP_LREAL; break;
			case ParameterType.PT_STRING: type = (int)EParaType.OTP_PA_STRING; break;
			case ParameterType.PT_TIME: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_SUBRANGE: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_SUBRANGE_REAL: type = (int)EParaType.OTP_REAL; break;
			case ParameterType.PT_SUBRANGE_LREAL: type = (int)EParaType.OTP_LREAL; break;
			case ParameterType.PT_ENUM: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_USINT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_UINT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_UDINT: type = (int)EParaType.OTP_UDWORD; break;
			case ParameterType.PT_DEVICETABLE: type = (int)EParaType.OTP_UDWORD; break;
			}
			return type;
		}
		private EvberenParameterSimple EvberenParameter
		{
			get {return (EvberenParameterSimple)evberenParameter;}
		}

		
		// PSDAPI of IParameterSimple interface

		[CLSCompliant(false)]
		public UInt64 dw
		{
			// The four slots forward straight to the inner object. Each parameter type uses only
			// the one slot chosen by GetImExParaType.
			get {return EvberenParameter.dw;}
			set {EvberenParameter.dw = value;}
		}

		public float r
		{
			get {return EvberenParameter.r;}
			set {EvberenParameter.r = value;}
		}

		public double lr
		{
			get {return EvberenParameter.lr;}
			set {EvberenParameter.lr = value;}
		}

		public string psz
		{
			get {return EvberenParameter.psz;}
			set {EvberenParameter.psz = value;}
		}

	}
}
