// A plain stand-in for the WX-CX200 CU device, for development and tests.
// Usage: dotnet run --project stubs/CUDevice -- [port] [--loader]   (default port 12000)
namespace CUDevice;

internal static class Program
{
    private static void Main(string[] args)
    {
        int port = 12000;
        bool loader = false;
        foreach (var a in args)
        {
            if (a == "--loader") loader = true;
            else if (int.TryParse(a, out var p)) port = p;
            else { Console.Error.WriteLine("usage: CUDevice [port] [--loader]"); Environment.Exit(2); }
        }
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        using var server = new CUDeviceServer(port, loader);
        server.Start();
        Console.WriteLine($"CU stand-in listening on 127.0.0.1:{server.Port}{(loader ? " (loader mode)" : "")}; Ctrl+C or end of input stops it");
        new Thread(() => { try { while (Console.ReadLine() != null) { } } catch { } done.Set(); }) { IsBackground = true }.Start();
        done.Wait();
        server.Stop();
    }
}
