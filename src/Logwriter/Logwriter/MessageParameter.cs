/*
 * Holds one named value for a message placeholder; Key and Value are set once and Value may be
 * null.
 */
namespace Microsoft.VALMETRO
{
    public class MessageParameter
    {
        public string Key { get; private set; }
        public object Value { get; private set; }
        public MessageParameter(string Key, object Value)
        {
            this.Key = Key;
            this.Value = Value;
        }
    }

}
