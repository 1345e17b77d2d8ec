using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Requests.Acad
{
    /// <summary>
    /// A block's insert data together with the drawing file it is taken from (e.g. to render the block's image).
    /// </summary>
    public class PostBlockDataWithSelectedFileRequest
    {
        public PostBlockDataWithSelectedFileRequest()
        {
        }

        public PostBlockDataWithSelectedFileRequest(BlockInsertData data, string selectedFile)
        {
            Data = data;
            SelectedFile = selectedFile;
        }

        public BlockInsertData Data { get; set; }

        public string SelectedFile { get; set; }
    }
}
