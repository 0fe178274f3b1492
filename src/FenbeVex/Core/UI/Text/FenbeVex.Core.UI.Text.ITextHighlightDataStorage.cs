namespace FenbeVex.Core.UI.Text
{
    //Replace words in text with data from sourceFile
    public interface ITextHighlightDataStorage
    {
        void Init();
        /// <summary>
        /// Returns the text with words replaced from the stored data.
        /// </summary>
        string Process(string value);
    }
}
