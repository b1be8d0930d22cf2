/*
 * Empty class with a parameterless constructor and no properties or state.
 */
namespace BRADEZA.SolviMex.Core.Devices.InterfaceModel
{
    public class IGprsSettings
    {
        public IGprsSettings()
        {
        }
    }
}
