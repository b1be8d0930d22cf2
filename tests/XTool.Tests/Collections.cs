using Xunit;

namespace XTool.Tests
{
    /// <summary>
    /// Tests that publish on FunctionEvent, where every subscribed worker runs what is published, run alone, after
    /// the others; they save the user settings too.
    /// </summary>
    [CollectionDefinition("FunctionEvent", DisableParallelization = true)]
    public class FunctionEventCollection
    {
    }

    /// <summary>
    /// Tests that save the user settings run alone: all settings classes share one file, and two saves at once
    /// lose one of them.
    /// </summary>
    [CollectionDefinition("DatabaseSettings", DisableParallelization = true)]
    public class DatabaseSettingsCollection
    {
    }
}
