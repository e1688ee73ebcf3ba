// The stand-ins' start: `dotnet run --project stubs -- NAME [args]` runs the stand-in class NAME + "StandIn"
// (backend, unity, smux, climax, controller), each in a file of its own with a static RunAsync(string[]).
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var type = typeof(Program).Assembly.GetTypes()
                .FirstOrDefault(t => args.Length > 0 && t.Name.Equals(args[0] + "StandIn", StringComparison.OrdinalIgnoreCase));
            if (type == null)
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs -- backend|unity|smux|climax|controller [args]");
                return 2;
            }
            var run = (Task<int>)type.GetMethod("RunAsync").Invoke(null, new object[] { args.Skip(1).ToArray() });
            return run.GetAwaiter().GetResult();
        }
    }
}
