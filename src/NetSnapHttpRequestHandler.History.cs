namespace BraraVia
{
    partial class NetSnapHttpRequestHandler
    {
        /// <summary>
        /// No image history is kept, so a numbered image is answered as a missing page.
        /// </summary>
        private void SendHistoryImage(int imageNumber)
        {
            RespondNotFound();
        }
    }
}
