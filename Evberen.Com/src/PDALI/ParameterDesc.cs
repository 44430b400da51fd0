// ParameterDesc.cs: ParameterDesc の実装
//////////////////////////////////////////////////////////////////////

using System;
using System.Xml;

using Evberen.Com;
using EvberenWrapper = Evberen.Com;

namespace Evberen.Com.PDALI
{
	// ------------------------------------------------------------
	// ParameterDesc class

	[CLSCompliant(false)]
	public class ParameterDesc : IParameterDesc
	{
		// Constructor
		public ParameterDesc(EvberenParameterDesc evberenParameterDesc)
		{
			// Stores the given inner description. Every getter, setter and GetParameter below
			// forwards to this one object.
			this.evberenParameterDesc = evberenParameterDesc;
		}
		public ParameterDesc(XmlNode data, IDeviceDescription devicedescription)
		{
			// Import does not build anything from the XML. It looks up an existing description
			// through devicedescription, and this constructor keeps that description's inner
			// object. If the lookup yields null, reading its field throws NullReferenceException.
			// If the returned IParameterDesc is not a ParameterDesc, the cast throws
			// InvalidCastException.
			this.evberenParameterDesc = ((ParameterDesc)Import(data, devicedescription)).evberenParameterDesc;
		}

		/// <summary>
		/// Import does not build a description. It looks up the existing one by id and type through
		/// devicedescription, loads the "Parameter" child into it and returns it. The node must have
		/// ParameterType, Id, Name, Comment and Parameter children; if one is missing,
		/// SelectSingleNode returns null and reading InnerText throws NullReferenceException.
		/// </summary>
		public static IParameterDesc Import(XmlNode data, IDeviceDescription devicedescription)
		{
			//
			// Set parameter description
			//

			EvberenWrapper.ParameterType evberenPaymentType = EvberenWrapper.ParameterType.PT_VOID;
			// The ParameterType text picks the enum value in the switch below. Matching is exact
			// and case-sensitive, so text that matches no case, such as "pt_bool", leaves the type
			// at PT_VOID.
			String strPaymentType = data.SelectSingleNode("ParameterType").InnerText;

			switch(strPaymentType)
			{
			case "PT_VOID": evberenPaymentType=ParameterType.PT_VOID;break;
			case "PT_BOOL": evberenPaymentType=ParameterType.PT_BOOL;break;
			case "PT_SINT": evberenPaymentType=ParameterType.PT_SINT;break;
			case "PT_INT": evberenPaymentType=ParameterType.PT_INT;break;
			case "PT_DINT": evberenPaymentType=ParameterType.PT_DINT;break;
			case "PT_BYTE": evberenPaymentType=ParameterType.PT_BYTE;break;
			case "PT_WORD": evberenPaymentType=ParameterType.PT_WORD;break;
			case "PT_DWORD": evberenPaymentType=ParameterType.PT_DWORD;break;
			case "PT_REAL": evberenPaymentType=ParameterType.PT_REAL;break;
			case "PT_LREAL": evberenPaymentType=ParameterType.PT_LREAL;break;
			case "PT_STRING": evberenPaymentType=ParameterType.PT_STRING;break;
			case "PT_TIME": evberenPaymentType=ParameterType.PT_TIME;break;
			case "PT_SUBRANGE": evberenPaymentType=ParameterType.PT_SUBRANGE;break;
			case "PT_SUBRANGE_REAL": evberenPaymentType=ParameterType.PT_SUBRANGE_REAL;break;
			case "PT_SUBRANGE_LREAL": evberenPaymentType=ParameterType.PT_SUBRANGE_LREAL;break;
			case "PT_ENUM": evberenPaymentType=ParameterType.PT_ENUM;break;
			case "PT_USINT": evberenPaymentType=ParameterType.PT_USINT;break;
			case "PT_UINT": evberenPaymentType=ParameterType.PT_UINT;break;
			case "PT_UDINT": evberenPaymentType=ParameterType.PT_UDINT;break;
			case "PT_DEVICETABLE": evberenPaymentType=ParameterType.PT_DEVICETABLE;break;
			}
			
			// Id must be a non-negative integer that fits UInt64; text such as "-1" or "abc"
			// throws. Export writes the id as GetId, which returns a long.
			UInt64 lId = UInt64.Parse(data.SelectSingleNode("Id").InnerText);

			String strName = data.SelectSingleNode("Name").InnerText;
			String strComment = data.SelectSingleNode("Comment").InnerText;

			// The lookup receives both the parsed id and the parsed type. When it returns null, no
			// value is imported and the caller gets null.
			IParameterDesc evberenParameterDesc = devicedescription.GetParameterById(lId, evberenPaymentType);
			if(evberenParameterDesc == null)
			{
				return null;
			}

			// The Parameter child is passed on unchecked. If it is missing, dataParameter is null
			// and the parameter's own Import receives null.
			XmlNode dataParameter = data.SelectSingleNode("Parameter");

			// GetParameter returns null for PT_DEVICETABLE, so such a description is found and
			// returned, but no value is loaded into it.
			Parameter parameter = (Parameter)evberenParameterDesc.GetParameter();
			if(parameter != null)
				parameter.Import(dataParameter, evberenPaymentType);
			return evberenParameterDesc;
		}
		
		/// <summary>
		/// Children are written in the order Size, Id, ParameterType, Name, Comment, Parameter.
		/// Import reads every one of them except Size. ParameterType is written with ToString,
		/// which produces names such as "PT_REAL" that the switch in Import matches back.
		/// </summary>
		public void Export(XmlNode data)
		{
			// Set attributes
			data.AppendChild(data.OwnerDocument.CreateElement("Size")).InnerText = String.Format("{0}", GetSize());
			data.AppendChild(data.OwnerDocument.CreateElement("Id")).InnerText = String.Format("{0}", GetId());
			data.AppendChild(data.OwnerDocument.CreateElement("ParameterType")).InnerText = GetParameterType().ToString();
			data.AppendChild(data.OwnerDocument.CreateElement("Name")).InnerText = GetName();
			data.AppendChild(data.OwnerDocument.CreateElement("Comment")).InnerText = GetComment();

			
			// The Parameter element is appended even when there is no parameter object, so a
			// PT_DEVICETABLE description exports an empty Parameter element.
			XmlNode dataParameter = data.AppendChild(data.OwnerDocument.CreateElement("Parameter"));

			Parameter parameter = (Parameter)GetParameter();
			if(parameter != null)
				parameter.Export(dataParameter, GetParameterType());
		}



		// PSDAPI of ParameterDesc interface

		[CLSCompliant(false)]
		public UInt64 GetSize()
		{
			return evberenParameterDesc.GetSize();
		}

		public long GetId()
		{
			return evberenParameterDesc.GetId();
		}

		public ParameterType GetParameterType()
		{
			// The inner GetParameterType returns an object whose own GetParameterType gives the
			// raw value. That value is cast to the enum that GetParameter and Export switch on.
			return (ParameterType)(evberenParameterDesc.GetParameterType().GetParameterType());
		}

		public string GetName()
		{
			return evberenParameterDesc.GetName();
		}

		public string GetComment()
		{
			return evberenParameterDesc.GetComment();
		}

		public void SetId(long lId)
		{
			evberenParameterDesc.SetId(lId);
		}

		public void SetName(string psz)
		{
			evberenParameterDesc.SetName(psz);
		}

		public void SetComment(string psz)
		{
			evberenParameterDesc.SetComment(psz);
		}

		[CLSCompliant(false)]
		public IParameter GetParameter()
		{
			IParameter ret = null;
			// Creates a new wrapper on every call around the inner parameter. Fifteen types map to
			// ParameterSimple, the three subrange types to their own classes, and PT_ENUM to
			// ParameterEnum. If the inner parameter is not the class expected for its type, the
			// cast throws InvalidCastException. A type value outside the listed cases also returns
			// null.
			switch(GetParameterType())
			{
			case ParameterType.PT_VOID: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_BOOL: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_SINT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_INT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_DINT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_BYTE: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_WORD: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_DWORD: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_REAL: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_LREAL: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_STRING: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_TIME: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_SUBRANGE: ret = new ParameterSubRange((EvberenParameterSubRange)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_SUBRANGE_REAL: ret = new ParameterSubRangeReal((EvberenParameterSubRangeReal)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_SUBRANGE_LREAL: ret = new ParameterSubRangeLReal((EvberenParameterSubRangeLReal)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_ENUM: ret = new ParameterEnum((EvberenParameterEnum)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_USINT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_UINT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			case ParameterType.PT_UDINT: ret = new ParameterSimple((EvberenParameterSimple)evberenParameterDesc.GetParameter());break;
			// No wrapper exists for a device table. Import and Export both check for null and skip
			// the value.
			case ParameterType.PT_DEVICETABLE: ret = null;break;
			}
			return ret;
		}

		/// <summary>
		/// Returns the same inner object that all the forwarding methods above use.
		/// </summary>
		public EvberenParameterDesc EvberenParameterDesc
		{
			get {return evberenParameterDesc;}
		}

		// implementation

		EvberenParameterDesc evberenParameterDesc;
	}
}
