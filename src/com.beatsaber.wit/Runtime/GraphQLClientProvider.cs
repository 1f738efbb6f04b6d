/*
 * Creates, initializes and drives the GraphQL client, with settings, platform access and a
 * user-agent provider supplied by Zenject. Initialize, when auto-initialize is on, or any caller
 * of InitializeAsync starts a single shared initialization task. That task reads the app version,
 * fetches an access token, builds the client with custom headers and records the resulting state.
 * Tick feeds frame time to the client once it exists, and user-agent changes push rebuilt headers
 * to it. Dispose unsubscribes from those changes and cancels an initialization that is still
 * running.
 */
using OculusStudios.GraphQL.ClientInterface;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OculusStudios.GraphQL.Client;
using OculusStudios.MetaNetworking.Utils;
using OculusStudios.Platform.Core;
using UnityEngine;
using Zenject;

namespace BeatSaber.GraphQL {
  public class GraphQLClientProvider : IGraphQLClientProvider, IInitializable, IDisposable, ITickable {
    public class Settings {
      public readonly string endpoint;
      public readonly bool autoInitialize;
      /// <summary>
      /// Passed to the client constructor; the SO installer sets 90000 for a dev server and 0
      /// otherwise.
      /// </summary>
      public readonly int requestTimeoutMsOverride;

      public Settings(string endpoint, bool autoInitialize, int requestTimeoutMsOverride = 0) {
        this.endpoint = endpoint;
        this.autoInitialize = autoInitialize;
        this.requestTimeoutMsOverride = requestTimeoutMsOverride;
      }
    }

    [Inject]
    readonly Settings _settings;
    [Inject]
    readonly IPlatform _platform;
    [Inject]
    readonly IMetaApiUserAgentProvider _metaApiUserAgentProvider;

    GraphQLClientEvents _graphQLClientEvents;

    /// <summary>
    /// Only the token from this source is used by the auto-initialize path; Dispose cancels through
    /// it.
    /// </summary>
    readonly CancellationTokenSource _initializationCancellationTokenSource;
    IGraphQLClient _graphQLClient;
    Task _initializationTask;
    Dictionary<string, string> _customAppHeaders;
    /// <summary>
    /// Lets Dispose remove the handler only when initialization got far enough to add it.
    /// </summary>
    bool _isSubscribedToUserAgentChanges;

    public IGraphQLClient graphQLClient {
      get {
        return _graphQLClient;
      }
    }

    public BSClientProviderInitializationState initializationState { get; private set; }

    public event Action initializationDidFinishEvent;

    public event Action<Request> globalRequestSucceededEvent;

    public event Action<Request> globalRequestFailureEvent;

    public GraphQLClientProvider() {
      _initializationCancellationTokenSource = new CancellationTokenSource();
      initializationState = BSClientProviderInitializationState.NotInitialized;
      _graphQLClient = null;
      // Lambdas read the public events each time they fire, so handlers subscribed after
      // construction still receive request outcomes.
      _graphQLClientEvents = new GraphQLClientEvents(request => globalRequestSucceededEvent?.Invoke(request), request => globalRequestFailureEvent?.Invoke(request));
    }

    /// <summary>
    /// Only the first call starts the task and supplies the token; later calls, including those
    /// after success or failure, just await the same task. It never faults, because
    /// InitializationTask catches everything, so no retry happens after a failure.
    /// </summary>
    public async Task InitializeAsync(CancellationToken ctx) {
      if (initializationState == BSClientProviderInitializationState.NotInitialized) {
        initializationState = BSClientProviderInitializationState.Initializing;
        _initializationTask = InitializationTask(ctx);
      }

      await _initializationTask;
    }

    async Task InitializationTask(CancellationToken ctx) {
      try {
        // For example, a version of "1.40.2_1234" gives "1.40.2", then parts 1, 40 and 2 and a
        // client_version header of "1.40.2". Fewer than three parts or a non-numeric part throws
        // and ends in FailedToInitialize.
        var appVersionStr = Application.version.Split('_')[0].Split('.');
        var appVersion = new Version(Convert.ToInt16(appVersionStr[0]), Convert.ToInt16(appVersionStr[1]), Convert.ToInt16(appVersionStr[2]));
        string accessToken = await _platform.user.GetXPlatformAccessTokenAsync(false);
        // The token is not passed to the token fetch, so cancellation is only noticed once the
        // fetch has returned.
        ctx.ThrowIfCancellationRequested();

        _graphQLClient = new GraphQLClient(_settings.requestTimeoutMsOverride);
        _customAppHeaders = new Dictionary<string, string>() {
          { "client_version", appVersion.ToString() },
        };
        // The provider is given the dictionary before the client is initialized with it.
        _metaApiUserAgentProvider.SetHeader(_customAppHeaders);
        _metaApiUserAgentProvider.userAgentDidChangeEvent += HandleMetaApiUserAgentValueDidChange;
        _isSubscribedToUserAgentChanges = true;

        _graphQLClient.Initialize(_settings.endpoint, accessToken, _customAppHeaders, _graphQLClientEvents);
        // Set before SetApplicationOnline; if that call throws, the catch block moves the state to
        // FailedToInitialize.
        initializationState = BSClientProviderInitializationState.Initialized;

        _graphQLClient.SetApplicationOnline();
        Debug.Log("[GraphQL] Graphql client initialized");
      } catch (OperationCanceledException) {
        initializationState = BSClientProviderInitializationState.FailedToInitialize;
        Debug.LogWarning("[GraphQL] Graphql initialization cancelled");
      } catch (Exception ex) {
        initializationState = BSClientProviderInitializationState.FailedToInitialize;
        Debug.LogError("[GraphQL] " + ex.Message);
      }

      // Raised after success, cancellation and failure alike, so listeners must check
      // initializationState.
      initializationDidFinishEvent?.Invoke();
    }

    /// <summary>
    /// Called by Zenject as IInitializable. It does nothing if initialization has already started
    /// or auto-initialize is off.
    /// </summary>
    public void Initialize() {
      if (initializationState != BSClientProviderInitializationState.NotInitialized) {
        return;
      }

      if (!_settings.autoInitialize) {
        return;
      }

      if (_initializationCancellationTokenSource.IsCancellationRequested) {
        throw new OperationCanceledException("[GraphQL] Initialization was already cancelled.");
      }

      UnityAsyncHelper.InvokeSafe(() => InitializeAsync(_initializationCancellationTokenSource.Token));
    }

    /// <summary>
    /// A finished task is disposed, while a running one is only asked to stop. That stops
    /// initialization started by Initialize, but not one started with a caller's own token.
    /// </summary>
    public void Dispose() {
      if (_isSubscribedToUserAgentChanges) {
        _metaApiUserAgentProvider.userAgentDidChangeEvent -= HandleMetaApiUserAgentValueDidChange;
        _isSubscribedToUserAgentChanges = false;
      }

      if (_initializationTask == null) {
        return;
      }

      if (_initializationTask.IsCompleted) {
        _initializationTask.Dispose();
      } else {
        _initializationCancellationTokenSource.Cancel();
      }
    }

    public void Tick() {
      if (_graphQLClient == null) {
        return;
      }
      _graphQLClient.Update(Time.deltaTime);
    }

    /// <summary>
    /// Copies the current headers instead of editing them in place, so the dictionary the client
    /// already holds is not changed. The copy is filled by the provider and then given to the
    /// client.
    /// </summary>
    private void HandleMetaApiUserAgentValueDidChange() {
      if (_customAppHeaders == null || _graphQLClient == null) {
        return;
      }

      var appHeaders = new Dictionary<string, string>(_customAppHeaders);
      _metaApiUserAgentProvider.SetHeader(appHeaders);
      _customAppHeaders = appHeaders;
      _graphQLClient.SetCustomAppHeaders(appHeaders);
    }
  }
}
