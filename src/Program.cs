/*
 * Starts the console host: it refuses to run from under TEMP, hooks process exit to I2Ccmd.Stop,
 * starts I2Ccmd with the full path of the UD folder, then keeps the main thread alive.
 */
using Newtonsoft.Json;

namespace I2CCMD;

internal class Program {
    static void Main(string[] args) {
        // Environment.Exit raises ProcessExit, so Stop still runs when I2Ccmd calls this.
        var exit = () => Environment.Exit(0);
        try {
            Console.Title = $"当前版本：{I2Cpp4cp.ver}（此窗口不要关闭）";
            var tmp = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Process);
            // A null TEMP becomes "@" so Contains never gets null.
            if (AppContext.BaseDirectory.Contains(tmp ?? "@")) {
                Console.WriteLine("不能在压缩包中运行，请解压后再运行。");
                _ = Console.ReadLine();
                return;
            }
            Console.WriteLine("正在启动");
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;

            I2Ccmd.Start(Directory.CreateDirectory("UD").FullName, exit);
        } catch (Exception e) {
            // Saves the serialized exception to exception.json after passing it through
            // BlowFish.Instance.Encrypt_ECB.
            File.WriteAllText("exception.json", BlowFish.Instance.Encrypt_ECB(JsonConvert.SerializeObject(e)));

            Console.WriteLine(e.Message);
            Thread.Sleep(3000);
            _ = Console.ReadLine();
            return;
        }
        // Blocks on input forever so the process stays up until something exits it.
        while (true) {
            _ = Console.ReadLine();
        }
    }

    internal static void CurrentDomain_ProcessExit(object sender, EventArgs e) {
        I2Ccmd.Stop();
    }
}
