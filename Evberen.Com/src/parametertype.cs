/*
 * Numbers each parameter kind that IParameterDesc.GetParameterType can report. The values are
 * explicit, so reordering the members does not change them.
 */
namespace Evberen.Com {
	public enum ParameterType {

		PT_VOID     =  0,
		PT_BOOL     =  1,
		PT_SINT     =  2,
		PT_INT      =  3,
		PT_DINT     =  4,
		PT_BYTE     =  5,
		PT_WORD     =  6,
		PT_DWORD    =  7,
		PT_REAL     =  8,
		PT_LREAL    =  9,
		PT_STRING   = 10,
		PT_TIME     = 11,
		PT_SUBRANGE = 12,
		PT_SUBRANGE_REAL = 13,
		PT_SUBRANGE_LREAL = 14,
		PT_ENUM     = 15,
		PT_USINT    = 16,
		PT_UINT     = 17,
		PT_UDINT    = 18,
		PT_DEVICETABLE = 19,
	};
}
