/*
 * Abstract base that forwards sizing, text conversion, value setting and stepping calls to a
 * wrapped EvberenParameter, leaving XML Import and Export to each subclass.
 */
using System;
using System.Xml;

namespace Evberen.Com.PDALI
{
	#region Parameter
	/// <summary>
	/// Base Class for the different parameters
	/// </summary>
	public abstract class Parameter : IParameter
	{
		#region Fields
		protected EvberenParameter evberenParameter;
		#endregion

		#region Constructors 
		public Parameter( EvberenParameter evberenParameter )
		{
			this.evberenParameter = evberenParameter;
		}

		/// <summary>
		/// Calls the abstract Import from the base constructor, so the override runs before the
		/// derived constructor body. That override must assign evberenParameter, which every
		/// forwarding method here dereferences.
		/// </summary>
		public Parameter(XmlNode data, ParameterType pt)
		{
			Import(data, pt);
		}
	
		/// <summary>
		/// Leaves evberenParameter null; a derived class must assign it before any forwarding
		/// method is called.
		/// </summary>
		public Parameter()
		{
		}
		#endregion

		#region Universal Methods
		public abstract void Import(XmlNode data, ParameterType pt);

		public abstract void Export(XmlNode data, ParameterType pt);
		#endregion

		#region Methods
		[CLSCompliant(false)]
		public ulong GetSize()
		{
			return evberenParameter.GetSize();
		}

		public string GetTypeText()
		{
			return evberenParameter.GetTypeText();
		}

		public string GetValueText()
		{
			return evberenParameter.GetValueText();
		}

		public void SetValue(string psz)
		{
			evberenParameter.SetValue( psz );
		}

		public void Inc(long lInc)
		{
			evberenParameter.Inc( lInc );
		}

		public void First()
		{
			evberenParameter.First();
		}

		public void Last()
		{
			evberenParameter.Last();
		}

		public void SetStringValue(string psz)
		{
			evberenParameter.SetStringValue( psz );
		}

		public string GetStringValue()
		{
			return evberenParameter.GetStringValue();
		}
		#endregion
	}
	#endregion
}
