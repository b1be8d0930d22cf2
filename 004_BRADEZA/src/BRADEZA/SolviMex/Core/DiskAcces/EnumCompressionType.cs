namespace BRADEZA.SolviMex.Core.DiskAcces
{
    /// <summary>
    /// How an image file is packed. <see cref="Auto"/> finds it from the file's first bytes.
    /// </summary>
    public enum EnumCompressionType
    {
        None,
        Gzip,
        Zip,
        Auto
    }
}
