namespace Ralvenor.Fennedor.Drivers.SML.Cosem
{
    /// <summary>
    /// access rights of a COSEM object
    /// </summary>
    public enum CosemAccessTypes
    {
        /// <summary>
        /// Order matters if values are stored or compared as numbers.
        /// </summary>
        Read,
        Write,
        Action,
        ActionOldVersion,
    }
}
