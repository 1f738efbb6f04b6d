/*
 * Lifecycle states a GraphQL client provider reports while setting up its client.
 */
using System;

namespace BeatSaber.GraphQL {
  [Serializable]
  public enum BSClientProviderInitializationState {
    NotInitialized,
    Initializing,
    Initialized,
    FailedToInitialize,
  }
}
