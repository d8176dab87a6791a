namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    /// <summary>
    /// The commands a COSEM object offers. The values are distinct flags, so
    /// CosemCommand.SetAvailableCommands can add them up.
    /// </summary>
    public enum Commandtype
    {
        Read = 1,
        Write = 2,
        Execute = 4,
    }
}
