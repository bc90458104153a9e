/*
 * Holds configuration for three named providers, with a daily limit and an API key for each, plus
 * a shared timeout in seconds and a cache lifetime in days, all with built-in defaults.
 */
namespace ZaldeLia.Core.Config
{
    public class RastreioOptions
    {
        public class DailyLimitsConfig
        {
            public int Here { get; set; } = 5000;
            public int Google { get; set; } = 1000;
            public int Ors { get; set; } = 2500;
        }

        public class Provider
        {
            /// <summary>
            /// Empty by default, so a provider has no key until configuration supplies one.
            /// </summary>
            public string ApiKey { get; set; } = "";
        }

        public class ProvidersConfig
        {
            public Provider Here { get; set; } = new();
            public Provider Google { get; set; } = new();
            public Provider Ors { get; set; } = new();
        }

        public DailyLimitsConfig DailyLimits { get; set; } = new();
        public int TimeoutSeconds { get; set; } = 15;
        public int CacheTtlDays { get; set; } = 30;
        public ProvidersConfig Providers { get; set; } = new();
    }
}
