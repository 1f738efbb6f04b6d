/*
 * Placeholder client that accepts every setup and lifecycle call without doing anything. Every
 * query and mutation waits eight minutes and then returns the type's default value, which is null
 * for the reference-type models these calls use. The four request methods are explicit interface
 * implementations, so they can only be called through an IGraphQLClient reference.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OculusStudios.GraphQL.ClientInterface;

namespace BeatSaber.GraphQL {
  public class DummyGraphQLClient : IGraphQLClient {
    public void Initialize(string endpoint, string accessToken, Dictionary<string, string> customAppHeaders, IGraphQLClientEvents logger) { }

    public void SetCustomAppHeaders(Dictionary<string, string> customAppHeaders) { }

    public void OnApplicationResumed() { }

    public void OnApplicationSuspended() { }

    public void PauseRequestQueue() { }

    public void ResumeRequestQueue() { }

    public void SetApplicationOffline() { }

    public void SetApplicationOnline() { }

    public Task ResetRequestForUserInitiatedRetryAsync(Request request) {
      return Task.CompletedTask;
    }

    public void Update(float deltaTime) { }

    /// <summary>
    /// The delay takes no cancellation token, so a caller cannot end the wait early through this
    /// method.
    /// </summary>
    async Task<TDomainModel> IGraphQLClient.Mutate<TDomainModel>(IMutationRequest request) {
      await Task.Delay(TimeSpan.FromMinutes(8));

      return default;
    }

    async Task<TViewModel> IGraphQLClient.Mutate<TDomainModel, TViewModel>(IMutationRequest request) {
      await Task.Delay(TimeSpan.FromMinutes(8));

      return default;
    }

    async Task<TDomainModel> IGraphQLClient.Query<TDomainModel>(IQueryRequest request) {
      await Task.Delay(TimeSpan.FromMinutes(8));

      return default;
    }

    async Task<TViewModel> IGraphQLClient.Query<TDomainModel, TViewModel>(IQueryRequest request) {
      await Task.Delay(TimeSpan.FromMinutes(8));

      return default;
    }
  }
}
