namespace Ralvenor.Fennedor.Drivers.SML.Data
{
    public enum AbortOnErrorTypes
    {
        /// <summary>
        /// Values are explicit; AbortImmediately is 0xff, not the next number after 2.
        /// </summary>
        Continue = 0, // continue with the next CMD GROUP in the list
        ContinueOnNextGroup = 1, // continue requesting actual executed CMD GROUP, and then on next cmd group
        FinishCurrentGroup = 2, // finish actual executed CMD GROUP, and then abort list
        AbortImmediately = 0xff, // abort process immediately with an error close connection and return response error
    }
}
