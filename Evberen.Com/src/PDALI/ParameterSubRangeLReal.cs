// ParameterSubRangeLReal.cs: ParameterSubRangeLReal の実装
//////////////////////////////////////////////////////////////////////

using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterSubRangeLReal class
	
	public class ParameterSubRangeLReal : Parameter, IParameterSubRangeLReal
	{
		/// <summary>
		/// evberenParameter is the field declared in Parameter. The private EvberenParameter
		/// property casts it back to the double subrange type.
		/// </summary>
		public ParameterSubRangeLReal(EvberenParameterSubRangeLReal evberenParameter) : base(evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}
        /// <summary>
        /// Creates a fresh inner double subrange, then sets its bounds from the node.
        /// </summary>
        public ParameterSubRangeLReal(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt) : this(new EvberenParameterSubRangeLReal())
		{
            Import(data, pt);
		}

		public override void Import(XmlNode data, ParameterType pt)
		{
            // Both bounds are parsed as double with the current culture and passed to Set
            // together, and pt is ignored. A missing lower or upper child throws
            // NullReferenceException.
            Set(double.Parse(data.SelectSingleNode("lower").InnerText), double.Parse(data.SelectSingleNode("upper").InnerText));
		}

		public override void Export(XmlNode data, ParameterType pt)
		{
			// string.Format also uses the current culture, so the decimal separator written here
			// must match the one Import will parse.
			data.AppendChild(data.OwnerDocument.CreateElement("lower")).InnerText = string.Format("{0}", GetLower());
			data.AppendChild(data.OwnerDocument.CreateElement("upper")).InnerText = string.Format("{0}", GetUpper());
		}

		private EvberenParameterSubRangeLReal EvberenParameter
		{
			get {return (EvberenParameterSubRangeLReal)evberenParameter;}
		}

		// PSDAPI of IParameterSubRangeLReal interface

		public double GetLower()
		{
			return EvberenParameter.GetLower();
		}

		public double GetUpper()
		{
			return EvberenParameter.GetUpper();
		}

		public void Set(double l, double u)
		{
			EvberenParameter.Set(l, u);
		}
	}
}
