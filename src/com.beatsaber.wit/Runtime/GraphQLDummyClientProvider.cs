/*
 * Provider that always reports Initialized and hands out a DummyGraphQLClient. InitializeAsync
 * raises the finish event synchronously and returns an already completed task. Zenject's
 * Initialize and Dispose do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OculusStudios.GraphQL.ClientInterface;
using Zenject;

namespace BeatSaber.GraphQL {
  public class GraphQLDummyClientProvider : IGraphQLClientProvider, IInitializable, IDisposable {
    DummyGraphQLClient _graphQLClient = new DummyGraphQLClient();

    public BSClientProviderInitializationState initializationState {
      get {
        return BSClientProviderInitializationState.Initialized;
      }
    }

    public IGraphQLClient graphQLClient {
      get {
        return _graphQLClient;
      }
    }

    public event Action initializationDidFinishEvent;

    public event Action<Request> globalRequestSucceededEvent;

    public event Action<Request> globalRequestFailureEvent;

    Task IGraphQLClientProvider.InitializeAsync(CancellationToken ctx) {
      // The events' current delegates are captured here, so handlers added later are never passed
      // on to the client.
      _graphQLClient.Initialize("", "", new Dictionary<string, string>(), new GraphQLClientEvents(globalRequestSucceededEvent, globalRequestFailureEvent));
      initializationDidFinishEvent?.Invoke();

      return Task.CompletedTask;
    }

    void IInitializable.Initialize() { }

    void IDisposable.Dispose() { }
  }
}
