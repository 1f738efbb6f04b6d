using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OculusStudios.GraphQL.Client;
using OculusStudios.GraphQL.ClientInterface;
using OculusStudios.MetaNetworking.Utils;
using OculusStudios.Platform.Core;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeatSaber.GraphQL.Tests {
  public class GraphQLClientProviderTests : IDisposable {
    /// <summary>
    /// Minimal model type that meets the IGraphQLModel constraint of Query and Mutate.
    /// </summary>
    class Model : IGraphQLModel { }

    /// <summary>
    /// Its token task stays pending until a test completes token, so initialization can be caught
    /// while it awaits the token.
    /// </summary>
    class LateTokenPlatform : IPlatform, IPlatformUser {
      public readonly TaskCompletionSource<string> token = new TaskCompletionSource<string>();

      public IPlatformUser user {
        get {
          return this;
        }
      }

      public Task<string> GetXPlatformAccessTokenAsync(bool forceRefresh) {
        return token.Task;
      }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts at Agent/1, and all
    /// containers built within one test share this provider.
    /// </summary>
    readonly MetaApiUserAgentProvider _userAgentProvider = new MetaApiUserAgentProvider("Agent/1");
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _log = new StringWriter();

    // The Debug stand-in writes to the console: each test reads its own log.
    public GraphQLClientProviderTests() {
      Console.SetOut(_log);
    }

    public void Dispose() {
      // xUnit calls Dispose after each test, which puts the real console back.
      Console.SetOut(_console);
    }

    // Does what the game's context does: binds the platform and user agent, then runs the installer asset.
    DiContainer GameContext(IPlatform platform = null) {
      var container = new DiContainer();
      // Tests that expect the access token "token" rely on this default platform.
      container.Bind<IPlatform>().FromInstance(platform ?? new DummyPlatform("token")).AsSingle();
      container.Bind<IMetaApiUserAgentProvider>().FromInstance(_userAgentProvider).AsSingle();
      return container;
    }

    DiContainer Install(bool isDevServer = false, IPlatform platform = null) {
      var container = GameContext(platform);
      var installer = new GraphQLClientProviderInstallerSO();
      installer.Container = container;
      // isDevServer sets the timeout override: 90 000 ms when true and 0 when false, as the first
      // test checks.
      installer.SetEndpoint("http://localhost:8080/graphql", isDevServer);
      installer.InstallBindings();
      return container;
    }

    /// <summary>
    /// The version is set before Initialize because the provider turns it into the client_version
    /// header. Callers read the state right after this returns, which works with DummyPlatform
    /// because its token task is already complete.
    /// </summary>
    IGraphQLClientProvider Initialize(DiContainer container, string appVersion = "1.40.0_1234") {
      Application.version = appVersion;
      var provider = container.Resolve<IGraphQLClientProvider>();
      container.Resolve<IInitializable>().Initialize();
      return provider;
    }

    [Fact]
    public void InstallBindsOneProviderBehindAllItsInterfacesWithTheDevServerTimeout() {
      var container = Install(isDevServer: true);
      var provider = container.Resolve<IGraphQLClientProvider>();
      Assert.IsType<GraphQLClientProvider>(provider);
      // AsSingle behind the interfaces means all four contracts resolve to the same provider
      // instance.
      Assert.Same(provider, container.Resolve<IInitializable>());
      Assert.Same(provider, container.Resolve<ITickable>());
      Assert.Same(provider, container.Resolve<IDisposable>());
      Assert.Equal(90_000, container.Resolve<GraphQLClientProvider.Settings>().requestTimeoutMsOverride);
      Assert.Equal(0, Install(isDevServer: false).Resolve<GraphQLClientProvider.Settings>().requestTimeoutMsOverride);
    }

    [Fact]
    public async Task InitializeHandsTheClientEndpointTokenHeadersAndGoesOnline() {
      var container = Install(isDevServer: true);
      var provider = container.Resolve<IGraphQLClientProvider>();
      var finished = 0;
      provider.initializationDidFinishEvent += () => finished++;
      Initialize(container);

      Assert.Equal(BSClientProviderInitializationState.Initialized, provider.initializationState);
      Assert.Equal(1, finished);
      var client = Assert.IsType<GraphQLClient>(provider.graphQLClient);
      Assert.Equal("http://localhost:8080/graphql", client.endpoint);
      Assert.Equal("token", client.accessToken);
      Assert.Equal(90_000, client.requestTimeoutMs);
      // The app version 1.40.0_1234 yields the header value 1.40.0.
      Assert.Equal("1.40.0", client.customAppHeaders["client_version"]);
      Assert.Equal("Agent/1", client.customAppHeaders["User-Agent"]);
      Assert.True(client.isOnline);

      // A second InitializeAsync keeps the existing client instead of building a new one.
      await provider.InitializeAsync(CancellationToken.None);
      Assert.Same(client, provider.graphQLClient);
    }

    [Fact]
    public void InitializeFailsOnAnAppVersionThatIsNotThreeNumbersAndStillFinishes() {
      var container = Install();
      var provider = container.Resolve<IGraphQLClientProvider>();
      var finished = 0;
      provider.initializationDidFinishEvent += () => finished++;
      // 1.40_1234 has only two numbers before the underscore, so initialization fails but still
      // raises the finish event exactly once.
      Initialize(container, "1.40_1234");

      Assert.Equal(BSClientProviderInitializationState.FailedToInitialize, provider.initializationState);
      Assert.Equal(1, finished);
      Assert.Null(provider.graphQLClient);
      // The failure is logged as an error with the [GraphQL] prefix.
      Assert.Contains("Error: [GraphQL] ", _log.ToString());
    }

    [Fact]
    public void InitializeWithoutAutoInitializeLeavesItNotInitialized() {
      var container = GameContext();
      // Installed from Settings directly, not through the asset. With false as the second Settings
      // argument, Initialize leaves the state NotInitialized.
      GraphQLClientProviderInstaller.Install(container, new GraphQLClientProvider.Settings("http://localhost:8080/graphql", false));
      var provider = Initialize(container);

      Assert.Equal(BSClientProviderInitializationState.NotInitialized, provider.initializationState);
    }

    [Fact]
    public void TickHandsTheFrameTimeToTheClientOnceItExists() {
      var container = Install();
      var tickable = container.Resolve<ITickable>();
      Time.deltaTime = 0.25f;
      // This tick comes before any client exists and is dropped, so only the two later ticks
      // count: 0.25 + 0.25 = 0.5.
      tickable.Tick();
      var client = (GraphQLClient)Initialize(container).graphQLClient;
      tickable.Tick();
      tickable.Tick();

      Assert.Equal(0.5f, client.updatedTime);
    }

    [Fact]
    public void UserAgentChangeReachesTheClientHeaders() {
      var client = (GraphQLClient)Initialize(Install()).graphQLClient;
      // Setting userAgent raises userAgentDidChangeEvent; the provider rewrites User-Agent in the
      // client headers and keeps client_version.
      _userAgentProvider.userAgent = "Agent/2";

      Assert.Equal("Agent/2", client.customAppHeaders["User-Agent"]);
      Assert.Equal("1.40.0", client.customAppHeaders["client_version"]);
    }

    [Fact]
    public void ClientRequestEventsReachTheProviderSubscribersAndItsLogIsPrefixed() {
      var container = Install();
      var provider = container.Resolve<IGraphQLClientProvider>();
      var succeeded = new List<Request>();
      var failed = new List<Request>();
      provider.globalRequestSucceededEvent += succeeded.Add;
      provider.globalRequestFailureEvent += failed.Add;
      // events is the IGraphQLClientEvents the provider passed to the client's Initialize, and
      // calling it imitates the client reporting requests.
      var events = ((GraphQLClient)Initialize(container).graphQLClient).events;
      var success = new Request();
      var failure = new Request();
      events.OnRequestSucceeded(success);
      events.OnRequestFailed(failure);

      Assert.Same(success, Assert.Single(succeeded));
      Assert.Same(failure, Assert.Single(failed));

      events.LogVerbose("verbose");
      events.LogWarning("slow");
      // Verbose messages are dropped, while warnings are logged with the [GraphQLClient] prefix.
      Assert.DoesNotContain("verbose", _log.ToString());
      Assert.Contains("Warning: [GraphQLClient] slow", _log.ToString());
    }

    [Fact]
    public async Task DisposeCancelsAPendingInitializationAndStopsFollowingUserAgentChanges() {
      var platform = new LateTokenPlatform();
      var container = Install(platform: platform);
      var provider = container.Resolve<IGraphQLClientProvider>();
      var finished = new TaskCompletionSource<bool>();
      provider.initializationDidFinishEvent += () => finished.SetResult(true);
      Initialize(container);
      // Disposed while the token is still pending. Completing the token afterwards lets the
      // awaited initialization resume and observe the cancellation.
      container.Resolve<IDisposable>().Dispose();
      platform.token.SetResult("token");
      await finished.Task;

      // Cancellation ends as FailedToInitialize with a warning and no error line.
      Assert.Equal(BSClientProviderInitializationState.FailedToInitialize, provider.initializationState);
      Assert.Contains("Warning: [GraphQL] Graphql initialization cancelled", _log.ToString());
      Assert.DoesNotContain("Error:", _log.ToString());

      // A second container checks that a disposed provider stops following user agent changes, so
      // the header stays Agent/1.
      container = Install();
      var client = (GraphQLClient)Initialize(container).graphQLClient;
      container.Resolve<IDisposable>().Dispose();
      _userAgentProvider.userAgent = "Agent/2";
      Assert.Equal("Agent/1", client.customAppHeaders["User-Agent"]);
    }

    [Fact]
    public async Task DummyProviderIsInitializedAndItsQueriesNeverAnswerInTime() {
      var container = new DiContainer();
      // BindInterfacesTo binds the dummy provider under each interface it implements, and AsSingle
      // makes them share one instance.
      container.BindInterfacesTo<GraphQLDummyClientProvider>().AsSingle();
      var provider = container.Resolve<IGraphQLClientProvider>();
      var finished = 0;
      provider.initializationDidFinishEvent += () => finished++;
      await provider.InitializeAsync(CancellationToken.None);

      Assert.Equal(BSClientProviderInitializationState.Initialized, provider.initializationState);
      Assert.Equal(1, finished);
      // The dummy client's query is only checked to stay incomplete for 100 ms, and null is
      // accepted as the request.
      var query = provider.graphQLClient.Query<Model>(null);
      await Task.Delay(100);
      Assert.False(query.IsCompleted);
    }

    [Fact]
    public async Task MockClientCountsQueriesAndAnswersWhenItsSourceCompletes() {
      var client = new MockGraphQLClient<Model>();
      var model = new Model();
      // With QueryResult set and no completion source, Query answers at once.
      client.QueryResult = model;
      Assert.Same(model, await client.Query<Model>(null));

      // Once a completion source is set, it decides the answer over QueryResult, and Query stays
      // pending until the source completes.
      client.QueryCompletionSource = new TaskCompletionSource<Model>();
      var query = client.Query<Model>(null);
      Assert.False(query.IsCompleted);
      var later = new Model();
      client.QueryCompletionSource.SetResult(later);
      Assert.Same(later, await query);
      // Both queries are counted, the pending one included, so RequestCount is 2.
      Assert.Equal(2, client.RequestCount);
      // Mutate is not implemented on the mock and throws a plain Exception with the message "Not
      // Implemented".
      Assert.Equal("Not Implemented", (await Assert.ThrowsAsync<Exception>(() => client.Mutate<Model>(null))).Message);
    }

    [Fact]
    public async Task MockProviderInitializesAfterItsSourceOrThrows() {
      var provider = new MockGraphQLClientProvider(new MockGraphQLClient<Model>());
      // With InitializeTaskSource set, InitializeAsync waits on it, and the state stays
      // NotInitialized until the source completes.
      provider.InitializeTaskSource = new TaskCompletionSource<bool>();
      var initialization = provider.InitializeAsync(CancellationToken.None);
      Assert.Equal(BSClientProviderInitializationState.NotInitialized, provider.initializationState);
      provider.InitializeTaskSource.SetResult(true);
      await initialization;
      Assert.Equal(BSClientProviderInitializationState.Initialized, provider.initializationState);

      // ThrowOnInitialize makes the next InitializeAsync throw that exception.
      provider.ThrowOnInitialize = new InvalidOperationException();
      await Assert.ThrowsAsync<InvalidOperationException>(() => provider.InitializeAsync(CancellationToken.None));
    }
  }
}
