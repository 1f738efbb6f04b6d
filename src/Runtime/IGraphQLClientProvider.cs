/*
 * Contract for objects that create and set up a GraphQL client, report how far setup has got, and
 * raise events when setup ends and when any request succeeds or fails.
 */
using OculusStudios.GraphQL.ClientInterface;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BeatSaber.GraphQL {
  public interface IGraphQLClientProvider {
    BSClientProviderInitializationState initializationState { get; }

    IGraphQLClient graphQLClient { get; }

    Task InitializeAsync(CancellationToken ctx);

    event Action initializationDidFinishEvent;

    event Action<Request> globalRequestSucceededEvent;

    event Action<Request> globalRequestFailureEvent;
  }
}
