using System;
using System.Security.Policy;
using Priberex.Filter;
namespace Priberex.Filter.Host
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
#if !DEBUG
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
#endif
            FilterServer.Main(args);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Environment.Exit(1);
        }
    }
}
