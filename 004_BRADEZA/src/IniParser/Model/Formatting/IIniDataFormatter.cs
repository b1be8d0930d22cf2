namespace IniParser.Model.Formatting
{
    /// <summary>
    /// Turns IniData into file text. Configuration supplies the newline and comment strings used
    /// while formatting.
    /// </summary>
    public interface IIniDataFormatter
    {
        /// <summary>
        /// Converts the whole IniData instance to the string format
        /// </summary>
        /// <param name="iniData">The data to be formatted</param>
        /// <returns>The formatted string that can be written in a file</returns>
        string IniDataToString(IniData iniData);

        /// <summary>
        /// Format settings like NewLineStr, CommentString, etc.
        /// </summary>
        Configuration.IniParserConfiguration Configuration { get; set; }
    }
}
