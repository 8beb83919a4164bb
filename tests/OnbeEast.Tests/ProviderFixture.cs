using System;
using OnbeEastServer;
using Xunit;

namespace OnbeEast.Tests
{
    /// <summary>
    /// Starts the provider replacement on the loopback port that App.config names, once for the tests
    /// that reach the provider; they run one after another.
    /// </summary>
    public class ProviderFixture : IDisposable
    {
        public ProviderFixture()
        {
            Server = new ProviderServer("http://127.0.0.1:5381/");
            Server.Start();
        }

        public ProviderServer Server { get; private set; }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("Provider")]
    public class ProviderCollection : ICollectionFixture<ProviderFixture>
    {
    }
}
