/*
 * Passes the command-line arguments and a factory that builds an FsmServer from a pipe name to
 * Server.Run.
 */
using Priberex.Host;

namespace Priberex.Fsm.Host
{
    class Program
    {
        static void Main(string[] args)
        {
            Server.Run(args, pipeName => new FsmServer(pipeName));
        }
    }
}
