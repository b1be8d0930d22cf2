namespace BRADEZA.SolviMex.PluginSystem
{
    /// <summary>
    /// The metadata a plug-in exports with [ExportMetadata]: its name and its id, a GUID as text.
    /// </summary>
    public interface IPluginMetadata
    {
        string Name { get; }

        string PluginId { get; }
    }
}
