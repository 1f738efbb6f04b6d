/*
 * Adapter that receives logging and request-outcome callbacks from the GraphQL client. Log calls
 * go to the Unity console with a fixed prefix, and verbose messages are dropped. Success and
 * failure callbacks are forwarded to the two delegates given to the constructor. A null delegate
 * means that outcome is silently ignored.
 */
using System;
using OculusStudios.GraphQL.ClientInterface;
using UnityEngine;

namespace BeatSaber.GraphQL {
  public class GraphQLClientEvents : IGraphQLClientEvents {
    const string kPrefix = "[GraphQLClient] ";

    /// <summary>
    /// Holds the delegate passed in at construction; handlers added to the source event later are
    /// not seen here.
    /// </summary>
    event Action<Request> onRequestSucceeded;

    event Action<Request> onRequestFailed;

    public GraphQLClientEvents(Action<Request> onRequestSucceeded, Action<Request> onRequestFailed) {
      this.onRequestFailed = onRequestFailed;
      this.onRequestSucceeded = onRequestSucceeded;
    }

    public void LogError(string message) {
      Debug.LogError(kPrefix + message);
    }

    public void LogError(Exception exception) {
      Debug.LogError(kPrefix + exception);
    }

    public void LogInfo(string message) {
      Debug.Log(kPrefix + message);
    }

    public void LogInfo(Exception exception) {
      Debug.Log(kPrefix + exception);
    }

    public void LogVerbose(string message) { }

    public void LogWarning(string message) {
      Debug.LogWarning(kPrefix + message);
    }

    public void OnRequestSucceeded(Request request) {
      onRequestSucceeded?.Invoke(request);
    }

    public void OnRequestFailed(Request request) {
      onRequestFailed?.Invoke(request);
    }
  }
}
