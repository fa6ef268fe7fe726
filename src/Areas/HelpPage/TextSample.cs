namespace PLCCWebAPI.Areas.HelpPage
{
    /// <summary>
    /// A preset text shown on the help page as the sample for a media type.
    /// </summary>
    public class TextSample
    {
        public TextSample(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
