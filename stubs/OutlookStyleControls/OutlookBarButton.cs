// Stand-in for OutlookStyleControls' OutlookBarButton, which no registry serves: one row of an
// OutlookBar.
namespace OutlookStyleControls
{
    public class OutlookBarButton
    {
        public OutlookBarButton(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
