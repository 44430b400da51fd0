namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSimple : EvberenParameter
    {
        public unsafe EvberenParameterSimple() : this((ParameterSimple*)global::Module.@new((uint)sizeof(ParameterSimple)))
        {
        }

        public unsafe EvberenParameterSimple(ParameterSimple* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
