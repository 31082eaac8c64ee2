namespace AstrologicalChartsFree
{
    /// <summary>
    /// Interface language as stored in the "LangId" setting: the position in the language
    /// spinner of the settings screen (automatic, Русский, English, Español, Português).
    /// </summary>
    public enum Lang
    {
        Sys = 0,
        Ru = 1,
        En = 2,
        Es = 3,
        Pt = 4
    }
}
