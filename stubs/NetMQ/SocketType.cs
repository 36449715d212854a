// Stand-in for NetMQ 3.x (the socket kinds that the Telviren clients ask for); see NetMQ.csproj.
namespace NetMQ
{
    public enum SocketType
    {
        REQ,
        SUB,
        PUSH
    }
}
