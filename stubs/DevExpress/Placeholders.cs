// Stands in for the DevExpress WinForms control suite (commercial, not served here): namespaces
// that 005's files import without using any of their types; each holds one empty type so that the
// imports resolve.
namespace DevExpress.Utils.Text.Internal
{
    internal static class Placeholder
    {
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    internal static class Placeholder
    {
    }
}

namespace DevExpress.XtraTreeList
{
    internal static class Placeholder
    {
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    internal static class Placeholder
    {
    }
}
