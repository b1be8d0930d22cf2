using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols;

#region Without AlarmOverwrite

/// <summary>
/// Base for all telegram types. A new instance starts uninterpreted and invalid, and derived types
/// fill in the serial number and the formatted output.
/// </summary>
public abstract class ITelegram : ITelegramInterface
{
    #region Variables

    private byte[] raw;

    #endregion

    #region Abstract methods

    /// <summary>
    /// Force implementation of method to get serial number
    /// </summary>
    /// <returns>formated serial number</returns>
    public abstract string GetSerialNumber();

    /// <summary>
    /// Force implementation of method to output detail information in formated form
    /// </summary>
    /// <returns>formated string</returns>
    public abstract string OutputFormated();

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor to prepare data structure to detail interpretation
    /// </summary>
    public ITelegram()
    {
        // Starts as uninterpreted and invalid, so nothing counts as parsed until a subclass has
        // interpreted the raw data.
        State = TelegramState.UnInterpreted;
        IsValid = false;
        // An empty array rather than null, so RawData.Length can be read before any data is
        // assigned.
        raw = new byte[0];
    }

    /// <summary>
    /// Copy Constructor to copy data structure
    /// </summary>
    /// <param name="telegram">instance for mbustelegram</param>
    /// <remarks>No further implementation necessary</remarks>
    public ITelegram(ITelegram telegram)
    {
        // Only the array reference is copied, so the copy and the source share one byte buffer,
        // and a change to its bytes shows in both.
        raw = telegram.RawData;
        IsValid = telegram.IsValid;
        State = telegram.State;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets raw all binary data of mbustelegram
    /// </summary>
    /// <value>array of bytes</value>
    [XmlIgnore, Display(AutoGenerateField = false)]
    public byte[] RawData
    {
        get { return raw; }
        set { raw = value; }
    }

    /// <summary>
    /// Gets or sets state of parsing mbustelegram raw data
    /// </summary>
    /// <value>true or false</value>
    [XmlIgnore]
    public bool IsValid { get; set; }

    /// <summary>
    /// Gets or sets state of mbustelegram
    /// </summary>
    /// <value>official defined codes of TelegramState class</value>
    [XmlIgnore]
    public TelegramState State { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Normalize all values based on normalization table from DIF,VIF,VIFE
    /// </summary>
    public virtual void NormalizeValue()
    {
    }

    /// <summary>
    /// Unnormalize all values based on normalization table from DIF,VIF,VIFE
    /// </summary>
    public virtual void UnNormalizeValue()
    {
    }

    /// <summary>
    /// Output separator line of '=' signs before a section for equally string formating
    /// </summary>
    /// <param name="sb">reference to StringBuilder where the information should be attach</param>
    /// <remarks>No further implementation needed</remarks>
    protected void OutputBeforSection(StringBuilder sb)
    {
        // 159 '=' characters followed by an empty line. OutputAfterSection uses the same width, so
        // sections line up.
        sb.Append(new string('=', 159) + Environment.NewLine);
        sb.Append(Environment.NewLine);
    }

    /// <summary>
    /// Output separator line of '=' signs after a section for equally string formating
    /// </summary>
    /// <param name="sb">reference to StringBuilder where the information should be attach</param>
    /// <remarks>No further implementation needed</remarks>
    protected void OutputAfterSection(StringBuilder sb)
    {
        sb.Append(Environment.NewLine);
        sb.Append(Environment.NewLine);
        sb.Append(new string('=', 159));
        sb.Append(Environment.NewLine);
        sb.Append(Environment.NewLine);
    }

    #endregion
}

#endregion
