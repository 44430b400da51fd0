// ParameterEnumVal.cs: ParameterEnumVal の実装
//////////////////////////////////////////////////////////////////////

using System.Xml;

using Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterEnumVal class

	public class ParameterEnumVal : IParameterEnumVal
	{
		public ParameterEnumVal(EvberenParameterEnumVal evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}

		/// <summary>
		/// Builds a new inner value from XML, not tied to any enum. If val does not parse, the
		/// exception leaves evberenParameter unset.
		/// </summary>
		public ParameterEnumVal(XmlNode data)
		{
			long l = 0;
			string psz = "";
			Import(data, ref l, ref psz);
			this.evberenParameter = new EvberenParameterEnumVal(l, psz);
		}
	
		/// <summary>
		/// Needs "val" and "psz" children. val must parse as a long, or FormatException or
		/// OverflowException is thrown; a missing child throws NullReferenceException.
		/// </summary>
		public static void Import(XmlNode data, ref long val, ref string psz)
		{
			val = long.Parse(data.SelectSingleNode("val").InnerText);

			psz = data.SelectSingleNode("psz").InnerText;
		}

		/// <summary>
		/// Writes the number, then its name, as the val and psz children that Import reads.
		/// </summary>
		public void Export(XmlNode data)
		{
			// Add attributes
			data.AppendChild(data.OwnerDocument.CreateElement("val")).InnerText = string.Format("{0}", evberenParameter.GetValue());
			data.AppendChild(data.OwnerDocument.CreateElement("psz")).InnerText = evberenParameter.GetString();
		}

		public long GetValue()
		{
			return evberenParameter.GetValue();
		}

		public string GetString()
		{
			return evberenParameter.GetString();
		}

		public void Set(long l, string psz)
		{
			evberenParameter.Set(l, psz);
		}

		private EvberenParameterEnumVal evberenParameter;
	}
}
