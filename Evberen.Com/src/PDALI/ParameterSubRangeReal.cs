// ParameterSubRangeReal.cs: ParameterSubRangeReal の実装
//////////////////////////////////////////////////////////////////////

using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterSubRangeReal class
	
	public class ParameterSubRangeReal : Parameter, IParameterSubRangeReal
	{
		/// <summary>
		/// evberenParameter is the field declared in Parameter. The private EvberenParameter
		/// property casts it back to the float subrange type.
		/// </summary>
		public ParameterSubRangeReal(EvberenParameterSubRangeReal evberenParameter) : base(evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}
        /// <summary>
        /// Creates a fresh inner float subrange, then sets its bounds from the node.
        /// </summary>
        public ParameterSubRangeReal(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt) : this(new EvberenParameterSubRangeReal())
		{
            Import(data, pt);
		}
        public override void Import(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt)
        {
            // Both bounds are parsed as float with the current culture and passed to Set together,
            // and pt is ignored. A missing lower or upper child throws NullReferenceException.
            Set(float.Parse(data.SelectSingleNode("lower").InnerText), float.Parse(data.SelectSingleNode("upper").InnerText));
		}

		public override void Export(XmlNode data, ParameterType pt)
		{
			// string.Format also uses the current culture, so the decimal separator written here
			// must match the one Import will parse.
			data.AppendChild(data.OwnerDocument.CreateElement("lower")).InnerText = string.Format("{0}", GetLower());
			data.AppendChild(data.OwnerDocument.CreateElement("upper")).InnerText = string.Format("{0}", GetUpper());
		}

		private EvberenParameterSubRangeReal EvberenParameter
		{
			get {return (EvberenParameterSubRangeReal)evberenParameter;}
		}

		
		// PSDAPI of IParameterSubRangeReal interface

		public float GetLower()
		{
			return EvberenParameter.GetLower();
		}

		public float GetUpper()
		{
			return EvberenParameter.GetUpper();
		}

		public void Set(float l, float u)
		{
			EvberenParameter.Set(l, u);
		}

	}
}
