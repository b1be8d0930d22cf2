namespace BRADEZA.SolviMex.Core.DiskAcces
{
    /// <summary>
    /// Raw access to the drive that <see cref="Disk"/> writes an image to. A drive is named by its root
    /// ("E:\") or by its physical drive string ("\\.\PHYSICALDRIVE2"). Failures throw.
    /// </summary>
    public interface IDiskAccess
    {
        /// <summary>
        /// The size in bytes of the disk that holds the drive.
        /// </summary>
        long GetDriveSize(string drive);

        /// <summary>
        /// Opens the drive for writing from its first byte.
        /// </summary>
        void Open(string drive);

        /// <summary>
        /// Writes the first <paramref name="count"/> bytes of the buffer after those written before.
        /// </summary>
        void Write(byte[] buffer, int count);

        /// <summary>
        /// Closes the drive opened by <see cref="Open"/>.
        /// </summary>
        void Close();
    }
}
