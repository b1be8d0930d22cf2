using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Extensions
{
    /// <summary>
    /// ファイル名を作る際に使用するプレイスホルダ-の種類
    /// </summary>
    /// <remarks>
    /// value_listの説明文色指定をその文字列に置き換えて使用する
    /// ex) %Datum --> 20210707
    /// </remarks>
    public enum FilePlaceHolder
    {
        /// <summary>
        /// 日付を表示する (20210707)
        /// </summary>
        [EnumMember(Value = "Datum")] Date,
        /// <summary>
        /// 時間を表示する (135210)
        /// </summary>
        [EnumMember(Value = "Zeit")] Time,
        /// <summary>
        /// 年を表示する (2021)
        /// </summary>
        [EnumMember(Value = "Jahr")] Year,
        /// <summary>
        /// 月を表示する (07)
        /// </summary>
        [EnumMember(Value = "Monat")] Month,
        /// <summary>
        /// 月の名前を表示する (7月)
        /// </summary>
        [EnumMember(Value = "Monatsname")] MonthName,
        /// <summary>
        /// 月の省略名を表示する
        /// </summary>
        [EnumMember(Value = "Monatsabkürzng")] MonthShortName,
        /// <summary>
        /// 日を表示する (07)
        /// </summary>
        [EnumMember(Value = "Tag")] Day,
        /// <summary>
        /// 日の名前を表示する (金）
        /// </summary>
        [EnumMember(Value = "Name des Tages")] DayName,
        /// <summary>
        /// 時を表示する
        /// </summary>
        [EnumMember(Value = "Stunde")] Hours,
        /// <summary>
        /// 分を表示する
        /// </summary>
        [EnumMember(Value = "Minute")] Minutes,
        /// <summary>
        /// 秒を表示する
        /// </summary>
        [EnumMember(Value = "Sekunde")] Seconds,
        /// <summary>
        /// 乱数をファイル名に追加する
        /// </summary>
        [EnumMember(Value = "Zufallszahl")] Random,
        /// <summary>
        /// ジェネレートしたIDを表示する
        /// </summary>
        [EnumMember(Value = "Eindeutiger Bezeichner")] UniqueID
    }
}
