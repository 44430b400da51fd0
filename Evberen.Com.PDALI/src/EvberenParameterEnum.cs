namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterEnum : EvberenParameter
    {
        public unsafe EvberenParameterEnum(ParameterEnum* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
