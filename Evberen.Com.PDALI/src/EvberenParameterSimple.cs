namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSimple : EvberenParameter
    {
        public unsafe EvberenParameterSimple(ParameterSimple* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
