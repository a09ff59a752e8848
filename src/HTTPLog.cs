/*
 * Keeps one text log file per day under a root directory, holding today's lines in memory. The
 * constructor reloads today's file and prunes old ones, inComing appends under a lock and rewrites
 * the whole file, and GetLines reads today from memory and other days from disk.
 */
using System.Collections.Concurrent;

namespace I2CCMD {
    public class HTTPLog {
        ConcurrentQueue<string> curlines;
        private string RootDir;
        private string CurDate;
        /// <summary>
        /// Static, so every instance shares this one lock.
        /// </summary>
        private static object obj4lock = new object();
        public HTTPLog(string rootDir, int maxDays = 30) {
            CurDate = DateTime.Now.ToString("yyyy-MM-dd");
            RootDir = rootDir;
            _ = Directory.CreateDirectory(rootDir);
            var fpth = RootDir + "\\" + CurDate + ".txt";
            if (File.Exists(fpth)) {
                curlines = new ConcurrentQueue<string>(File.ReadAllLines(fpth));
            } else {
                curlines = new ConcurrentQueue<string>();
            }
            // With maxDays 30 this deletes the files dated 31 through 1030 days ago; File.Delete
            // does nothing when the file is missing.
            for (int i = maxDays + 1; i <= maxDays + 1000; i++) {
                File.Delete(RootDir + "\\" + DateTime.Now.AddDays(-i).ToString("yyyy-MM-dd") + ".txt");
            }
        }
        public string inComing(string value) {
            lock (obj4lock) {
                if (string.IsNullOrWhiteSpace(value)) {
                    return "null value";
                }
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                // On the first line after midnight the queue is emptied so the new day's file
                // starts fresh.
                if (CurDate != today) {
                    CurDate = today;
                    curlines.Clear();
                }
                // Line breaks are stripped so each entry stays a single line, which the
                // constructor's ReadAllLines reload depends on.
                curlines.Enqueue(value.Replace("\r", "").Replace("\n", "").Trim());
                File.WriteAllLines(RootDir + "\\" + CurDate + ".txt", curlines);
                return "";
            }
        }
        public async Task<IEnumerable<string>> GetLines(DateTime dt) {
            var date = dt.ToString("yyyy-MM-dd");
            if (date == CurDate) {
                return curlines;
            }
            string fpth = RootDir + "\\" + date + ".txt";
            if (File.Exists(fpth)) {
                return await File.ReadAllLinesAsync(fpth).ConfigureAwait(false);
            }
            return Array.Empty<string>();
        }
    }
}
