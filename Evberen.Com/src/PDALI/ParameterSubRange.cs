// ParameterSubRange.cs: ParameterSubRange の実装
//////////////////////////////////////////////////////////////////////

using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterSubRange class
	
	public class ParameterSubRange : Parameter, IParameterSubRange
	{
		/// <summary>
		/// evberenParameter is the field declared in Parameter. The private EvberenParameter
		/// property casts it back to the subrange type.
		/// </summary>
		public ParameterSubRange(EvberenParameterSubRange evberenParameter) : base(evberenParameter)
		{
			this.evberenParameter = evberenParameter;
		}
        /// <summary>
        /// Creates a fresh inner subrange, then sets its bounds from the lower and upper children
        /// of the node.
        /// </summary>
        public ParameterSubRange(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt) : this(new EvberenParameterSubRange())
		{
            Import(data, pt);
		}
        public override void Import(System.Xml.XmlNode data, EvberenWrapper.ParameterType pt)
        {
            // Both bounds are parsed as long and passed to Set together, and pt is ignored. A
            // missing child throws NullReferenceException, and non-integer text such as "1.5"
            // throws FormatException.
            Set(long.Parse(data.SelectSingleNode("lower").InnerText), long.Parse(data.SelectSingleNode("upper").InnerText));
		}

		public override void Export(XmlNode data, ParameterType pt)
		{
			// Writes lower and then upper, using the element names Import looks up, with values
			// read from the inner object.
			data.AppendChild(data.OwnerDocument.CreateElement("lower")).InnerText = string.Format("{0}", GetLower());
			data.AppendChild(data.OwnerDocument.CreateElement("upper")).InnerText = string.Format("{0}", GetUpper());
		}

		private EvberenParameterSubRange EvberenParameter
		{
			get {return (EvberenParameterSubRange)evberenParameter;}
		}

		
		// PSDAPI of IParameterSubRange interface

		public long GetLower()
		{
			return EvberenParameter.GetLower();
		}

		public long GetUpper()
		{
			return EvberenParameter.GetUpper();
		}

		public void Set(long l, long u)
		{
			EvberenParameter.Set(l, u);
		}

	}
}
