/*
 * Declares an empty class with no state and only a parameterless constructor.
 */
namespace Evberen.PDBackUp.Core
{
    public class Entry
    {
        public Entry()
        { }
    }
}
