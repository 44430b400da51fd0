namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSubRangeReal : EvberenParameter
    {
        public unsafe EvberenParameterSubRangeReal() : this((ParameterSubRangeReal*)global::Module.@new((uint)sizeof(ParameterSubRangeReal)))
        {
        }

        public unsafe EvberenParameterSubRangeReal(ParameterSubRangeReal* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
