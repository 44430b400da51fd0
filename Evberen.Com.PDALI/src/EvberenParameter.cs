/*
 * Managed wrappers around native parameter, GUID, enum and device-description structures, reached
 * through raw pointers and helper calls on the module type aliased as EvberenModule. Each string
 * handed to native code is copied into a buffer from EvberenModule.New, passed to the native call
 * and then freed with EvberenModule.Delete; the one exception is a STRING value set through
 * EvberenParameter.SetValue, whose buffer stays with the parameter. EvberenParameterType
 * translates between the internal type numbering used by the native side and the public constants
 * 0 to 19. EvberenParameterDesc.GetParameter uses that translation to choose the typed wrapper for
 * a descriptor's parameter, and EvberenDeviceDescription hands out descriptors by index, id, name
 * or type.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using EvberenModule = global::Module;

namespace Evberen.Com.PDALI
{
    /// <summary>
    /// Wraps a native parameter pointer without owning it: no member here allocates or frees the
    /// structure behind m_pp, so the pointer must stay valid while the wrapper is used.
    /// </summary>
    public class EvberenParameter
    {
        private unsafe Parameter* m_pp;

        public unsafe EvberenParameter(Parameter* pp)
        {
            m_pp = pp;
        }

        public unsafe int GetInternalDataType()
        {
            return EvberenModule.Parameter_GetInternalDataType(m_pp);
        }

        /// <summary>
        /// Parses the text according to the parameter's internal data type and writes the result
        /// into the matching field of the native ParameterSimple. psz must not be null, because
        /// psz.Length is read before anything else and there is no null branch.
        /// </summary>
        public unsafe void SetValue(string psz)  // send value to device
        {
            // Leaves room for each character plus a terminating byte, so the native parse
            // functions get a C string.
            sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
            EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);

            // The switch uses the internal numbering from EvbeRenParameterTypes, not the public
            // constants of EvberenParameterType.
            switch (EvberenModule.Parameter_GetInternalDataType(m_pp))
            {
                case EvbeRenParameterTypes.EvberenPT_VOID:
                    break;

                // The parsed int is narrowed to the signed byte field, so "1" stores 1 and "0"
                // stores 0.
                case EvbeRenParameterTypes.EvberenPT_BOOL:
                    ((ParameterSimple*)m_pp)->b = (sbyte)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                // The narrowing wraps without an error; for example "300" parses to 300, which is
                // stored as 300 − 256 = 44.
                case EvbeRenParameterTypes.EvberenPT_SINT:
                    ((ParameterSimple*)m_pp)->sb = (sbyte)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_INT:
                    ((ParameterSimple*)m_pp)->sw = (short)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_DINT:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atoi(pszBuf);
                    break;

                // BYTE shares the signed b field with BOOL, so "200" is stored as the bit pattern
                // 0xC8, which reads back as −56 through b.
                case EvbeRenParameterTypes.EvberenPT_BYTE:
                    ((ParameterSimple*)m_pp)->b = (sbyte)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_WORD:
                    ((ParameterSimple*)m_pp)->sw = (short)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_DWORD:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atoi(pszBuf);
                    break;

                // atof yields a double, which is rounded to float here; LREAL below keeps the full
                // double.
                case EvbeRenParameterTypes.EvberenPT_REAL:
                    ((ParameterSimple*)m_pp)->r = (float)EvberenModule.CSharp_atof(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_LREAL:
                    ((ParameterSimple*)m_pp)->lr = EvberenModule.CSharp_atof(pszBuf);
                    break;

                // Returns before the Delete at the end because the parameter now points at pszBuf
                // and keeps that buffer.
                case EvbeRenParameterTypes.EvberenPT_STRING:
                    ((ParameterSimple*)m_pp)->psz = (sbyte*)pszBuf;
                    return;         

                // The long from atol is reinterpreted as unsigned, so "-1" becomes 4294967295.
                case EvbeRenParameterTypes.EvberenPT_TIME:
                    ((ParameterSimple*)m_pp)->usdw = (uint)EvberenModule.CSharp_atol(pszBuf);

                    break;

               case EvbeRenParameterTypes.EvberenPT_SUBRANGE:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atol(pszBuf);       // sbyte* -> int
                    break;

               case EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL:
                    ((ParameterSimple*)m_pp)->r = (float)EvberenModule.CSharp_atof(pszBuf);    
                    break;

                case EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL:
                    ((ParameterSimple*)m_pp)->lr = EvberenModule.CSharp_atof(pszBuf);    
                    break;

                case EvbeRenParameterTypes.EvberenPT_ENUM:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atol(pszBuf);    
                    break;

                case EvbeRenParameterTypes.EvberenPT_USINT:
                    ((ParameterSimple*)m_pp)->usb = (byte)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_UINT:
                    ((ParameterSimple*)m_pp)->usw = (UInt16)EvberenModule.CSharp_atoi(pszBuf);
                    break;

                // UDINT, like DWORD, is written through the signed sdw field, so values above
                // 2147483647 only keep their bit pattern.
                case EvbeRenParameterTypes.EvberenPT_UDINT:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atoi(pszBuf);
                    break;

                case EvbeRenParameterTypes.EvberenPT_DEVICETABLE:
                    ((ParameterSimple*)m_pp)->sdw = EvberenModule.CSharp_atol(pszBuf);
                    break;

                // VOID and any type not listed leave the parameter unchanged; the buffer is still
                // freed below.
                default:
                    break;
            }

            // Runs for every case except STRING, which returned earlier.
            EvberenModule.Delete(pszBuf);
        }

        /// <summary>
        /// Unlike SetValue this takes null and passes a null pointer to the native setter, leaving
        /// the handling of the string to Parameter_SetStringValue.
        /// </summary>
        public unsafe void SetStringValue(string psz)  // send value to device
        {
	        if(psz!=null)
	        {
	            sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
                EvberenModule.Parameter_SetStringValue(m_pp, pszBuf);
                // The temporary copy lives only for the native call.
                EvberenModule.Delete(pszBuf);
            }
            else
            {
                EvberenModule.Parameter_SetStringValue(m_pp, null);
            }
        }

        /// <summary>
        /// Reads the parameter's text through the native getter and copies it into a managed
        /// string.
        /// </summary>
        public unsafe string GetStringValue()
        {
            return EvberenModule.CopyUmmanagedToManagedString((sbyte *) EvberenModule.Parameter_GetStringValue(m_pp));
        }
            
        /// <summary>
        /// Returns the same internal type number as GetInternalDataType.
        /// </summary>
        public unsafe int GetInternalParameterType()
        {
            return EvberenModule.Parameter_GetInternalDataType(m_pp);
        }

        public unsafe ulong GetSize()
        {
            return m_pp->GetSize();
        }

        public unsafe string GetTypeText()
        {
            return m_pp->GetTypeText();
        }

        public unsafe string GetValueText()
        {
            return m_pp->GetValueText();
        }

        /// <summary>
        /// The step is narrowed to int.
        /// </summary>
        public unsafe void Inc(long lInc)
        {
            m_pp->Inc((int)lInc);
        }

        public unsafe void First()
        {
            m_pp->First();
        }

        public unsafe void Last()
        {
            m_pp->Last();
        }
    };

    /// <summary>
    /// Holds the type in the internal numbering of EvbeRenParameterTypes; the public constants
    /// below are a separate numbering that GetParameterType and SetParameterType translate to and
    /// from.
    /// </summary>
    public class EvberenParameterType
    {
        /// <summary>
        /// Always holds a value in the internal EvbeRenParameterTypes numbering.
        /// </summary>
        private int m_type;

        public const int EvberenPT_VOID            =  0;
        public const int EvberenPT_BOOL            =  1;
        public const int EvberenPT_SINT            =  2;
        public const int EvberenPT_INT             =  3;
        public const int EvberenPT_DINT            =  4;
        public const int EvberenPT_BYTE            =  5;
        public const int EvberenPT_WORD            =  6;
        public const int EvberenPT_DWORD           =  7;
        public const int EvberenPT_REAL            =  8;
        public const int EvberenPT_LREAL           =  9;
        public const int EvberenPT_STRING          = 10;
        public const int EvberenPT_TIME            = 11;
        public const int EvberenPT_SUBRANGE        = 12;
        public const int EvberenPT_SUBRANGE_REAL   = 13;
        public const int EvberenPT_SUBRANGE_LREAL  = 14;
        public const int EvberenPT_ENUM            = 15;
        public const int EvberenPT_USINT           = 16;
        public const int EvberenPT_UINT            = 17;
        public const int EvberenPT_UDINT           = 18;
        public const int EvberenPT_DEVICETABLE     = 19;


        /// <summary>
        /// Stores the number as-is, so type must already be in the internal numbering.
        /// </summary>
        public EvberenParameterType(int type)
        {
            m_type = type;
        }

        /// <summary>
        /// Takes a public constant and translates it through SetParameterType; the bool only
        /// selects this overload and is not read.
        /// </summary>
        public EvberenParameterType(int type, [MarshalAs(UnmanagedType.U1)] bool dummy)
        {
            SetParameterType(type);
        }

        /// <summary>
        /// Returns the internal number, which is what the native lookups on
        /// EvberenDeviceDescription take.
        /// </summary>
        public int GetGCParameterType()
        {
            return m_type;
        }

        /// <summary>
        /// Maps the internal number back to the public constant with the same name.
        /// </summary>
        public int GetParameterType()
        {
            switch(m_type)
            {
                case EvbeRenParameterTypes.EvberenPT_VOID:
                    return EvberenPT_VOID;

                case EvbeRenParameterTypes.EvberenPT_BOOL:
                    return EvberenPT_BOOL;

                case EvbeRenParameterTypes.EvberenPT_SINT:
                    return EvberenPT_SINT;

                case EvbeRenParameterTypes.EvberenPT_INT:
                    return EvberenPT_INT;

                case EvbeRenParameterTypes.EvberenPT_DINT:
                    return EvberenPT_DINT;

                case EvbeRenParameterTypes.EvberenPT_BYTE:
                    return EvberenPT_BYTE;

                case EvbeRenParameterTypes.EvberenPT_WORD:
                    return EvberenPT_WORD;

                case EvbeRenParameterTypes.EvberenPT_DWORD:
                    return EvberenPT_DWORD;

                case EvbeRenParameterTypes.EvberenPT_REAL:
                    return EvberenPT_REAL;

                case EvbeRenParameterTypes.EvberenPT_LREAL:
                    return EvberenPT_LREAL;

                case EvbeRenParameterTypes.EvberenPT_STRING:
                    return EvberenPT_STRING;

                case EvbeRenParameterTypes.EvberenPT_TIME:
                    return EvberenPT_TIME;

                case EvbeRenParameterTypes.EvberenPT_SUBRANGE:
                    return EvberenPT_SUBRANGE;

                case EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL:
                    return EvberenPT_SUBRANGE_REAL;

                case EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL:
                    return EvberenPT_SUBRANGE_LREAL;

                case EvbeRenParameterTypes.EvberenPT_ENUM:
                    return EvberenPT_ENUM;

                case EvbeRenParameterTypes.EvberenPT_USINT:
                    return EvberenPT_USINT;

                case EvbeRenParameterTypes.EvberenPT_UINT:
                    return EvberenPT_UINT;

                case EvbeRenParameterTypes.EvberenPT_UDINT:
                    return EvberenPT_UDINT;

                case EvbeRenParameterTypes.EvberenPT_DEVICETABLE:
                    return EvberenPT_DEVICETABLE;

                // Any internal value without a matching case reads as VOID.
                default:
                    return EvberenPT_VOID;
            }
        }

        /// <summary>
        /// An unknown public value matches no case and leaves m_type unchanged; for the
        /// two-argument constructor that is the field default 0.
        /// </summary>
        public void SetParameterType(int parameterType)
        {
            switch (parameterType)
            {
                case EvberenPT_VOID:
                    m_type = EvbeRenParameterTypes.EvberenPT_VOID;
                    break;

                case EvberenPT_BOOL:
                    m_type = EvbeRenParameterTypes.EvberenPT_BOOL;
                    break;

                case EvberenPT_SINT:
                    m_type = EvbeRenParameterTypes.EvberenPT_SINT;
                    break;

                case EvberenPT_INT:
                    m_type = EvbeRenParameterTypes.EvberenPT_INT;
                    break;

                case EvberenPT_DINT:
                    m_type = EvbeRenParameterTypes.EvberenPT_DINT;
                    break;

                case EvberenPT_BYTE:
                    m_type = EvbeRenParameterTypes.EvberenPT_BYTE;
                    break;

                case EvberenPT_WORD:
                    m_type = EvbeRenParameterTypes.EvberenPT_WORD;
                    break;

                case EvberenPT_DWORD:
                    m_type = EvbeRenParameterTypes.EvberenPT_DWORD;
                    break;

                case EvberenPT_REAL:
                    m_type = EvbeRenParameterTypes.EvberenPT_REAL;
                    break;

                case EvberenPT_LREAL:
                    m_type = EvbeRenParameterTypes.EvberenPT_LREAL;
                    break;

                case EvberenPT_STRING:
                    m_type = EvbeRenParameterTypes.EvberenPT_STRING;
                    break;

                case EvberenPT_TIME:
                    m_type = EvbeRenParameterTypes.EvberenPT_TIME;
                    break;

                case EvberenPT_SUBRANGE:
                    m_type = EvbeRenParameterTypes.EvberenPT_SUBRANGE;
                    break;

                case EvberenPT_SUBRANGE_REAL:
                    m_type = EvbeRenParameterTypes.EvberenPT_SUBRANGE_REAL;
                    break;

                case EvberenPT_SUBRANGE_LREAL:
                    m_type = EvbeRenParameterTypes.EvberenPT_SUBRANGE_LREAL;
                    break;

                case EvberenPT_ENUM:
                    m_type = EvbeRenParameterTypes.EvberenPT_ENUM;
                    break;

                case EvberenPT_USINT:
                    m_type = EvbeRenParameterTypes.EvberenPT_USINT;
                    break;

                case EvberenPT_UINT:
                    m_type = EvbeRenParameterTypes.EvberenPT_UINT;
                    break;

                case EvberenPT_UDINT:
                    m_type = EvbeRenParameterTypes.EvberenPT_UDINT;
                    break;

                case EvberenPT_DEVICETABLE:
                    m_type = EvbeRenParameterTypes.EvberenPT_DEVICETABLE;
                    break;
            }
        }
    };

    /// <summary>
    /// Owns a 16-byte native GUID block that every constructor allocates and the finalizer frees;
    /// the other members read or write that block in place.
    /// </summary>
    public class EvberenGUID
    {
        unsafe private _GUID* m_pguid;

        public unsafe EvberenGUID(_GUID* guid)
        {
            // Sixteen bytes fit Data1 (4), Data2 (2), Data3 (2) and Data4 (8).
            m_pguid = (_GUID*)EvberenModule.New(16);
            m_pguid->Data1 = guid->Data1;
            m_pguid->Data2 = guid->Data2;
            m_pguid->Data3 = guid->Data3;

            // Data4 is copied byte by byte, so this object never aliases the caller's GUID and the
            // finalizer frees only its own block.
            for(int i=0; i<8; i++)
            {
                *(((byte*)&m_pguid->Data4) + i) = *(((byte*)&guid->Data4) + i);
            }
        }

        /// <summary>
        /// Frees the native block once the object is collected; pointers from GetGCGUID are invalid
        /// after that.
        /// </summary>
        unsafe ~EvberenGUID()
        {
            EvberenModule.Delete(m_pguid);
        }

        public unsafe EvberenGUID(System.Guid guid)
        {
            m_pguid = (_GUID*)EvberenModule.New(16);
            Guid = guid;
        }

        /// <summary>
        /// System.Guid throws for null or malformed text, and the native block has already been
        /// allocated by then.
        /// </summary>
        public unsafe EvberenGUID(string guid)
        {
            m_pguid = (_GUID*)EvberenModule.New(16);
            System.Guid g = new System.Guid();
            
            g = new System.Guid(guid);

            Guid = g; 
        }

        /// <summary>
        /// The setter keeps only the low 32 bits, so 0x1_0000_0005 is stored as 5.
        /// </summary>
        public unsafe ulong Data1 { get { return m_pguid->Data1; } set { m_pguid->Data1 = (uint)value; } }
        public unsafe ushort Data2 { get { return m_pguid->Data2; } set { m_pguid->Data2 = value; } }
        public unsafe ushort Data3 { get { return m_pguid->Data3; } set { m_pguid->Data3 = value; } }
        /// <summary>
        /// The getter returns a fresh copy of the eight bytes, so changing the returned array does
        /// not change the GUID; assign the property to write.
        /// </summary>
        public unsafe byte[] Data4 
        { 
            get 
            { 
                byte[] dat4 = new byte[8];
                dat4.Initialize();

                for(int i=0; i<8; i++)
                dat4[i] = *(((byte*)&m_pguid->Data4) + i);

                return dat4;
            } 

            // Reads value[0] to value[7]; extra bytes are ignored, and an array shorter than eight
            // throws after the bytes before the missing one have been written.
            set 
            { 
                for(int i=0; i<8; i++)
                *(((byte*)&m_pguid->Data4) + i) = value[i];
            } 
        }

        /// <summary>
        /// Exposes the owned block directly; it is valid only while this object is alive.
        /// </summary>
        public unsafe _GUID* GetGCGUID()
        {
            return m_pguid;
        }

        /// <summary>
        /// Builds a System.Guid from the fields in the native block, so it always reflects the
        /// current native contents.
        /// </summary>
        public unsafe System.Guid Guid
        {
            get
            {
                System.Guid g = new System.Guid();

                g = new System.Guid(m_pguid->Data1
                    , m_pguid->Data2
                    , m_pguid->Data3
                    , *(((byte*)&m_pguid->Data4) + 0)
                    , *(((byte*)&m_pguid->Data4) + 1)
                    , *(((byte*)&m_pguid->Data4) + 2)
                    , *(((byte*)&m_pguid->Data4) + 3)
                    , *(((byte*)&m_pguid->Data4) + 4)
                    , *(((byte*)&m_pguid->Data4) + 5)
                    , *(((byte*)&m_pguid->Data4) + 6)
                    , *(((byte*)&m_pguid->Data4) + 7));

                return g; 
            }

            set
            {
                // ToByteArray stores Data1, Data2 and Data3 little-endian; for
                // 00112233-4455-6677-8899-aabbccddeeff it begins 33 22 11 00, which BitConverter
                // on a little-endian machine reads back as 0x00112233.
                byte[] enc = value.ToByteArray();

                // The GetBytes round trips only turn the signed or unsigned reading into the
                // field's type; the bits stay the same.
                m_pguid->Data1 = BitConverter.ToUInt32(BitConverter.GetBytes(BitConverter.ToInt32(enc, 0)), 0);
                m_pguid->Data2 = BitConverter.ToUInt16(BitConverter.GetBytes(BitConverter.ToUInt16(enc, 4)), 0);
                m_pguid->Data3 = BitConverter.ToUInt16(BitConverter.GetBytes(BitConverter.ToUInt16(enc, 6)), 0);

                // Bytes 8 to 15 of the array are Data4 in order, with no byte swapping.
                for(int i=0; i<8; i++)
                    *(((byte*)&m_pguid->Data4)+i) = enc[8+i];
            }
        }
    };

    public partial class EvberenParameterSimple : EvberenParameter
    {
        /// <summary>
        /// Its own typed pointer to the same parameter, giving access to the value fields of
        /// ParameterSimple.
        /// </summary>
        unsafe private ParameterSimple* m_pp;

        /// <summary>
        /// The getter widens usdw to ulong, and the setter keeps only the low 32 bits.
        /// </summary>
        public unsafe ulong dw { get { return m_pp->usdw; } set { m_pp->usdw = (uint)value; } }
        public unsafe float r { get { return m_pp->r; } set { m_pp->r = value; } }
        public unsafe double lr { get { return m_pp->lr; } set { m_pp->lr = value; } }

        /// <summary>
        /// A null native pointer reads as null. Writing goes through SetValue, so the parameter's
        /// type decides the parse, and only a STRING parameter takes the text itself.
        /// </summary>
        public unsafe string psz { get { return m_pp->psz != null ? EvberenModule.CopyUmmanagedToManagedString(m_pp->psz) : null; } set { base.SetValue(value); } }
    };

    public partial class EvberenParameterSubRange : EvberenParameter
    {
        unsafe private ParameterSubRange* m_pp;

        public unsafe long GetLower()
        {
            return m_pp->GetLower();
        }

        public unsafe long GetUpper()
        {
            return m_pp->GetUpper();
        }

        /// <summary>
        /// Both bounds are narrowed to int, so 3000000000 becomes −1294967296.
        /// </summary>
        public unsafe void Set(long l, long u)
        {
            m_pp->Set((int)l, (int)u);
        }
    };

    public partial class EvberenParameterSubRangeReal : EvberenParameter
    {
        unsafe private ParameterSubRangeReal* m_pp;

        public unsafe float GetLower()
        {
            return m_pp->GetLower();
        }

        public unsafe float GetUpper()
        {
            return m_pp->GetUpper();
        }

        public unsafe void Set(float l, float u)
        {
            m_pp->Set(l, u);
        }
    };

    public partial class EvberenParameterSubRangeLReal : EvberenParameter
    {
        unsafe private ParameterSubRangeLReal* m_pp;

        public unsafe double GetLower()
        {
            return m_pp->GetLower();
        }

        public unsafe double GetUpper()
        {
            return m_pp->GetUpper();
        }

        public unsafe void Set(double l, double u)
        {
            m_pp->Set(l, u);
        }
    };

    /// <summary>
    /// Wraps a native enum entry, either borrowed from an enum parameter or allocated by the
    /// two-argument constructor.
    /// </summary>
    public class EvberenParameterEnumVal
    {
        unsafe private EnumVal* m_pp;

        public unsafe EvberenParameterEnumVal(EnumVal* pp)
        {
            m_pp = pp;
        }

        /// <summary>
        /// A value of its own, not tied to an enum parameter.
        /// </summary>
        public unsafe EvberenParameterEnumVal(long l, string psz)
        {
            // Takes sizeof(EnumVal) bytes from EvberenModule.New and fills them only through Set.
            m_pp = (EnumVal*)EvberenModule.New(sizeof(EnumVal));
            Set(l, psz);
        }

        public unsafe long GetValue() 
        {
            return m_pp->GetValue();
        }

        public unsafe string GetString()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_pp->GetString());
        }

        /// <summary>
        /// The value is narrowed to int. The text is copied to a temporary buffer that is freed as
        /// soon as the native Set returns, and psz must not be null.
        /// </summary>
        public unsafe void Set(long l, string psz)
        {
            sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
            EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
            m_pp->Set((int)l, pszBuf);
            EvberenModule.Delete(pszBuf);
        }
    };

    public partial class EvberenParameterEnum : EvberenParameter
    {
        unsafe private ParameterEnum* m_pp;

        public unsafe ulong GetCount()
        {
            return m_pp->GetCount();
        }

        /// <summary>
        /// Same buffer pattern as Set: the copy lives only for the native Find, and a null psz
        /// throws before anything is allocated.
        /// </summary>
        public unsafe ulong Find(string psz)
        {
            sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
            EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
            ulong retval= m_pp->Find(pszBuf);
            EvberenModule.Delete(pszBuf);

            return retval; 
        }

        /// <summary>
        /// Narrows the value to int before the lookup, so only the low 32 bits are compared.
        /// </summary>
        public unsafe ulong Find(long l)
        {
            return m_pp->Find((int)l);
        }

        /// <summary>
        /// Passes the value narrowed to int together with a temporary copy of the text, and returns
        /// what the native AddValue returns.
        /// </summary>
        public unsafe ulong AddValue(long l, string psz)
        {
            sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
            EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
            ulong retval = m_pp->AddValue((int)l, pszBuf);
            EvberenModule.Delete(pszBuf);

            return retval; 
        }

        /// <summary>
        /// ul is narrowed to a uint index; the bool is not read and only selects this overload.
        /// </summary>
        public unsafe EvberenParameterEnumVal GetValue(ulong ul, [MarshalAs(UnmanagedType.U1)] bool dummy)
        {
            return new EvberenParameterEnumVal(m_pp->GetValue((uint)ul));
        }

        public unsafe EvberenParameterEnumVal GetValueByVal(long l)
        {
            return new EvberenParameterEnumVal(m_pp->GetValueByVal((int)l));
        }

        /// <summary>
        /// Widens the signed sdw with sign extension, so −1 reads as 18446744073709551615.
        /// </summary>
        public unsafe ulong dw_Internal 
        { 
            get 
            { 
                return (ulong)m_pp->sdw; 
            }
        }
    }    

    /// <summary>
    /// Wraps a native parameter descriptor without owning it; GetInternalParameterDesc hands the
    /// pointer back for EvberenDeviceDescription.AddParameter.
    /// </summary>
    public class EvberenParameterDesc
    {
        unsafe private ParameterDesc* m_ppd;

        public unsafe EvberenParameterDesc(ParameterDesc* ppd)
        {
            m_ppd = ppd;
        }

        public unsafe ulong GetSize()
        {
            return m_ppd->GetSize();
        }
        
        public unsafe long GetId()
        {
            return m_ppd->GetId();
        }
        
        /// <summary>
        /// Uses the one-argument constructor because the native descriptor already returns the
        /// internal numbering.
        /// </summary>
        public unsafe EvberenParameterType GetParameterType()
        {
            return new EvberenParameterType(m_ppd->GetParameterType());
        }

        public unsafe void SetParameterType(EvberenParameterType pt)
        {
            m_ppd->GetParameterType();
        }

        public unsafe String GetName()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_ppd->GetName());
        }

        public unsafe String GetComment()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_ppd->GetComment());
        }
       
        public unsafe void SetId(long lId)
        {
            m_ppd->SetId((int)lId);
        }

        /// <summary>
        /// A null name is passed on as a null pointer; any other name goes through a temporary copy
        /// freed right after the native call.
        /// </summary>
        public unsafe void SetName(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);

                m_ppd->SetName(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
                m_ppd->SetName(null);
            }
        }

        public unsafe void SetComment(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);

                m_ppd->SetComment(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
                m_ppd->SetComment(null);
            }
	    }

        /// <summary>
        /// Picks the wrapper class from the public type: the three subrange types and ENUM get
        /// their own wrappers, and every other type gets EvberenParameterSimple.
        /// </summary>
        public unsafe EvberenParameter GetParameter()
        {
            EvberenParameter p = null;

            // Unknown internal types map to VOID here, so they also get the simple wrapper.
            switch(this.GetParameterType().GetParameterType())
            {
                case EvberenParameterType.EvberenPT_VOID:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_BOOL:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_SINT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_INT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_DINT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_BYTE:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_WORD:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_DWORD:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_REAL:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_LREAL:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_STRING:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_TIME:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

               case EvberenParameterType.EvberenPT_SUBRANGE:
                    p = new EvberenParameterSubRange((ParameterSubRange*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_SUBRANGE_REAL:
                    p = new EvberenParameterSubRangeReal((ParameterSubRangeReal*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_SUBRANGE_LREAL:
                    p = new EvberenParameterSubRangeLReal((ParameterSubRangeLReal*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_ENUM:
                    p = new EvberenParameterEnum((ParameterEnum*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_USINT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_UINT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;

                case EvberenParameterType.EvberenPT_UDINT:
                    p = new EvberenParameterSimple((ParameterSimple*)m_ppd->GetParameter());
                    break;
            }
            // DEVICETABLE has no case, so for it the result is null.
            return p;
        }

        public unsafe ParameterDesc* GetInternalParameterDesc()
        {
            return m_ppd;
        }
    };


    /// <summary>
    /// Wraps a native device description without owning it; its lookup methods return descriptor
    /// wrappers that point into the same native data.
    /// </summary>
    public class EvberenDeviceDescription
    {
        unsafe private DeviceDescription* m_pdd;

        public unsafe EvberenDeviceDescription(DeviceDescription* pdd)
        {
            m_pdd = pdd;
        }

        public unsafe void SetGUID(EvberenGUID guid)
        {      
            // Passes the GUID's own native block, from which the description copies the GUID.
            m_pdd->SetGUID(guid.GetGCGUID());
        }

        /// <summary>
        /// Wraps the native GUID in a new EvberenGUID, which allocates its own native block.
        /// </summary>
        public unsafe EvberenGUID GetGUID()
        {
            return new EvberenGUID(m_pdd->GetGUID());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasGUID()
        {
            // Turns the native result into a one-byte managed bool, as the return attribute
            // declares.
            return (m_pdd->HasGUID() ? 1 : 0) != 0;
        }
        
        public unsafe void Clear()
        {
            m_pdd->Clear();
        }
	  
        /// <summary>
        /// Passes the descriptor's raw native pointer; the returned ulong is the native
        /// AddParameter result.
        /// </summary>
        public unsafe ulong AddParameter(EvberenParameterDesc ppd)	
        {
            return m_pdd->AddParameter(ppd.GetInternalParameterDesc());
        }

        public unsafe ulong GetSize()
        {
            return m_pdd->GetSize();
        }
        
        public unsafe ulong GetCount()
        {
            return m_pdd->GetCount();
        }
        
        public unsafe string GetName()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_pdd->GetName());
        }

        public unsafe string GetProjectName()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_pdd->GetProjectName());
        }

        public unsafe string GetInstanceName()
        {
            return EvberenModule.CopyUmmanagedToManagedString(m_pdd->GetInstanceName());
        }

        public unsafe string GetInfoText()
        {
            
            return EvberenModule.CopyUmmanagedToManagedString(m_pdd->GetInfoText());
        }

        /// <summary>
        /// Null passes a null pointer on; other text goes through a temporary copy freed after the
        /// native call, as in the setters below.
        /// </summary>
        public unsafe void SetName(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
		        m_pdd->SetName(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
	  	        m_pdd->SetName(null);
            }
        }

        public unsafe void SetProjectName(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
		        m_pdd->SetProjectName(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
	  	        m_pdd->SetProjectName(null);
            }
        }

        public unsafe void SetInstanceName(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
		        m_pdd->SetInstanceName(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
	  	        m_pdd->SetInstanceName(null);
            }
        }

        public unsafe void SetInfoText(string psz)
        {
            if(psz!=null)
            {
                sbyte* pszBuf = (sbyte*)EvberenModule.New(psz.Length + 1);
                EvberenModule.CopyManagedToUnmanagedString(psz, pszBuf, psz.Length + 1);
		        m_pdd->SetInfoText(pszBuf);
                EvberenModule.Delete(pszBuf);
            }
            else
            {
	  	        m_pdd->SetInfoText(null);
            }
        }


        /// <summary>
        /// The index is narrowed to uint.
        /// </summary>
        public unsafe EvberenParameterDesc GetParameter(ulong ul)
        {
            return new EvberenParameterDesc(m_pdd->GetParameter((uint)ul));
        }

        /// <summary>
        /// lId is narrowed to int, and the type filter goes over in the internal numbering.
        /// </summary>
        public unsafe EvberenParameterDesc GetParameterById(ulong lId, EvberenParameterType pt)
        {
            return new EvberenParameterDesc(m_pdd->GetParameterById((int)lId, pt.GetGCParameterType()));
        }
        
        public EvberenParameterDesc GetParameterById(ulong lId)
        {
            // Uses a VOID type filter, built from public 0 through the translating constructor.
            return GetParameterById(lId, new EvberenParameterType(0, true));
        }

        /// <summary>
        /// pszName must not be null. The descriptor is built before the name buffer is freed and
        /// wraps only the pointer that GetParameterByName returns.
        /// </summary>
        public unsafe EvberenParameterDesc GetParameterByName(string pszName, EvberenParameterType pt)
        {
            sbyte* pszBuf = (sbyte*)EvberenModule.New(pszName.Length + 1);
            EvberenModule.CopyManagedToUnmanagedString(pszName, pszBuf, pszName.Length + 1);
            EvberenParameterDesc retval = new EvberenParameterDesc(m_pdd->GetParameterByName(pszBuf, pt.GetGCParameterType()));
	        EvberenModule.Delete(pszBuf);

            return retval;
        }

        public EvberenParameterDesc GetParameterByName(string pszName)
        {
            // Uses the same VOID type filter as GetParameterById.
            return GetParameterByName(pszName, new EvberenParameterType(0, true));
        }

        public unsafe EvberenParameterDesc GetParameterByType(EvberenParameterType pt, int nPos)
        {
            return new EvberenParameterDesc(m_pdd->GetParameterByType(pt.GetGCParameterType(), nPos));
        }

        public EvberenParameterDesc GetParameterByType(EvberenParameterType pt)
        {
            // Asks for position 0 among the parameters of that type.
            return GetParameterByType(pt, 0);
        }

        /// <summary>
        /// The flag mask is narrowed to uint, and bSet is passed as 1 or 0.
        /// </summary>
        public unsafe void SetFlags(ulong dwFlags, [MarshalAs(UnmanagedType.U1)] bool bSet)
        {
            m_pdd->SetFlags((uint)dwFlags, (bSet ? 1 : 0));
        }

        public void SetFlags(ulong dwFlags)
        {
            // Sets the given flags, the same as passing true.
            SetFlags(dwFlags, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetFlags(ulong dwFlags)
        {
            // Tests the given flag bits; the overload with no argument returns the whole flag
            // word.
            return (m_pdd->GetFlags((uint)dwFlags) ? 1 : 0) != 0;
        }

        public unsafe ulong GetFlags()
        {
            return m_pdd->GetFlags();
        }

        /// <summary>
        /// Only the low 32 bits of the address reach the native side.
        /// </summary>
        public unsafe void SetAddress(ulong dwAddress)
        {
            m_pdd->SetAddress((uint)dwAddress);
        }

        public unsafe ulong GetAddress()
        {
            return m_pdd->GetAddress();
        }

        /// <summary>
        /// The count is narrowed to uint as well.
        /// </summary>
        public unsafe void SetNumOfDWords(ulong ulDWords)
        {
            m_pdd->SetNumOfDWords((uint)ulDWords);
        }

        public unsafe ulong GetNumOfDWords()
        {
            return m_pdd->GetNumOfDWords();
        }

        /// <summary>
        /// Exposes the wrapped pointer for native calls that need the description itself.
        /// </summary>
        public unsafe DeviceDescription* GetInternalDeviceDescription()
        {
            return m_pdd;
        }
    };
};
