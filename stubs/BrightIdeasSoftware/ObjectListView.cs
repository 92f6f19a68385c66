// Stand-in for ObjectListView, which no registry serves: a details ListView whose rows are model
// objects, each row's Tag its model and each column's text the model's value named by AspectName.
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView
    {
        public ObjectListView()
        {
            View = View.Details;
            FullRowSelect = true;
        }

        public object SelectedObject
        {
            get { return SelectedItems.Count > 0 ? SelectedItems[0].Tag : null; }
        }

        public void ClearObjects()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)ClearObjects);
                return;
            }
            Items.Clear();
        }

        public void AddObject(object model)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { AddObject(model); });
                return;
            }
            ListViewItem item = new ListViewItem();
            item.Tag = model;
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column == null ? "" : column.GetAspectText(model);
                if (i == 0)
                {
                    item.Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
            Items.Add(item);
        }
    }
}
