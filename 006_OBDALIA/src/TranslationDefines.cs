/// <summary>
/// Texts of the offline filter's warning before colouring many rows.
/// </summary>
public static class TranslationDefines
{
    public const string TEXT_Filters_ColorBasedFiltering = "Color based filtering";
    public const string TEXT_ColorFilter_Warning1 = "Colouring ";
    public const string TEXT_ColorFilter_Warning2 = " rows takes about ";
    public const string TEXT_ColorFilter_Warning3 = " seconds. Continue?";
}
