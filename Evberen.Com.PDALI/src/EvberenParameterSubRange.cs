namespace Evberen.Com.PDALI
{
    public partial class EvberenParameterSubRange : EvberenParameter
    {
        public unsafe EvberenParameterSubRange() : this((ParameterSubRange*)global::Module.@new((uint)sizeof(ParameterSubRange)))
        {
        }

        public unsafe EvberenParameterSubRange(ParameterSubRange* pp) : base((Parameter*)pp)
        {
            m_pp = pp;
        }
    };
}
