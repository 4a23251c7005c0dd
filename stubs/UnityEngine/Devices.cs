// Stand-in for Unity's camera device (WebCamTexture: two cameras that play blank frames).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name;
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Back Camera" }, new WebCamDevice { name = "Front Camera" } }; }
        }

        /// <summary>The device it plays from; the texture is named after it.</summary>
        public string deviceName { get { return name; } set { name = value; } }
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = string.IsNullOrEmpty(deviceName) ? devices[0].name : deviceName;
            width = requestedWidth; height = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
