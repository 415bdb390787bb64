// Stand-in for ObveTec.Net.ZHttpProtocol of the outside library ObveTec.Net, which registers a
// compressed HTTP protocol for the web-service client. Here the client speaks plain HTTP, so there
// is nothing to register.
namespace ObveTec.Net
{
    public static class ZHttpProtocol
    {
        public static void Register()
        {
        }
    }
}
