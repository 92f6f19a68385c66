// Stand-in for the MarkupConverter library (not served by NuGet): RTF to HTML is handed on to
// the RtfPipe package.
namespace MarkupConverter
{
    public class MarkupConverter
    {
        public string ConvertRtfToHtml(string rtfText)
        {
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
