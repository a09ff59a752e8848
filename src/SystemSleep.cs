using System.Runtime.InteropServices;

namespace I2CCMD;

public static class SystemSleep {
    const uint ES_CONTINUOUS = 0x80000000;
    const uint ES_SYSTEM_REQUIRED = 0x00000001;

    [DllImport("kernel32.dll")]
    static extern uint SetThreadExecutionState(uint esFlags);

    // Windows only: another system has no such call, and nothing is done there.
    public static void PreventForCurrentThread(bool prevent) {
        if (OperatingSystem.IsWindows()) {
            _ = SetThreadExecutionState(prevent ? ES_CONTINUOUS | ES_SYSTEM_REQUIRED : ES_CONTINUOUS);
        }
    }
}
