namespace Ralvenor.Fennedor.Drivers.Trace
{
    /// <summary>
    /// The trace levels every layer passes to IIOTracer.Trace; 0 switches tracing off.
    /// </summary>
    public static class IOTraceDataDefinition
    {
        #region Public constants

        public const int Errors = 1;
        public const int Information = 3;
        /// <summary> Raw bytes, as the ports trace them </summary>
        public const int Verbose = 4;
        /// <summary> The most verbose level </summary>
        public const int Debug = 5;

        #endregion
    }
}
