namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSubRangeLReal : EvberenParameter
    {
        public unsafe EvberenParameterSubRangeLReal() : this((ParameterSubRangeLReal*)global::Module.@new((uint)sizeof(ParameterSubRangeLReal)))
        {
        }

        public unsafe EvberenParameterSubRangeLReal(ParameterSubRangeLReal* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
