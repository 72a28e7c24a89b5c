// Stands in for the device the Android app runs on (see Device.cs): starts the app, prints its screen as text and
// takes typed commands on stdin: tap <text|id|index>, type <id|index> <text>, pick <file>, back, home,
// fix <latitude> <longitude>, link <url>, share <file>, show, quit.
// Settings: --api-url <url> (or JALNETIA_API_URL, default http://127.0.0.1:5077), --data-dir <dir> (or JALNETIA_HOST_DATA).
namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            var options = new DeviceOptions();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--api-url": options.ApiUrl = args[i + 1]; break;
                    case "--data-dir": options.DataDir = args[i + 1]; break;
                    default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
                }
            }

            Device device;
            try
            {
                device = Device.Start(options);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("the app did not start: " + e);
                return 1;
            }

            Console.Write(device.Screen());
            while (true)
            {
                if (!Console.IsInputRedirected)
                    Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    return 0;
                try
                {
                    Console.Write(device.Execute(line));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("app error: " + e);
                }
            }
        }
    }
}
