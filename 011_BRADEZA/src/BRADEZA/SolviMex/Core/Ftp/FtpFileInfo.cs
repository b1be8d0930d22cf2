using System;

namespace BRADEZA.SolviMex.Core.Ftp
{
  /// <summary>
  /// Represents an FTP file
  /// </summary>
  public class FtpFileInfo
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FtpFileInfo"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    public FtpFileInfo(string fileName)
    {
      // Derived records set the name through the protected setter, not through this constructor.
      FileName = fileName;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FtpFileInfo"/> class.
    /// </summary>
    public FtpFileInfo()
    { }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the file date
    /// </summary>
    public virtual DateTime FileDate { get; set; }
    /// <summary>
    /// Gets the file name
    /// </summary>
    public string FileName { get; protected set; }
    #endregion
  }
}
