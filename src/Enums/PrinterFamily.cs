/*
 * Three printer family values: None, Null and Sirius.
 */
namespace DsjFwInstaller.Enums
{
    public enum PrinterFamily
    {
        None,
        Null,
        Sirius
    }
}
