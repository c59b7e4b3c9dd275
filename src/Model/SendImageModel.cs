/*
 * Pairs an image path with an integer position.
 */
namespace QrDisplayTray.Model
{
    public class SendImageModel
    {
        public string Path { get; set; }
        public int Position { get; set; }
    }
}
