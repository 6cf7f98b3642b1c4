// Stand-in for the engine's web request (UnityEngine.WWW): no network is reached, so every request is done at once with an error.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            error = "Cannot connect to destination host " + url + ": no network here";
        }

        public string error { get; }

        public override bool keepWaiting { get { return false; } }
    }
}
