/// <summary>
/// Texts of the find in files tab. A result line is findInFiles: path, semiColon, line number,
/// searchInFilesAfterPath, line text; a double click parses it back at those two markers. Each
/// line of the tab brings its own line break.
/// </summary>
public static class Mod_VersionInfo
{
    public const string emptyString = "";
    public const string richTextBox_Find = "richTextBox_Find";
    public const string dockingWindowFont = "Courier New";
    public const string findResults = "Find results";
    public const string searchString = "Searching for \"";
    public const string searchInFiles = "\" in files\n";
    public const string numberOfMatches = "{0} matches found\n";
    public const string semiColon = ";";
    public const string searchInFilesAfterPath = ": ";
    public const string findInFiles = "{0}" + semiColon + "{1}" + searchInFilesAfterPath + "{2}\n";
    public const string errorOccurredAtOpen = "Error: ";
    public const string notOpened = " could not be opened.\n";
    public const string noValidFileType = "No valid file type.";
    public const string LocationMessageBoxCaption = "Find in files";
    public const string FindMessageBoxCaption = "Find";
    public const string folderNotFoundBegin = "The folder ";
    public const string folderNotFoundEnd = " was not found.";
    public const string regularExpression = "Regular expression: ";
}
