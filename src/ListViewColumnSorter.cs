using System.Collections;
using System.Windows.Forms;

namespace CSPro_Version_Shifter
{
    /// <summary>
    /// Orders listViewFiles by the text of one column. With Order None every pair compares equal,
    /// so the items keep the order in which they were added.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        public int SortColumn { get; set; }
        public SortOrder Order { get; set; }

        public int Compare(object x, object y)
        {
            if (this.Order == SortOrder.None)
                return 0;

            int result = string.Compare(((ListViewItem)x).SubItems[this.SortColumn].Text, ((ListViewItem)y).SubItems[this.SortColumn].Text);

            return ( this.Order == SortOrder.Ascending ) ? result : -result;
        }
    }
}
