// Stand-in for NetworkServer.exe, the network server program that the network server service runs: it keeps
// running until it is stopped (the service controller ends its process).
using System.Threading;

static class Program
{
    static void Main()
    {
        Thread.Sleep(Timeout.Infinite);
    }
}
