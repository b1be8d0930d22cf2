using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace BRADEZA.SolviMex.Core.Ftp
{
  /// <summary>
  /// Represents an FTP file
  /// </summary>
  public class FtpFileDirectoryInfo : FtpFileInfo
  {

    #region Public Properties

    /// <summary>
    /// Gets the file code
    /// </summary>
    public string FileCode { get; private set; }
    /// <summary>
    /// Gets the file date
    /// </summary>
    public override DateTime FileDate
    {
      get
      {
        // An unparsed entry (a "total" summary line, for example) leaves Month null and has no
        // date: it gives DateTime.MinValue, older than the watcher's LastWatch, so it is never new.
        if (this.Month == null)
        {
          return DateTime.MinValue;
        }

        // Parsing with the invariant culture means three-letter English abbreviations such as
        // "Jan" give month 1 on any machine.
        int m = DateTime.ParseExact(this.Month, "MMM", CultureInfo.InvariantCulture).Month;

        // A colon means the listing showed a time instead of a year, as recent entries do, so the
        // year has to be supplied here.
        if (this.YearTime.Contains(":"))
        {
          String[] spl = this.YearTime.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
          if (spl.Length == 2)
          {
            int h = int.Parse(spl[0]),
              min = int.Parse(spl[1]);
            // Such a date lies in the past, so one that would lie ahead of the UTC clock is of the
            // year before ("Dec 31 23:59" read early in January); a day's leeway keeps servers that
            // list their local time east of UTC in the current year.
            DateTime date = new DateTime(DateTime.UtcNow.Year, m, int.Parse(this.Day), h, min, 0);
            return date > DateTime.UtcNow.AddDays(1) ? date.AddYears(-1) : date;
          }
          else
          {
            // Only reached when the time field holds a colon but does not split into exactly two
            // parts.
            return new DateTime(DateTime.Now.Year, m, int.Parse(this.Day));
          }
        }
        else
        {
          // A four-digit field such as "2019" is the year, and the time of day is left at
          // midnight.
          return new DateTime(int.Parse(this.YearTime), m, int.Parse(this.Day));
        }
      }
    }

    /// <summary>
    /// Gets or sets the folder of the file
    /// </summary>
    public string Folder { get; set; }
    /// <summary>
    /// Gets the owner group of the file
    /// </summary>
    public string Group { get; private set; }
    /// <summary>
    /// Gets whether this is a directory or a file
    /// </summary>
    public bool IsDirectory
    {
      get
      {
        // Only a leading "d" counts as a folder; "l" links and "-" plain files both give false.
        return !String.IsNullOrWhiteSpace(Dir) && Dir.Equals("d", StringComparison.OrdinalIgnoreCase);
      }
    }
    /// <summary>
    /// Gets the owner of the file
    /// </summary>
    public string Owner { get; private set; }

    /// <summary>
    /// The file persmissions
    /// </summary>
    private string permissions;

    /// <summary>
    /// Gets the permissions in a readable format
    /// </summary>
    public string Persmissions
    {
      get { return this.permissions; }
    }

    /// <summary>
    /// Gets the size of the file
    /// </summary>
    public long Size { get; private set; }

    #endregion

    #region Private properties

    /// <summary>
    /// Regex for parsing
    /// </summary>
    private const string DetailedRegex = @"^(?<dir>[\-ld])(?<permission>[\-rwx]{9})\s+(?<filecode>\d+)\s+(?<owner>[\w\-]+)\s+(?<group>[\w\-]+)\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeyear>[\d:]{4,5})\s+(?<filename>(.*))$";
    /// <summary>
    /// Day value
    /// </summary>
    /// <remarks>For internal use</remarks>
    protected string Day { get; set; }
    /// <summary>
    /// Dir value
    /// </summary>
    /// <remarks>For internal use</remarks>
    protected string Dir { get; private set; }
    /// <summary>
    /// Month value
    /// </summary>
    /// <remarks>For internal use</remarks>
    protected string Month { get; set; }
    /// <summary>
    /// Year Or Time value
    /// </summary>
    /// <remarks>For internal use</remarks>
    protected string YearTime { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FtpFileDirectoryInfo"/> class.
    /// </summary>
    /// <param name="detailFile">The detailed string to parse</param>
    public FtpFileDirectoryInfo(string detailFile)
    {
      // The pattern anchors the whole line, so every field must be present and in the order shown
      // or nothing is set.
      Regex _regex = new Regex(DetailedRegex);

      if (_regex.IsMatch(detailFile))
      {
        Match m = _regex.Match(detailFile);

        string dir = m.Groups["dir"].ToString();
        string permission = m.Groups["permission"].ToString();
        string filecode = m.Groups["filecode"].ToString();
        string owner = m.Groups["owner"].ToString();
        string groupr = m.Groups["group"].ToString();
        long size = 0;
        // Read as a long, so files of 2 GB and more keep their size.
        long.TryParse(m.Groups["size"].ToString(), out size);
        string month = m.Groups["month"].ToString();
        string timeyear = m.Groups["timeyear"].ToString();
        string day = m.Groups["day"].ToString();
        // The name takes the rest of the line, so spaces inside names are kept.
        string filename = m.Groups["filename"].ToString();

        this.Dir = dir;
        this.FileCode = filecode;
        this.Group = groupr;
        this.FileName = filename;
        this.Owner = owner;
        this.permissions = permission;
        this.Size = size;
        this.Month = month;
        this.Day = day;
        this.YearTime = timeyear;
        this.Folder = String.Empty;
      }
      _regex = null;
    }

    #endregion

  }

}
