// ParameterEnum.cs: ParameterEnum の実装
//////////////////////////////////////////////////////////////////////

using System;
using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterEnum class
	
	public class ParameterEnum : Parameter, IParameterEnum
	{
		/// <summary>
		/// evberenParameter is the field declared in Parameter. The private EvberenParameter
		/// property casts it back to the enum type.
		/// </summary>
		public ParameterEnum(EvberenParameterEnum evberenParameter) : base(evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}

        /// <summary>
        /// Only the Value attribute is read and passed as text to SetValue, and pt is ignored. The
        /// enumval children written by Export are not read back, so the list of entries is not
        /// restored. A missing Value attribute throws NullReferenceException.
        /// </summary>
        public override void Import(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt)
        {
            EvberenParameter.SetValue(data.Attributes["Value"].Value);
        }
		
		public override void Export(XmlNode data, ParameterType pt)
		{
			// The current value dw_Internal becomes the Value attribute. Then one enumval child is
			// added per entry, with attribute i counting from 0 to GetCount()-1, and val and psz
			// children written by ParameterEnumVal.Export.
			UInt64 dw = EvberenParameter.dw_Internal;

			data.Attributes.Append(data.OwnerDocument.CreateAttribute("Value")).InnerText = string.Format("{0}", dw);

			for (UInt64 ul = 0; ul < GetCount(); ul++)
			{
				XmlNode node = data.AppendChild(data.OwnerDocument.CreateElement("enumval"));
				node.Attributes.Append(data.OwnerDocument.CreateAttribute("i")).Value = string.Format("{0}", ul);
                ParameterEnumVal enumVal = (ParameterEnumVal)GetValue(ul);
				enumVal.Export(node);
			}
		}
		private EvberenParameterEnum EvberenParameter
		{
			get {return (EvberenParameterEnum)evberenParameter;}
		}

		// PSDAPI of IParameterEnum interface

		[CLSCompliant(false)]
		public UInt64 GetCount()
		{
			return EvberenParameter.GetCount();
		}

		[CLSCompliant(false)]
		public IParameterEnumVal GetValue(UInt64 ul)
		{
			EvberenParameterEnumVal evberenParameterEnumVal = EvberenParameter.GetValue(ul, false);
			return new ParameterEnumVal(evberenParameterEnumVal);
		}

		[CLSCompliant(false)]
		public IParameterEnumVal GetValueByVal(Int64 l)
		{
			return new ParameterEnumVal(EvberenParameter.GetValueByVal(l));
		}

		[CLSCompliant(false)]
		public UInt64 Find(Int64 l)
		{
			return EvberenParameter.Find(l);
		}

		[CLSCompliant(false)]
		public UInt64 Find(string psz)
		{
			return EvberenParameter.Find(psz);
		}

		[CLSCompliant(false)]
		public UInt64 AddValue(Int64 l, string psz)
		{
			return EvberenParameter.AddValue(l, psz);
		}
	}
}
