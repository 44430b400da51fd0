namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSubRangeLReal : EvberenParameter
    {
        public unsafe EvberenParameterSubRangeLReal(ParameterSubRangeLReal* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
