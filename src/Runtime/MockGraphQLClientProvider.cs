using System;
using System.Threading;
using System.Threading.Tasks;
using OculusStudios.GraphQL.ClientInterface;

namespace BeatSaber.GraphQL {
  public class MockGraphQLClientProvider : IGraphQLClientProvider {
    public BSClientProviderInitializationState InitializeState;
    public TaskCompletionSource<bool> InitializeTaskSource;
    public Exception ThrowOnInitialize;

    public BSClientProviderInitializationState initializationState {
      get {
        return InitializeState;
      }
    }

    public IGraphQLClient graphQLClient { get; }

    public event Action initializationDidFinishEvent;
    public event Action<Request> globalRequestSucceededEvent;
    public event Action<Request> globalRequestFailureEvent;

    public MockGraphQLClientProvider(IGraphQLClient graphQLClient) {
      this.graphQLClient = graphQLClient;
    }

    public Task InitializeAsync(CancellationToken ctx) {
      // The method is not async, so this exception reaches the caller directly instead of being
      // stored in the returned task.
      if (ThrowOnInitialize != null) {
        throw ThrowOnInitialize;
      }

      if (InitializeTaskSource != null) {
        // ContinueWith runs whatever the outcome of the source, so a faulted or cancelled source
        // still ends in the Initialized state.
        return InitializeTaskSource.Task.ContinueWith(_ => InitializeState = BSClientProviderInitializationState.Initialized);
      } else {
        InitializeState = BSClientProviderInitializationState.Initialized;
        return Task.CompletedTask;
      }
    }
  }
}
