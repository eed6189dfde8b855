/// <summary>
/// Texts of the find in files tab. A result line is findInFiles: path, semiColon, line number,
/// searchInFilesAfterPath, line text; a double click parses it back at those two markers.
/// </summary>
public static class Mod_VersionInfo
{
    public const string emptyString = "";
    public const string richTextBox_Find = "richTextBox_Find";
    public const string dockingWindowFont = "Courier New";
    public const string findResults = "Find results";
    public const string searchString = "Searching for \"";
    public const string searchInFiles = "\" in files";
    public const string numberOfMatches = "{0} matches found";
    public const string semiColon = ";";
    public const string searchInFilesAfterPath = ": ";
    public const string findInFiles = "{0}" + semiColon + "{1}" + searchInFilesAfterPath + "{2}";
    public const string errorOccurredAtOpen = "Error: ";
    public const string notOpened = " could not be opened.";
    public const string noValidFileType = "No valid file type.";
    public const string LocationMessageBoxCaption = "Find in files";
    public const string FindMessageBoxCaption = "Find";
    public const string folderNotFoundBegin = "The folder ";
    public const string folderNotFoundEnd = " was not found.";
    public const string regularExpression = "Regular expression: ";
}
