namespace Ralvenor.Fennedor.Drivers.SML.Data
{
    /// <summary>
    /// One abortOnError choice for the protocol settings: the code sent in SML_Message.abortOnError
    /// and its display text.
    /// </summary>
    public class AbortOnErrorItem
    {
        public AbortOnErrorItem(AbortOnErrorTypes type, string text)
        {
            Type = type;
            Text = text;
        }

        public AbortOnErrorTypes Type { get; private set; }

        /// <summary>
        /// The code on the wire, e.g. 0xFF for AbortImmediately.
        /// </summary>
        public byte Code
        {
            get { return (byte)Type; }
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
