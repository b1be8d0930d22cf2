using Xunit;

namespace XTool.Tests
{
    /// <summary>
    /// Tests that save the user settings run alone: all settings classes share one file, and two saves at once
    /// lose one of them (the tests of "ProgramState" save settings too).
    /// </summary>
    [CollectionDefinition("DatabaseSettings", DisableParallelization = true)]
    public class DatabaseSettingsCollection
    {
    }
}
