// Stand-in for Unity's camera device (WebCamTexture: two cameras that play blank frames).
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            get { return new[] { new WebCamDevice { name = "Back Camera" }, new WebCamDevice { name = "Front Camera", isFrontFacing = true } }; }
        }

        public string deviceName;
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
