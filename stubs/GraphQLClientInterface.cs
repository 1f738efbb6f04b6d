// Stand-in for Meta's OculusStudios.GraphQL.ClientInterface: the client's contract, with only the members this library uses.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OculusStudios.GraphQL.ClientInterface {
  public class Request { }

  public interface IQueryRequest { }

  public interface IMutationRequest { }

  public interface IGraphQLModel { }

  public interface IGraphQLClientEvents {
    void LogError(string message);
    void LogError(Exception exception);
    void LogInfo(string message);
    void LogInfo(Exception exception);
    void LogVerbose(string message);
    void LogWarning(string message);
    void OnRequestSucceeded(Request request);
    void OnRequestFailed(Request request);
  }

  public interface IGraphQLClient {
    void Initialize(string endpoint, string accessToken, Dictionary<string, string> customAppHeaders, IGraphQLClientEvents logger);
    void SetCustomAppHeaders(Dictionary<string, string> customAppHeaders);
    void OnApplicationResumed();
    void OnApplicationSuspended();
    void PauseRequestQueue();
    void ResumeRequestQueue();
    void SetApplicationOffline();
    void SetApplicationOnline();
    Task ResetRequestForUserInitiatedRetryAsync(Request request);
    void Update(float deltaTime);
    Task<TDomainModel> Query<TDomainModel>(IQueryRequest request) where TDomainModel : class, IGraphQLModel;
    Task<TViewModel> Query<TDomainModel, TViewModel>(IQueryRequest request) where TDomainModel : class, IGraphQLModel where TViewModel : class;
    Task<TDomainModel> Mutate<TDomainModel>(IMutationRequest request) where TDomainModel : class, IGraphQLModel;
    Task<TViewModel> Mutate<TDomainModel, TViewModel>(IMutationRequest request) where TDomainModel : class, IGraphQLModel where TViewModel : class;
  }
}
