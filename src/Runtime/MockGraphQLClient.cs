using System.Collections.Generic;
using System.Threading.Tasks;
using OculusStudios.GraphQL.ClientInterface;

namespace BeatSaber.GraphQL {
  public class MockGraphQLClient<T> : IGraphQLClient {
    public T QueryResult;
    public int RequestCount;
    /// <summary>
    /// When set, takes precedence over QueryResult and lets a test decide when pending queries
    /// finish.
    /// </summary>
    public TaskCompletionSource<T> QueryCompletionSource;

    public void Initialize(string endpoint, string accessToken, Dictionary<string, string> customAppHeaders, IGraphQLClientEvents logger) {}

    public void SetCustomAppHeaders(Dictionary<string, string> customAppHeaders) {}

    public void OnApplicationResumed() {}

    public void OnApplicationSuspended() {}

    public void PauseRequestQueue() {}

    public void ResumeRequestQueue() {}

    public void SetApplicationOffline() {}

    public void SetApplicationOnline() {}

    public Task ResetRequestForUserInitiatedRetryAsync(Request request) {
      return Task.CompletedTask;
    }

    public void Update(float deltaTime) {}

    /// <summary>
    /// The double cast compiles for any T but throws InvalidCastException at run time if the stored
    /// value is not a TDomainModel.
    /// </summary>
    public Task<TDomainModel> Query<TDomainModel>(IQueryRequest request) where TDomainModel: class, IGraphQLModel {
      RequestCount++;
      if (QueryCompletionSource != null) {
        // The continuation also runs if the source faults or is cancelled; reading Result then
        // throws, so the returned task faults as well.
        return QueryCompletionSource.Task.ContinueWith(result => (TDomainModel)(object)result.Result);
      }
      return Task.FromResult((TDomainModel)(object)QueryResult);
    }

    public Task<TViewModel> Query<TDomainModel, TViewModel>(IQueryRequest request) where TDomainModel: class, IGraphQLModel where TViewModel: class {
      throw new System.Exception("Not Implemented");
    }

    public Task<TDomainModel> Mutate<TDomainModel>(IMutationRequest request) where TDomainModel: class, IGraphQLModel {
      throw new System.Exception("Not Implemented");
    }

    public Task<TViewModel> Mutate<TDomainModel, TViewModel>(IMutationRequest request) where TDomainModel: class, IGraphQLModel where TViewModel: class {
      throw new System.Exception("Not Implemented");
    }
  }
}
