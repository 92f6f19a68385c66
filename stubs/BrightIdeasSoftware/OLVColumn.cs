// Stand-in for ObjectListView's OLVColumn, which no registry serves: a column that shows the
// public field or property named AspectName of each row's model.
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }

        internal string GetAspectText(object model)
        {
            if (model == null || string.IsNullOrEmpty(AspectName))
            {
                return "";
            }
            object value = null;
            PropertyInfo property = model.GetType().GetProperty(AspectName);
            if (property != null)
            {
                value = property.GetValue(model, null);
            }
            else
            {
                FieldInfo field = model.GetType().GetField(AspectName);
                if (field != null)
                {
                    value = field.GetValue(model);
                }
            }
            return value == null ? "" : value.ToString();
        }
    }
}
