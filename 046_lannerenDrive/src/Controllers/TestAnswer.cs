namespace lanneren.Drive.Controllers
{
    /// <summary>
    /// Answer of GET /api/test: this program's version and the server extension's version.
    /// </summary>
    public class TestAnswer
    {
        public string CurrentVersion { get; set; }
        public string ServerVersion { get; set; }

        public override string ToString() => $"CurrentVersion={CurrentVersion}, ServerVersion={ServerVersion}";
    }
}
