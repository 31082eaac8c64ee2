using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Currently holds no members or behaviour.
    /// </summary>
    public class SelectFolderDialog
    {
        public SelectFolderDialog()
        {
        }
    }
}
