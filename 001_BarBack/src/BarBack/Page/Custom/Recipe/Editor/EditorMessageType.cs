/*
 * Message levels for the recipe editor, from acknowledgement through info and warning to error.
 */
namespace BarBack.Page.Custom.Recipe.Editor
{
    public enum EditorMessageType
    {
        Acknowledgement,
        Info,
        Warning,
        Error
    }
}
