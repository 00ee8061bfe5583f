/*
 * Holds a name, a note and a selected search subtype as three plain fields, with no behavior.
 */
namespace SelriVel.Tools.SearchUI
{
    internal class SaveOpenResultParams
    {
        internal string name;
        internal string Note;
        internal string SelectedSearchSubtype;
    }
}
